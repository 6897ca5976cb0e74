// The start: plays the game from typed input, one command a line, and prints what a player sees and
// hears. "play" and "quit" press the menu's buttons; "N h v x y b" runs N frames holding Horizontal
// h, Vertical v, the mouse at screen pixel (x, y) and mouse button 0 down when b is 1.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static bool PanelShown;

    public static void Main()
    {
        Host.Output = s => Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + s);
        Scenes.Register(10);
        // The first frame loads the boot scene; on the next, its music's Start loads the menu.
        SceneManager.LoadScene(0);
        Frames(2);
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            mainMenu menu = UnityEngine.Object.FindObjectOfType<mainMenu>();
            string command = line.Trim();
            if (command == "play" && menu != null)
            {
                menu.LoadScene(2);
                Frames(1);
            }
            else if (command == "quit" && menu != null)
                menu.QuitGame();
            else if (words.Length == 6 && int.TryParse(words[0], out int frames) && Axis(words[1], out float h) && Axis(words[2], out float v)
                && Number(words[3], out float x) && Number(words[4], out float y) && (words[5] == "0" || words[5] == "1"))
            {
                Input.Axes["Horizontal"] = h;
                Input.Axes["Vertical"] = v;
                Input.mousePosition = new Vector3(x, y, 0);
                Input.MouseDown = words[5] == "1";
                Frames(frames);
            }
            else if (words.Length > 0)
                Console.WriteLine("skipped: " + line);
        }
    }

    static bool Axis(string word, out float value)
    {
        return Number(word, out value) && (value == -1 || value == 0 || value == 1);
    }

    static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.QuitRequested; i++)
        {
            Host.Frame();
            bool shown = Scenes.EndPanel != null && Scenes.EndPanel.activeSelf;
            if (shown && !PanelShown)
                Host.Output("end panel shown");
            PanelShown = shown;
        }
    }
}
