/*
 * A trigger collider that lists the colliders currently inside it, tagged with a purpose so
 * PlayerSensor can find the foot and hand probes. Enter adds a collider once, exit removes it, and
 * Sweep drops entries whose objects were destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerProbe : MonoBehaviour
{

    public enum PurposeID
    {
        Any, Foot, Hand,
    }
    public PurposeID Purpose;

    protected Collider2D _Collider = null;
    public Collider2D Collider
    {
        get
        {
            if (_Collider == null)
                _Collider = GetComponent<Collider2D>();
            return _Collider;
        }
    }
    public List<Collider2D> Touching = new List<Collider2D>();

    public static PlayerProbe Find(GameObject source, PurposeID purpose)
    {
        foreach(PlayerProbe p in source.GetComponentsInChildren<PlayerProbe>())
        {
            if (p.Purpose == purpose)
                return p;
        }

        return null;
    }

    public void Update()
    {
    }
    public void Sweep()
    {
        // Walking backwards keeps RemoveAt from shifting entries that have not been checked yet.
        for (int i = Touching.Count - 1; i >= 0; i--)
        {
            // Unity's equality check treats a destroyed object as null, so this catches colliders
            // destroyed while inside the trigger.
            if (Touching[i] == null)
                Touching.RemoveAt(i);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!Touching.Contains(collision))
            Touching.Add(collision);
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        Touching.Remove(collision);
    }
}
