/*
 * Keeps one score that all ScoreScript instances share through a static field. Every change
 * refreshes the text of every instance found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreScript : MonoBehaviour
{
    private static int _Score = 0;
    private static int Score
    {
         get
        {
            return _Score;
        }
        set
        {
            _Score = value;

            foreach (ScoreScript s in FindObjectsOfType<ScoreScript>())
            {
                s.UpdateText();
            }

        }
    }

    [SerializeField] private Text textObject;

    // Use this for initialization
    void Start()
    {
        if (textObject == null)
            Debug.LogError("ScoreScript is missing default variables.");
        UpdateText();
    }

    public void AddScore()
    {
        Score++;
    }

    public void UpdateText()
    {
        // The "000" format pads to three digits, so 7 shows as 007 and 1234 stays 1234. The result
        // is wrapped in a bold rich-text tag.
        textObject.text = "<b>" + Score.ToString("000") + "</b>";
    }
}
