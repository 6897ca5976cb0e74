using UnityEngine;

/// <summary>
/// Clip slots by index: 0 brick on brick, 1 destruction, 2 crack, 3 throw, 4 pickup; fewer entries
/// throws on the matching call.
/// </summary>
public class BrickSound : MonoBehaviour
{
    private AudioSource ss = null;
    [SerializeField]
    private AudioClip[] clips;
    [SerializeField]
    private float speedForFullVolume = 5;

    // Start is called before the first frame update
    void Start()
    {
        // sets up the audio source if the scripts enabled
        ss = GetComponent<AudioSource>();
        if (ss == null) Debug.LogError("AuidioSource is null in BrickSound.");
    }
    /// <summary>
    /// Volume scales linearly with impact speed and is capped at 1, e.g. speed 2.5 with
    /// speedForFullVolume 5 gives 0.5; a zero speedForFullVolume divides by zero.
    /// </summary>
    public void PlayBrickOnBrickSound(float speed)
    {
        // sets volume to be percision of speed before hitting 5m/s, where full volume should be reached.
        // full volume is 5
        ss.volume = Mathf.Min(speed/speedForFullVolume,1);
        ss.clip = clips[0];
        ss.Play();
    }

    public void PlayDestructionSound()
    {
        // just play the sound to its full extent
        ss.volume = 1;
        ss.clip = clips[1];
        ss.Play();
    }
    
    public void PlayCrackSound()
    {
        // just play the sound to its full extent
        ss.volume = 1;
        ss.clip = clips[2];
        ss.Play();
    }
    public void PlayThrowSound()
    {
        ss.volume = 1;
        ss.clip = clips[3];
        ss.Play();
    }

    public void PlayPickupSound()
    {
        ss.volume = 1;
        ss.clip = clips[4];
        ss.Play();
    }

}
