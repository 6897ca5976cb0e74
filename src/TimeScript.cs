/*
 * Writes the elapsed time of the first TimeKeeper in the scene into a UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScript : MonoBehaviour
{
    private TimeKeeper _Keeper = null;
    private TimeKeeper Keeper
    {
        get
        {
            if (_Keeper == null)
            {
                // Found once and cached. If there is no TimeKeeper, Update throws on null.
                _Keeper = FindObjectOfType<TimeKeeper>();
            }
            return _Keeper;
        }
    }

    [SerializeField] private Text textObject;

    // Use this for initialization
    void Start()
    {
        if (textObject == null)
            Debug.LogError("TimeScript: Default not set.");
    }

    // Update is called once per frame
    void Update()
    {
        int minutes = Keeper.Minutes;
        int seconds = Keeper.Seconds;
        // Seconds are padded to two digits, so 2 and 5 show as "Time: <b>2:05</b>".
        textObject.text = "Time: <b>" + minutes.ToString("0") + ":" + seconds.ToString("00") + "</b>";
    }
}
