/*
 * Checks the rules that the jobs rest on, one by one: Timer's arithmetic, JumpMonitor's need for a
 * fresh press read from the static input axes, and MoveUtil's force clamp as the stub's physics
 * step applies it. It then covers edge cases of throwing, ball spawning, collider resizing, pickup
 * and hard points in the game scene. The last test runs Program.Main with a recorded input file in
 * place of the console and looks for key lines in what it printed.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on, and the start as its users run it.
public class RuleTests
{
    [Fact]
    public void TimerClampsAtZeroAndCountsTheLastTickInPart()
    {
        Timer timer = new Timer(0.03f);
        // The first 0.02 of 0.03 returns true. The second passes the end and returns false, and
        // only its first 0.01 counts, so PercentStep is 0.01 / 0.02 = 0.5.
        Assert.True(timer.Tick(0.02f));
        Assert.False(timer.Tick(0.02f));
        Assert.Equal(0.5f, timer.PercentStep, 3);
        Assert.Equal(1, timer.PercentDone, 3);
        timer.Tick(0.02f);
        // Once the timer is done, a further tick adds nothing.
        Assert.Equal(0, timer.PercentStep);
        timer.Reset(1);
        timer.Tick(0.25f);
        // Finish completes a timer that is partway run.
        timer.Finish();
        Assert.True(timer.Done);
        Assert.Equal(1, timer.PercentStep);
        timer.Reset(1);
        timer.Elapsed = 3;
        Assert.True(timer.Done);
        // Elapsed set past the duration is clamped to it and marks the timer done.
        Assert.Equal(1, timer.Elapsed);
        // A timer made without arguments already reports itself done.
        Assert.Equal(1, new Timer().PercentDone);
    }

    [Fact]
    public void JumpKeyHeldFromBeforeNeverJumpsUntilReleased()
    {
        JumpMonitor monitor = new JumpMonitor();
        Play.Press(0, 1);
        // A key already held when the monitor is made never counts, until it is released and
        // pressed again.
        Assert.False(monitor.CheckJump("Vertical"));
        Assert.False(monitor.CheckJump("Vertical"));
        Play.Press(0, 0);
        Assert.False(monitor.CheckJump("Vertical"));
        Play.Press(0, 1);
        Assert.True(monitor.CheckJump("Vertical"));
        Assert.True(monitor.CheckJump("Vertical"));
        monitor.Reset();
        // Reset makes the key, which is still held, count as held from before.
        Assert.False(monitor.CheckJump("Vertical"));
    }

    [Fact]
    public void HorizontalForceIsScaledDownByMaxSpeedOverThePredictedSpeed()
    {
        Play.Load(1);
        Rigidbody2D body = new GameObject().AddComponent<Rigidbody2D>();
        // With no gravity, only the applied force changes the velocity.
        body.gravityScale = 0;
        // Force 2 predicts 19.96 + 0.04 = 20 against a max of 10, so it is halved.
        body.velocity = new Vector2(19.96f, 0);
        MoveUtil.ClampedHorizontalMovement(body, 100, 10, 1, 0.02f);
        Host.Frame();
        Assert.Equal(19.98f, body.velocity.x, 4);
        body.velocity = new Vector2(-5, 0);
        MoveUtil.ClampedHorizontalMovement(body, 100, 10, -1, 0.02f);
        Host.Frame();
        // Here the predicted speed of 5.04 stays under 10, so the whole force applies and adds the
        // 0.04 that the first case halved to 0.02.
        Assert.Equal(-5.04f, body.velocity.x, 4);
    }

    [Fact]
    public void ThrowKeepsAThirdOfTheHeldVelocityAndTheSameStateChangesNothing()
    {
        PlayerControl player = Play.Game();
        Brick brick = Play.Brick(-4.2f, -4.05f);
        Play.Frames(2);
        player.Rigid.velocity = new Vector2(3, 0);
        Play.Frames(1);
        brick.Throw(new Vector2(0, 0));
        // 0.99 is the player's speed of 3 times 0.33, and the brick gets its gravity back.
        Assert.Equal(0.99f, brick.Rigid.velocity.x, 3);
        Assert.Equal(1, brick.Rigid.gravityScale);
        Play.Frames(5);
        float elapsed = brick.ThrownPhaseTimer.Elapsed;
        brick.State = Brick.StateMachine.Thrown;
        // Setting the state the brick is already in does not restart its throw timer.
        Assert.Equal(elapsed, brick.ThrownPhaseTimer.Elapsed);
    }

    [Fact]
    public void BallCapRisesOnlyWhileTheDelayIsDone()
    {
        Transform group = Play.BallGroup();
        ballSpawner spawner = Play.Find<ballSpawner>();
        Play.Frames(30);
        Assert.Equal(1, group.childCount);
        // Finishing the delay lets the ball cap rise once, to two balls, and ten more frames add
        // none.
        spawner.SpawnDelay.Finish();
        Play.Frames(2);
        Assert.Equal(2, group.childCount);
        Play.Frames(10);
        Assert.Equal(2, group.childCount);
    }

    [Fact]
    public void ColliderKeepsItsShareOfTheSpriteOverResizes()
    {
        Play.Game();
        Brick brick = Play.Brick(0, 0);
        Play.Frames(1);
        BoxCollider2D box = brick.GetComponent<BoxCollider2D>();
        box.size = new Vector2(0.9f, 0.9f);
        brick.SetSize(new Vector2(2, 1));
        // Resizing twice to the same size gives the same collider, 0.9 of each side, rather than
        // shrinking it a second time.
        brick.SetSize(new Vector2(2, 1));
        Assert.Equal(1.8f, box.size.x, 3);
        Assert.Equal(0.9f, box.size.y, 3);
    }

    [Fact]
    public void BrickDestroyedInTheHandDoesNotStopTheNextPickup()
    {
        PlayerControl player = Play.Game();
        player.enabled = false;
        Brick gone = Play.Brick(-4.2f, -4.05f);
        Play.Frames(2);
        UnityEngine.Object.Destroy(gone.gameObject);
        Play.Frames(1);
        player.enabled = true;
        // After the held brick is destroyed, a new brick placed within reach must still be picked
        // up.
        Brick brick = Play.Brick(-5.5f, -4.05f);
        Play.Frames(2);
        Assert.Equal(Brick.StateMachine.Held, brick.State);
    }

    [Fact]
    public void HeldBrickRidesAtTheMuzzleBesideAnotherHardPoint()
    {
        PlayerControl player = Play.Game();
        // With an extra HardPoint on the player, the lookup still finds the muzzle, 1.1 above the
        // player.
        player.gameObject.AddComponent<HardPoint>();
        Brick brick = Play.Brick(-4.2f, -4.05f);
        Play.Frames(2);
        Assert.Equal(1.1f, brick.Rigid.position.y - player.Rigid.position.y, 2);
    }

    [Fact]
    public void ExamplePlaysTheShippedGame()
    {
        typeof(ScoreScript).GetField("_Score", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        // The relative path goes from the test's build folder up to the recorded input of the
        // example program.
        Console.SetIn(new StreamReader("../../../../example/play.txt"));
        Program.Main();
        Console.SetOut(console);
        // Host.Output is cleared so that later tests don't inherit what Program.Main set there.
        Host.Output = null;
        foreach (string shown in new[] { "scene 2: game", "sound: pickup", "sound: charge", "sound: throw", "text: <b>001</b>", "text: Time: <b>0:05</b>", "sound: game over", "end panel shown" })
            Assert.Contains(shown, output.ToString());
    }
}
