using UnityEngine;

public class DestroyBrick : MonoBehaviour
{
    // Start is called before the first frame update
    AudioSource destroySound;
    void Start()
    {
        destroySound = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Waits for the source to finish before destroying the object, so the sound is not cut
        // off; a source that never plays is destroyed on the first frame.
        if (destroySound.isPlaying) { return; }
        // destroy itself when sound is played
        Destroy(gameObject);
    }
}
