// The scenes of the build settings (0 boot, 1 menu, 2 game), built in code the way the scenes would
// hold them: Unity's part, which the stand-in leaves to its host. Art and sound are blank placeholders.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host runs each builder while Awake is held back, so every Set call in a builder is done before
/// any component in the scene wakes.
/// </summary>
public static class Scenes
{
    public const int Ground = 8;
    public const int PlayerLayer = 9;
    public const int BrickLayer = 10;
    public const int PhasedLayer = 11;

    /// <summary>
    /// Each build of the game scene sets this anew. Once that scene is unloaded, the old panel is
    /// destroyed and compares equal to null.
    /// </summary>
    public static GameObject EndPanel;

    /// <summary>
    /// The project's settings: layers, the layers that never meet, the build settings' scenes.
    /// </summary>
    public static void Register(int seed)
    {
        // The shared random source is seeded before any scene exists, so one seed gives the same
        // spawns on each run.
        Random.InitState(seed);
        LayerMask.Names[0] = "Default";
        LayerMask.Names[Ground] = "Ground";
        LayerMask.Names[PlayerLayer] = "Player";
        LayerMask.Names[BrickLayer] = "Brick";
        LayerMask.Names[PhasedLayer] = "BrickPhased";
        // A thrown brick is not grabbed again while it is phased.
        Physics2D.IgnoreLayerCollision(PlayerLayer, PhasedLayer);
        // Clearing first means a second Register still leaves boot, menu and game at indices 0, 1
        // and 2, which LoadScene picks by position.
        Host.Scenes.Clear();
        Host.Scenes.Add(Boot);
        Host.Scenes.Add(Menu);
        Host.Scenes.Add(Game);
    }

    /// <summary>
    /// Sets a serialised field, private ones included, as the scene file would.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // These flags do not reach private fields declared on a base class. A name that is not
        // found gives null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Boot()
    {
        Host.Output?.Invoke("scene 0: boot");
        // The source keeps playOnAwake at true, so the 600-second clip plays once the boot scene
        // is built and woken.
        GameObject music = new GameObject("BackgroundMusic");
        music.AddComponent<AudioSource>().clip = new AudioClip("music", 600);
        music.AddComponent<BackgroundMusic>();
    }

    static void Menu()
    {
        Host.Output?.Invoke("scene 1: menu");
        new GameObject("Menu").AddComponent<mainMenu>();
    }

