/*
 * Input and physics helpers for the player. JumpMonitor reports jump attempts only after the
 * vertical axis has been released once, and MoveUtil applies capped horizontal force and a minimum
 * upward speed.
 */
using UnityEngine;

public class JumpMonitor 
{
    //Don't jump automatically
    protected bool m_has_idled = false;

    //resets
    public void Reset()
    {
        m_has_idled = false;
    }

    //continuous jump attempt
    public bool CheckJump(string axis)
    {
        float vertical_input = Input.GetAxisRaw(axis);

        //continuous jump on press
        if (vertical_input > 0)
        {
            // m_has_idled is never cleared here, so after one release, holding the axis returns
            // true on every call until Reset.
            if (m_has_idled)
            {
                return true;
            }
        }
        //idling, make jump possible!
        else
        {
            m_has_idled = true;
        }

        //can't jump
        return false;
    }
}

public class MoveUtil
{
    public static void ClampedHorizontalMovement(Rigidbody2D rigid, float speed, float max_speed, float throttle, float step)
    {
        //force
        float force = speed * step * throttle;
        // Estimates the speed change from one step of this force. For example, speed 750, step
        // 0.02, throttle 1 and mass 1 give a force of 15 and a change of 0.3.
        float mag = (System.Math.Abs(force)) / rigid.mass * step;
        float velo = (System.Math.Abs(rigid.velocity.x)) + mag;

        //clamping
        if (velo > max_speed)
        {
            // Scales the force down in proportion to the overshoot. At |vx| 1499.9 the estimate is
            // 1500.2, so the force is multiplied by about 0.9998.
            force *= max_speed / velo;
        }

        //add horizontal force
        rigid.AddForce(new Vector2(force, 0));
    }

    public static void BasicJump(Rigidbody2D rigid, float speed)
    {
        Vector2 vel = rigid.velocity;
        // Mathf.Max keeps any upward speed that is already faster than the jump.
        vel.y = Mathf.Max(vel.y, speed);
        rigid.velocity = vel;

    }
}
