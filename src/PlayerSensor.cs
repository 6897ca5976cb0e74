/*
 * Answers ground and brick questions for PlayerControl using the foot and hand probes among its
 * children. Each probe is cached once found; a failed lookup is tried again on the next access.
 */
using UnityEngine;

public class PlayerSensor : MonoBehaviour
{
    protected PlayerProbe _Foot = null;
    public PlayerProbe Foot
    {
        get {
            if (_Foot == null)
                _Foot = PlayerProbe.Find(gameObject, PlayerProbe.PurposeID.Foot);
            return _Foot;
        }
    }
    protected PlayerProbe _Hand = null;
    public PlayerProbe Hand
    {
        get
        {
            if (_Hand == null)
                _Hand = PlayerProbe.Find(gameObject, PlayerProbe.PurposeID.Hand);
            return _Hand;
        }
    }
    public LayerMask Standable = new LayerMask();

    public bool IsOnGround
    {
        get
        {
            if (Foot == null) return false;
            if (Foot.Collider == null) return false;
            // With the default empty Standable mask nothing counts, so the player is never on the
            // ground.
            if (!Foot.Collider.IsTouchingLayers(Standable)) return false;
            return true;
        }
    }
    
    /// <summary>
    /// Unlike IsOnGround, this does not check for a missing hand probe; Hand.Sweep would throw on
    /// null.
    /// </summary>
    public Brick GetBrick()
    {
        // Returns the first brick in the hand's list. Sweeping first drops colliders destroyed
        // inside the hand, which raise no exit.
        Hand.Sweep();
        foreach(Collider2D c in Hand.Touching)
        {
            Brick b = c.GetComponent<Brick>();
            if (b != null)
            {
                return b;
            }
        }
        return null;
    }

}
