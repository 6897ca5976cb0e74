using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundMusic : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Loads scene index 1 after Awake has marked this object as persistent, so the music keeps
        // playing across the switch.
        SceneManager.LoadScene(1);
    }

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
