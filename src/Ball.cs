/*
 * Drives a launched ball. Until it is made heavy, the ball keeps a fixed speed each physics step;
 * once heavy, gravity acts on it instead. When the ball leaves a brick it scores a point and
 * damages that brick, and hitting an object tagged Zone starts the end broadcast. Kick must run
 * before any collision, because it supplies the score and broadcaster references.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] float ballSpeed = 100;

    bool started = false;
    bool gravity = false;
    /// <summary>
    /// A normal ball can take 1000 brick hits. SetGravity lowers this to 2, so a heavy ball is
    /// destroyed when it leaves its second brick.
    /// </summary>
    private int currentHealth = 1000;
    ScoreScript score = null;
    public Sprite HeavyBallImage = null;
    private BroadcastEnd broadcaster;

    [SerializeField] private BallSound bs = null;

    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        // Rescaling the normalized velocity restores ballSpeed after each bounce: velocity (3,4)
        // with ballSpeed 100 becomes (60,80). Heavy balls skip this so that gravity can change
        // their speed.
        if (started && !gravity)
        {
            Vector2 direction = GetComponent<Rigidbody2D>().velocity.normalized;
            GetComponent<Rigidbody2D>().velocity = direction * ballSpeed;
        }

        if (transform.position.y < -5)
            Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Zone")
        {
            broadcaster.BroadcastEndMessage();
            bs.PlayGameOverSound();
        }
        else
            bs.PlayBounceSound();
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Brick")
        {
            score.AddScore();

            Brick brick = collision.gameObject.GetComponent<Brick>();
            brick.TakeDamage(1);
            currentHealth--; if (currentHealth > 0)
                return;
            else
            {
                Destroy(gameObject);
            }
        }
    }

    public void Kick(Vector3 velocity, float speed, BroadcastEnd _broadcaster, bool _gravity, ScoreScript _score)
    {
        score = _score;
        // SetGravity runs before ballSpeed and the velocity are set, but it changes neither, so
        // the given velocity still applies.
        if (_gravity)
            SetGravity();
        ballSpeed = speed;
        broadcaster = _broadcaster;
        GetComponent<Rigidbody2D>().velocity = velocity;
        started = true;
    }

    private void SetGravity()
    {
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        sp.sprite = HeavyBallImage;

        // setting size
        transform.localScale = new Vector3(1.5f, 1.5f, 0);

        gravity = true;
        PhysicsMaterial2D pm = new PhysicsMaterial2D();
        pm.friction = 0;
        pm.bounciness = 1;
        Rigidbody2D r2D = GetComponent<Rigidbody2D>();
        r2D.gravityScale = 1;

        currentHealth = 2;
    }
}
