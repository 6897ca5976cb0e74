/*
 * Countdown timer. Tick lowers Current from Duration toward zero, clamped at zero. Elapsed and
 * PercentDone are worked out from Current. Previous and Step keep the last tick so PercentStep can
 * report how much of it was actually used. Reset starts the countdown again, optionally with a new
 * duration.
 */
using UnityEngine;

public class Timer
{
    public float Duration { get; set; }
    protected float Current { get; set; }
    protected float Previous { get; set; }
    protected float Step { get; set; }

    public float Elapsed
    {
        get
        {
            return Duration - Current;
        }

        set
        {
            // Clamped at zero. With Duration 2, setting Elapsed to 3 leaves Current at 0.
            Current = Mathf.Max(0, Duration - value);
        }
    }

    public bool Done
    {
        get
        {
            return Current <= 0;
        }
    }

    public float PercentDone
    {
        get
        {
            // A zero duration counts as fully done and avoids dividing by zero.
            if (Duration > 0) return Elapsed / Duration;
            return 1;
        }
    }

    public float PercentStep
    {
        get
        {
            // With 0.01 left, a 0.02 tick gives 0.5, and every tick after that gives 0.
            if (Step > 0) return (Previous - Current) / Step;
            return 0;
        }
    }

    public Timer()
    {
        Duration = 0;
        // Duration 0 means the timer is Done as soon as it is built.
        Reset();
    }

    public Timer(float duration)
    {
        Duration = duration;
        Reset();
    }

    public void Reset()
    {
        Current = Duration;
        Previous = Current;
        Step = 0;
    }

    public void Reset(float duration)
    {
        Duration = duration;
        Reset();
    }

    /// <summary>
    /// Returns the state of the timer; true means going, false mean done.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public bool Tick(float amount)
    {
        Previous = Current;
        Step = amount;
        Current = Mathf.Max(0, Current - Step);
        return !Done;
    }

    public void Finish()
    {
        Previous = Current;
        // Treats the remaining time as the last step, so PercentStep reports 1 if any time was
        // left.
        Step = Current;
        Current = 0;
    }

}
