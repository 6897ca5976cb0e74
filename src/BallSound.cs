/*
 * Plays ball sounds on the object's AudioSource, swapping its clip before each play.
 */
using UnityEngine;

public class BallSound : MonoBehaviour
{
    private AudioSource ss = null;
    [SerializeField]
    private AudioClip[] clips;

    // Start is called before the first frame update
    void Start()
    {
        ss = GetComponent<AudioSource>();
    }

    public void PlayBounceSound()
    {
        ss.clip = clips[0];
        ss.Play();
    }

    public void PlayGameOverSound()
    {
        // Needs at least two clips assigned in the inspector.
        ss.clip = clips[1];
        ss.Play();
    }
}
