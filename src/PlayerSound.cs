/*
 * Plays player jump, land and charge clips through one AudioSource fetched in Start, each play
 * replacing the clip and cutting off the previous sound.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
    private AudioSource ss = null;
    [SerializeField]
    private AudioClip[] clips;
    // Start is called before the first frame update
    void Start()
    {
        ss = GetComponent<AudioSource>();
        if (ss == null) Debug.LogError("AuidioSource is null in BrickSound.");
    }
    public void PlayJumpSound()
    {
        ss.clip = clips[0];
        ss.Play();
    }
    public void PlayLandSound()
    {
        ss.clip = clips[1];
        ss.Play();
    }
    public void PlayChargeSound()
    {
        // Index 2 requires at least three clips assigned.
        ss.clip = clips[2];
        ss.Play();

    }
    public void StopSound()
    {
        ss.Stop();
    }
}
