/*
 * Tags child transforms with a purpose so they can be looked up. Find returns the first active
 * match among the parent and its children, or null.
 */
using UnityEngine;

public class HardPoint : MonoBehaviour
{
    public enum PurposeID
    {
        None, Muzzle,
    }
    public PurposeID Purpose = PurposeID.None;

    public static HardPoint Find(GameObject parent, PurposeID purpose)
    {
        foreach(HardPoint point in parent.GetComponentsInChildren<HardPoint>())
        {
            if (point.Purpose == purpose)
                return point;
        }
        return null;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
