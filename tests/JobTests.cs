/*
 * Plays each job of the game end to end through Play: a test loads a scene, places bricks or balls
 * made from the spawners' own prefabs, sets the static input axes and mouse, and steps frames with
 * Host. It then checks physics state, animator parameters, the clip last set on an AudioSource and
 * UI text. Play.Load resets the input to no keys and the mouse to (400, 300), so that a test
 * starts from that input.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job of shared/JOBS.md, in its order.
public class JobTests
{
    [Fact]
    public void BootKeepsItsMusicPlayingIntoTheMenuAndGame()
    {
        Play.Load(0);
        // Last() picks one source when several BackgroundMusic objects exist after boot. Holding
        // that source across the scene changes makes the later asserts about the very source that
        // was playing at boot.
        AudioSource music = Object.FindObjectsOfType<BackgroundMusic>().Last().GetComponent<AudioSource>();
        Play.Frames(1);
        Play.Find<mainMenu>().LoadScene(2);
        Play.Frames(1);
        Assert.NotNull(Play.Find<PlayerControl>());
        Assert.True(music != null && music.isPlaying);
        Assert.Equal("music", music.clip.name);
    }

    [Fact]
    public void MenuPlayLoadsTheGameAndQuitEndsTheProgram()
    {
        Play.Load(1);
        mainMenu menu = Play.Find<mainMenu>();
        menu.QuitGame();
        Assert.True(Application.QuitRequested);
        // QuitRequested is static and would otherwise still be set in later tests.
        Application.QuitRequested = false;
        menu.LoadScene(2);
        Play.Frames(1);
        // The load takes effect within the next frame, which removes the menu and brings in the
        // player.
        Assert.Null(Play.Find<mainMenu>());
        Assert.NotNull(Play.Find<PlayerControl>());
    }

    [Fact]
    public void PlayerRunsWithTheClampAndJumpsOnlyFromTheGround()
    {
        PlayerControl player = Play.Game();
        Play.Press(1, 0);
        Play.Frames(100);
        // Unclamped, 100 steps of Speed 150 would reach 6.
        Assert.InRange(player.Rigid.velocity.x, 3, 5.5f);
        // Speed mirrors the body's horizontal velocity to three decimals, and Throttle reports the
        // full axis of 1.
        Assert.Equal(player.Rigid.velocity.x, player.Animator.GetFloat("Speed"), 3);
        Assert.Equal(1, player.Animator.GetFloat("Throttle"));

        // This releases the horizontal axis and holds Vertical, which the game reads as the jump
        // key.
        Play.Press(0, 1);
        Play.Frames(5);
        Assert.True(player.Rigid.velocity.y > 0);
        Assert.True(player.Animator.GetBool("InAir"));
        Assert.Equal("jump", Play.Sound(player));
        Play.Frames(60);
        // Held since before landing: no second jump.
        Assert.False(player.Animator.GetBool("InAir"));
        // After the landing, two frames with the key released must not start a jump, so the last
        // clip is still the landing sound.
        Play.Press(0, 0);
        Play.Frames(2);
        Assert.Equal("land", Play.Sound(player));
    }

    [Fact]
    public void BrickInTheHandIsGrabbedAndRidesAtTheMuzzle()
    {
        PlayerControl player = Play.Game();
        Brick brick = Play.Brick(-4.2f, -4.05f);
        Play.Frames(2);
        Assert.Equal(Brick.StateMachine.Held, brick.State);
        Assert.True(player.Animator.GetBool("Hold"));
        Assert.Equal("pickup", Play.Sound(brick));
        // A held brick has its collider off and gravity at zero, so it neither pushes the player
        // nor falls from the muzzle.
        Assert.False(brick.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0, brick.Rigid.gravityScale);
        Vector2 muzzle = HardPoint.Find(player.gameObject, HardPoint.PurposeID.Muzzle).transform.position;
        Assert.True((brick.Rigid.position - muzzle).magnitude < 0.01f);
        float rotation = brick.Rigid.rotation;
        // Moving the mouse from the default x of 400 to 0 changes the aim, and the held brick must
        // turn with it.
        Play.Press(0, 0, false, 0, 300);
        Play.Frames(2);
        Assert.NotEqual(rotation, brick.Rigid.rotation);
    }

    [Fact]
    public void HoldingTheButtonChargesAndLettingGoThrowsAlongTheAim()
    {
        PlayerControl player = Play.Game();
        Brick brick = Play.Brick(-4.2f, -4.05f);
        Play.Frames(2);
        // The mouse button is held with the pointer up and to the right of the default centre of
        // (400, 300).
        Play.Press(0, 0, true, 700, 550);
        Play.Frames(51);
        Assert.Equal("charge", Play.Sound(player));
        Animator bar = player.ChargeBar.Animator;
        Assert.InRange(bar.GetFloat("Percent"), 0.45f, 0.55f);
        Vector2 aim = player.AimVector;
        // A dot product above 0.999 keeps the charge bar's up within about 2.6 degrees of the aim.
        Assert.True(Vector3.Dot(player.ChargeBar.transform.up, aim) > 0.999f);

        Play.Press(0, 0, false, 700, 550);
        Play.Frames(2);
        Assert.Equal(Brick.StateMachine.Thrown, brick.State);
        Assert.Equal(Scenes.PhasedLayer, brick.gameObject.layer);
        Assert.Equal("throw", Play.Sound(brick));
        Vector2 v = brick.Rigid.velocity;
        // Half charge: 350 + 0.375 * 450 over one step of a unit mass.
        Assert.InRange(v.magnitude, 9.5f, 11);
        // A dot product above 0.99 allows about 8 degrees between the throw and the aim.
        Assert.True(Vector3.Dot(v.normalized, aim) > 0.99f);
        Play.Frames(18);
        Assert.Equal(Brick.StateMachine.Free, brick.State);
        // Eighteen frames later the throw phase has ended and the brick is back on its own layer,
        // where it collides as usual.
        Assert.Equal(Scenes.BrickLayer, brick.gameObject.layer);
    }

    [Fact]
    public void SpawnerKicksBricksOfRandomSizeHealthAndColour()
    {
        Play.Load(2);
        BrickSpawner spawner = Play.Find<BrickSpawner>();
        Play.Frames(1);
        Brick brick = spawner.Holder.transform.GetComponentInChildren<Brick>();
        Vector2 size = brick.GetComponent<SpriteRenderer>().size;
        Assert.InRange(size.x, 0.8f, 1);
        Assert.InRange(size.y, 0.8f, 1);
        Assert.Equal(size, brick.GetComponent<BoxCollider2D>().size);
        // The stub's step adds gravity times fixedDeltaTime to a body with gravityScale 1 before
        // moving it, so subtracting one such step leaves only the spawner's kick.
        Vector2 kick = brick.Rigid.velocity - Physics2D.gravity * Time.fixedDeltaTime;
        Assert.InRange(kick.magnitude, 0, 3);
        // Either there is no kick at all, or it points within about 45.6 degrees of down-left,
        // since the dot product is at least 0.7.
        Assert.True(kick.magnitude < 0.01f || Vector3.Dot(kick.normalized, new Vector3(-1, -1, 0).normalized) >= 0.7f);
        Color.RGBToHSV(brick.GetComponent<SpriteRenderer>().color, out float h, out float s, out float value);
        // The brick's health is read from its private field: under 2 gives saturation 0.45,
        // otherwise 0.9.
        Assert.Equal((int)Play.Field(brick, "currentHealth") < 2 ? 0.45f : 0.9f, s, 3);
        Assert.InRange(spawner.SpawnDelay.Duration, 1.65f, 2.35f);
    }

    [Fact]
    public void BallSpawnerKeepsItsBallsAndThreeInTenAreHeavy()
    {
        Transform group = Play.BallGroup();
        ballSpawner spawner = Play.Find<ballSpawner>();
        int heavy = 0;
        for (int i = 0; i < 200; i++)
        {
            // The ball destroyed below goes at the end of the next frame; the frame after spawns anew.
            Play.Frames(2);
            Assert.Equal(1, group.childCount);
            Ball ball = group.GetComponentInChildren<Ball>();
            Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
            // Heavy balls are the ones with gravity. The others float and keep their kick.
            if (body.gravityScale > 0)
            {
                heavy++;
                Assert.Equal(1.5f, ball.transform.localScale.x);
                Assert.Same(ball.HeavyBallImage, ball.GetComponent<SpriteRenderer>().sprite);
            }
            else
            {
                Assert.Equal(spawner.spawnSpeed, body.velocity.magnitude, 3);
                // A dot product of at least 0.707 keeps the kick within 45 degrees of SpawnDir.
                Assert.True(Vector3.Dot(body.velocity.normalized, spawner.SpawnDir.normalized) >= 0.707f);
            }
            Object.Destroy(ball.gameObject);
        }
        // Three in ten of 200 balls is 60 heavy ones, and the range allows 20 either way for
        // chance.
        Assert.InRange(heavy, 40, 80);
    }

    [Fact]
    public void BallLeavingABrickScoresAndDamagesIt()
    {
        // The score is static, so it is reset through reflection before it is counted from zero.
        typeof(ScoreScript).GetField("_Score", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Play.Game();
        Text score = Play.Find<ScoreScript>().GetComponent<Text>();
        Brick brick = Play.Brick(0, -4.1f, 2);
        Play.Frames(1);
        // Hue 0.3 with saturation 0.9 lets the first hit be seen as saturation halving to 0.45
        // while the hue stays the same.
        brick.GetComponent<SpriteRenderer>().color = Color.HSVToRGB(0.3f, 0.9f, 0.9f);
        // The ball starts above the brick, which sits at y -4.1, and falls at speed 3 onto it.
        Ball ball = Play.Ball(0, -3, 0, -3);
        Play.Frames(40);
        Assert.Equal("<b>001</b>", score.text);
        Assert.Equal("crack", Play.Sound(brick));
        Color.RGBToHSV(brick.GetComponent<SpriteRenderer>().color, out float h, out float s, out float v);
        Assert.Equal(0.3f, h, 3);
        Assert.Equal(0.45f, s, 3);
        // Leaving the brick keeps the ball's speed at 3.
        Assert.Equal(3, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 3);

        Vector3 at = brick.transform.position;
        // The ball is set back to its starting point and speed for a second hit, which uses up the
        // brick's second point of health.
        ball.transform.position = new Vector3(0, -3, 0);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
        Play.Frames(40);
        Assert.Equal("<b>002</b>", score.text);
        Assert.True(brick == null);
        DestroyBrick broken = Play.Find<DestroyBrick>();
        Assert.Equal("break", Play.Sound(broken));
        // The breaking effect appears where the brick was, then is gone 26 frames later.
        Assert.Equal(at, broken.transform.position);
        Play.Frames(26);
        Assert.True(broken == null);
    }

    [Fact]
    public void BallInTheZoneEndsTheGame()
    {
        Play.Load(2);
        Play.Frames(1);
        PlayerControl player = Play.Find<PlayerControl>();
        BrickSpawner spawner = Play.Find<BrickSpawner>();
        Ball ball = Play.Find<Ball>();
        // Placed at (4, -4) and moving down, the ball enters the zone that ends the game within
        // ten frames.
        ball.transform.position = new Vector3(4, -4, 0);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
        Play.Frames(10);
        Assert.True(Scenes.EndPanel.activeSelf);
        Assert.Equal("game over", Play.Sound(ball));
        Assert.Equal(new Vector2(0, 0), ball.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, player.Rigid.constraints);
        // Plays on the full scene, so the spawner has made a brick by now, and that brick must be
        // frozen as well.
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, spawner.Holder.transform.GetComponentInChildren<Brick>().Rigid.constraints);
        Assert.False(player.enabled);
        Assert.False(spawner.gameObject.activeSelf);
        Assert.True(Play.Find<TimeKeeper>().Pause);
    }

    [Fact]
    public void TimeCountsWhilePlayingAndHoldsAfterTheEnd()
    {
        Play.Game();
        Text time = Play.Find<TimeScript>().GetComponent<Text>();
        Play.Frames(52);
        Assert.Equal("Time: <b>0:01</b>", time.text);
        // 125.7 seconds shows as 2:05: two minutes make 120, 5 seconds remain, and the fraction of
        // 0.7 is dropped.
        Scenes.Set(Play.Find<TimeKeeper>(), "seconds", 125.7f);
        Play.Frames(1);
        Assert.Equal("Time: <b>2:05</b>", time.text);
        Play.Find<BroadcastEnd>().BroadcastEndMessage();
        Play.Frames(100);
        // After the end message the clock stays at 2:05, even after 100 more frames.
        Assert.Equal("Time: <b>2:05</b>", time.text);
    }

    [Fact]
    public void BricksMeetingPlayASoundThatGrowsWithSpeed()
    {
        Play.Game();
        Brick below = Play.Brick(0, -4.1f);
        Brick above = Play.Brick(0, -2.5f);
        // The upper brick is sent down at speed 2 onto the one below.
        above.Kick(new Vector2(0, -2));
        Play.Frames(10);
        Assert.Equal("brick on brick", Play.Sound(above));
        // The volume follows the brick's speed divided by 5, compared to one decimal.
        Assert.Equal(above.Rigid.velocity.magnitude / 5, above.GetComponent<AudioSource>().volume, 1);
        Assert.True(above.GetComponent<AudioSource>().volume < 1);
        Assert.Equal("brick on brick", Play.Sound(below));
        // At speed 12 that rule would give 2.4, so the volume is capped at 1.
        below.GetComponent<BrickSound>().PlayBrickOnBrickSound(12);
        Assert.Equal(1, below.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void FallenObjectsGoAndTheDebugToggleMakesABrickBouncy()
    {
        Play.Game();
        Brick fallen = Play.Brick(0, -6);
        Ball ball = Play.Ball(1, -6, 0, -3);
        Brick brick = Play.Brick(-3, 0);
        brick.test = true;
        Play.Frames(2);
        // Both were placed at y -6, and they are removed within two frames; the brick with test
        // set gets a material with bounciness 1, and its test flag is cleared.
        Assert.True(fallen == null && ball == null);
        Assert.Equal(1, brick.Rigid.sharedMaterial.bounciness);
        Assert.False(brick.test);
    }
}
