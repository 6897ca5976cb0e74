/*
 * Shows the throw charge through an Animator float named Percent, and turns the bar so its local
 * up follows a 2D direction.
 */
using UnityEngine;

public class ChargeBar : MonoBehaviour
{
    protected Animator _Animator = null;

    public Animator Animator
    {
        get
        {
            if (_Animator == null)
                _Animator = GetComponentInChildren<Animator>();
            return _Animator;
        }
    }


    // Use this for initialization
    void Start()
    {
        Animator.SetFloat("Percent", 0);
    }

    public void SetPercent(float percent)
    {
        Animator.SetFloat("Percent", percent);
    }

    public void SetLook(Vector2 dir)
    {
        // Looking at a point one unit along -z keeps the bar facing the 2D camera, and the up
        // vector rotates it about z toward dir.
        transform.LookAt(transform.position - Vector3.forward, new Vector3(dir.x, dir.y, 0));
    }
}
