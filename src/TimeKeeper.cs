/*
 * Counts unpaused play time and splits it into minutes and seconds. The EndGame broadcast pauses
 * it.
 */
using UnityEngine;

public class TimeKeeper : MonoBehaviour
{
    protected float seconds = 0;

    public int Minutes
    {
        get
        {
            // The cast applies to seconds before the division, so 125.7 becomes 125, which gives 2
            // minutes and 5 seconds.
            return (int)seconds / 60;
        }
    }

    public int Seconds
    {
        get
        {
            return (int)seconds % 60;
        }
    }

    public bool Pause { get; set; }
    // Use this for initialization
    void Start()
    {
        Pause = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Pause)
            seconds += Time.deltaTime;
    }

    void EndGame()
    {
        Pause = true;
    }
}