    static void Game()
    {
        Host.Output?.Invoke("scene 2: game");
        // The camera sits at the origin with orthographicSize 5 and an 800 by 600 screen, so one
        // pixel is 10/600 of a unit. Pixel (400, 300) maps to world (0, 0), and pixel (0, 0) to
        // about (-6.67, -5).
        GameObject camera = Make("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Positions are centres. Floor spans x -7 to 2 and Zone spans 2 to 7, both with their top
        // at y -4.5. The walls' inner faces are at x ±7 and the ceiling's lower face at y 5. Only
        // Floor and Zone are on the Ground layer.
        Wall("Floor", -2.5f, -4.75f, 9, 0.5f, Ground);
        Wall("Zone", 4.5f, -4.75f, 5, 0.5f, Ground).tag = "Zone";
        Wall("Left Wall", -7.25f, 0, 0.5f, 10, 0);
        Wall("Right Wall", 7.25f, 0, 0.5f, 10, 0);
        Wall("Ceiling", 0, 5.25f, 15, 0.5f, 0);

        GameObject canvas = Make("Canvas", null, 0, 0);
        Text scoreText = Make("Score", canvas.transform, 0, 0).AddComponent<Text>();
        ScoreScript score = scoreText.gameObject.AddComponent<ScoreScript>();
        Set(score, "textObject", scoreText);
        Text timeText = Make("Time", canvas.transform, 0, 0).AddComponent<Text>();
        Set(timeText.gameObject.AddComponent<TimeScript>(), "textObject", timeText);
        EndPanel = Make("End Panel", canvas.transform, 0, 0);
        EndPanel.SetActive(false);

        GameObject root = Make("Game", null, 0, 0);
        BroadcastEnd end = root.AddComponent<BroadcastEnd>();
        Set(end, "endGame", EndPanel);
        Make("TimeKeeper", root.transform, 0, 0).AddComponent<TimeKeeper>();
        Player(root.transform);

        BrickSpawner bricks = Make("Brick Spawner", root.transform, -2, 4).AddComponent<BrickSpawner>();
        bricks.gameObject.AddComponent<GameOver>();
        bricks.Holder = Make("Bricks", root.transform, 0, 0);
        bricks.Prefabs.Add(BrickPrefab());
        bricks.SpawnSpeedRange = new Vector2(0, 3);

        ballSpawner balls = Make("Ball Spawner", root.transform, 5, 3.5f).AddComponent<ballSpawner>();
        balls.gameObject.AddComponent<GameOver>();
        balls.Prefabs.Add(BallPrefab());
        balls.spawnSpeed = 3;
        Set(balls, "ballGroup", Make("Balls", root.transform, 0, 0));
        Set(balls, "score", score);
        Set(balls, "broadcaster", end);
    }

    static void Player(Transform root)
    {
        // A body 1.5 tall centred at y -3.75 has its bottom at -4.5, which is the floor's top.
        GameObject player = Make("Player", root, -5, -3.75f, PlayerLayer);
        player.AddComponent<Rigidbody2D>();
        Box(player, 0.8f, 1.5f);
        PlayerSound sound = Sounds<PlayerSound>(player, "jump", "land", "charge");
        player.AddComponent<GameOver>();
        player.AddComponent<Animator>();
        PlayerControl control = player.AddComponent<PlayerControl>();
        Set(control, "ps", sound);
        control.MaxSpeed = 3;
        control.Speed = 150;
        control.JumpBoost = 4;
        control.JumpAccel = 250;

        GameObject sensor = Make("Sensor", player.transform, 0, 0, PlayerLayer);
        // Shift binds tighter than |, so this is 1 << 8 | 1 << 10 = 256 + 1024 = 1280. That mask
        // covers Ground and Brick but not the walls and ceiling, which are on layer 0.
        sensor.AddComponent<PlayerSensor>().Standable = 1 << Ground | 1 << BrickLayer;
        // The foot is 0.6 by 0.1, centred 0.775 below the player's centre, so it runs from 0.025
        // inside the body's bottom to 0.075 below it. The hand is 1.6 by 1.5 at the centre, 0.4
        // wider than the body on each side.
        Probe(sensor, "Foot", -0.775f, 0.6f, 0.1f, PlayerProbe.PurposeID.Foot);
        Probe(sensor, "Hand", 0, 1.6f, 1.5f, PlayerProbe.PurposeID.Hand);
        Make("Muzzle", player.transform, 0, 1.1f, PlayerLayer).AddComponent<HardPoint>().Purpose = HardPoint.PurposeID.Muzzle;
        GameObject bar = Make("Charge Bar", player.transform, 0, 1.7f, PlayerLayer);
        bar.AddComponent<ChargeBar>();
        bar.AddComponent<Animator>();
    }

    static GameObject BrickPrefab()
    {
        GameObject brick = Prefab("Brick", BrickLayer);
        brick.tag = "Brick";
        Box(brick, 1, 1);
        brick.AddComponent<Rigidbody2D>();
        BrickSound sound = Sounds<BrickSound>(brick, "brick on brick", "destruction", "crack", "throw", "pickup");
        brick.AddComponent<GameOver>();
        Brick script = brick.AddComponent<Brick>();
        Set(script, "sr", brick.AddComponent<SpriteRenderer>());
        Set(script, "bs", sound);
        // The break object is a prefab of its own, outside the brick's hierarchy. Instantiate
        // therefore leaves each brick clone's desPrefab pointing at this same asset.
        GameObject broken = Prefab("Brick Break", 0);
        broken.AddComponent<AudioSource>().clip = new AudioClip("break", 0.5f);
        broken.AddComponent<DestroyBrick>();
        Set(script, "desPrefab", broken);
        return brick;
    }

    static GameObject BallPrefab()
    {
        GameObject ball = Prefab("Ball", 0);
        ball.AddComponent<SpriteRenderer>();
        Box(ball, 0.3f, 0.3f);
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.sharedMaterial = new PhysicsMaterial2D { friction = 0, bounciness = 1 };
        BallSound sound = Sounds<BallSound>(ball, "bounce", "game over");
        ball.AddComponent<GameOver>();
        Ball script = ball.AddComponent<Ball>();
        Set(script, "bs", sound);
        script.HeavyBallImage = new Sprite();
        return ball;
    }

    static GameObject Make(string name, Transform parent, float x, float y, int layer = 0)
    {
        // The layer is set before the parent. The parent setter keeps the world position, so
        // localPosition is set after it to make (x, y) relative to the parent.
        GameObject made = new GameObject(name) { layer = layer };
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Prefab(string name, int layer)
    {
        GameObject prefab = Make(name, null, 0, 0, layer);
        // Marked as an asset, the prefab is never active in the hierarchy, so Host neither wakes
        // nor updates it. Only its clones from Instantiate run.
        Host.Asset(prefab);
        return prefab;
    }

    static GameObject Wall(string name, float x, float y, float width, float height, int layer)
    {
        GameObject wall = Make(name, null, x, y, layer);
        Box(wall, width, height);
        return wall;
    }

    static void Probe(GameObject sensor, string name, float y, float width, float height, PlayerProbe.PurposeID purpose)
    {
        GameObject probe = Make(name, sensor.transform, 0, y, PlayerLayer);
        Box(probe, width, height).isTrigger = true;
        probe.AddComponent<PlayerProbe>().Purpose = purpose;
    }

    static BoxCollider2D Box(GameObject owner, float width, float height)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    // A source that plays only when asked, with a clip for each named slot.
    static T Sounds<T>(GameObject owner, params string[] clips) where T : Component, new()
    {
        owner.AddComponent<AudioSource>().playOnAwake = false;
        T player = owner.AddComponent<T>();
        // "charge" gets a 2-second clip and every other name gets 0.5 seconds. The array keeps the
        // order in which the names are given.
        Set(player, "clips", System.Array.ConvertAll(clips, c => new AudioClip(c, c == "charge" ? 2 : 0.5f)));
        return player;
    }
}
