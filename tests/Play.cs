using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the example program joins it: its scenes, the stand-in's frames and a
/// player's input.
/// </summary>
static class Play
{
    public static void Load(int scene)
    {
        Scenes.Register(1);
        Press(0, 0);
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    public static BrickSpawner Bricks;
    public static ballSpawner Balls;

    // The game scene with its spawners stopped, so that a test places what it needs.
    public static PlayerControl Game()
    {
        Load(2);
        Bricks = Find<BrickSpawner>();
        Balls = Find<ballSpawner>();
        Bricks.gameObject.SetActive(false);
        Balls.gameObject.SetActive(false);
        return Find<PlayerControl>();
    }

    // The game scene with only its ball spawner running; returns the spawner's ball group.
    public static Transform BallGroup()
    {
        Load(2);
        Find<BrickSpawner>().gameObject.SetActive(false);
        return ((GameObject)Field(Find<ballSpawner>(), "ballGroup")).transform;
    }

    public static void Press(float h, float v, bool mouse = false, float x = 400, float y = 300)
    {
        Input.Axes["Horizontal"] = h;
        Input.Axes["Vertical"] = v;
        Input.MouseDown = mouse;
        Input.mousePosition = new Vector3(x, y, 0);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Host.Frame();
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static object Field(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    public static string Sound(Component c)
    {
        return c.GetComponent<AudioSource>().clip?.name;
    }

    // A brick from the spawner's prefab, as BrickSpawner makes it.
    public static Brick Brick(float x, float y, int health = 1)
    {
        GameObject made = Object.Instantiate(Bricks.Prefabs[0], Bricks.Holder.transform);
        made.transform.position = new Vector3(x, y, 0);
        Brick brick = made.GetComponent<Brick>();
        Scenes.Set(brick, "currentHealth", health);
        return brick;
    }

    // A normal ball from the spawner's prefab, kicked as ballSpawner kicks it.
    public static Ball Ball(float x, float y, float vx, float vy)
    {
        GameObject made = Object.Instantiate(Balls.Prefabs[0], ((GameObject)Field(Balls, "ballGroup")).transform);
        made.transform.position = new Vector3(x, y, 0);
        Ball ball = made.GetComponent<Ball>();
        ball.Kick(new Vector3(vx, vy, 0), 3, Find<BroadcastEnd>(), false, Find<ScoreScript>());
        return ball;
    }
}
