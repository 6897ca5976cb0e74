/*
 * A physics brick that is Free, carried by a player (Held) or Thrown, run as a small state
 * machine. Setting State runs FinishState for the old state and then InitState for the new one,
 * and FixedUpdate calls RunState every physics step. Grab enters Held: the brick follows the
 * holder's muzzle with its colliders off and gravity zeroed. Throw enters Thrown: colliders come
 * back on a phased layer until ThrownPhaseTimer expires, and the brick returns to Free. Size and
 * health come from the spawner or the scene scale, and TakeDamage either dims the brick or
 * replaces it with an explosion.
 */
using System.Collections.Generic;
using UnityEngine;

public class Brick : MonoBehaviour
{
    public bool test = false;
    public enum StateMachine
    {
        Free, Held, Thrown,
    }
    protected StateMachine _State = StateMachine.Free;
    public StateMachine State
    {
        get { return _State; }
        set {
            // Assigning the current state does nothing, so the Init and Finish hooks never run for
            // a change that is not a change.
            if (value == _State)
                return;
            FinishState(_State);
            _State = value;
            InitState(_State);
        }
    }
    public string PhaseLayer = "BrickPhased";
    public string DefaultLayer = "Brick";

    [SerializeField] private GameObject desPrefab;
    [SerializeField] private float bounciness = 1;
    [SerializeField] private float friction = 0;
    [SerializeField] private float maxWidth = 1;
    [SerializeField] private float maxHeight = 1;
    [SerializeField] private int maxHealth = 2;
    public bool ConvertScale = true;
    [SerializeField] private SpriteRenderer sr = null;
    [SerializeField] private BrickSound bs;
    private PhysicsMaterial2D bouncyPhysicsMaterial;

    /// <summary>
    /// Only Randomize raises this. A brick placed in the scene and never spawned keeps 1 health and
    /// breaks on its first hit.
    /// </summary>
    private int currentHealth = 1;

    /// <summary>
    /// A throw keeps the brick on PhaseLayer for 0.375 seconds of physics steps.
    /// </summary>
    public Timer ThrownPhaseTimer = new Timer(0.375f);

    protected Rigidbody2D _Rigid = null;
    public Rigidbody2D Rigid
    {
        get
        {
            if (_Rigid == null)
                _Rigid = GetComponent<Rigidbody2D>();
            return _Rigid;
        }
    }
    protected PlayerControl Holder { get; set; }
    /// <summary>
    /// InitStateHeld stores the gravity scale here, and it is put back when the brick leaves Held
    /// and again when it leaves Thrown.
    /// </summary>
    protected float GravityRestore { get; set; }
    protected float RotationStore { get; set; }
    protected float AimStore { get; set; }

    void Start()
    {
        if (Rigid == null)
            Debug.LogError("brick.cs defaults are not set");
        if (sr == null)
            Debug.LogError("brick.cs defaults are not set");
        if (ConvertScale)
            AbsorbScale();
        // The material is built here but only reaches the Rigidbody2D through
        // ApplyPhysicsMaterial. In this class that call is made only by the test toggle in Update.
        bouncyPhysicsMaterial = new PhysicsMaterial2D();
        bouncyPhysicsMaterial.bounciness = bounciness;
        bouncyPhysicsMaterial.friction = friction;
    }

    void Update()
    {
        // The test flag works like an inspector button: set it true, the material is applied once,
        // and the flag clears itself.
        if (test)
        {
            Debug.Log("brick.cs updated physics material");
            ApplyPhysicsMaterial();
            test = false;
        }
    }

    void FixedUpdate()
    {
        RunState(State);
        if (transform.position.y < -5)
            Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Brick")
        {
            bs.PlayBrickOnBrickSound(Rigid.velocity.magnitude);

        }
    }

    /// <summary>
    /// Moves the transform's scale into sprite and collider sizes. For example, scale (2,0.5,1)
    /// becomes localScale 1 plus SetSize((2,0.5)), so sliced art is not stretched.
    /// </summary>
    public void AbsorbScale()
    {
        Vector3 scale = transform.localScale;
        transform.localScale = Vector3.one;
        SetSize(new Vector2(scale.x, scale.y));
    }

    /// <summary>
    /// BrickSpawner reaches this through BroadcastMessage right after instantiating. Start runs
    /// later, so clearing ConvertScale stops AbsorbScale from overwriting the random size.
    /// </summary>
    public void OnSpawn()
    {
        ConvertScale = false;
        Randomize();
    }

    public void Randomize()//Convert from brick spawner
    {
        // Multiplying two uniform values pushes widths toward 0.8. With 0.5×0.5=0.25 and maxWidth
        // 3, the width is 0.8+0.25×2.2=1.35.
        float rWidth = Random.value * Random.value;
        float rHeight = Random.value;
        float width = Mathf.Lerp(0.8f, maxWidth, rWidth);
        float height = Mathf.Lerp(0.8f, maxHeight, rHeight);
        
        SetSize(new Vector2(width, height));
        
        // The integer Random.Range excludes its upper bound, so the +1 lets maxHealth itself be
        // chosen; the default 2 gives 1 or 2. One-health bricks get dull colours at 0.45
        // saturation and value, and stronger bricks get bright ones at 0.9.
        currentHealth = Random.Range(1, maxHealth + 1);
        if (currentHealth < 2)
            sr.color = Color.HSVToRGB(Random.Range(0.0f, 1.0f), 0.45f, 0.45f);
        else
            sr.color = Color.HSVToRGB(Random.Range(0.0f, 1.0f), 0.9f, 0.9f);
    }

    public void TakeDamage(int _damage)
    {
        currentHealth -= _damage; 
        // A damaged brick that survives keeps its hue but drops to the same dull 0.45 look that
        // one-health bricks spawn with.
        if ( currentHealth < 1)
        {
            GameObject explosion = Instantiate(desPrefab);
            explosion.transform.position = transform.position;
            Destroy(this.gameObject);
        }
        else
        {
            bs.PlayCrackSound();
            float h, s, v;
            Color.RGBToHSV(sr.color,out h,out s, out v);
            sr.color = Color.HSVToRGB(h, 0.45f, 0.45f);
        }
    }

    public void ApplyPhysicsMaterial()
    {
            Rigid.sharedMaterial = bouncyPhysicsMaterial;
    }

    public void Grab(PlayerControl holder)
    {
        Holder = holder;
        State = StateMachine.Held;
    }

    /// <summary>
    /// Resizes every child sprite and its collider to the given size, allowing for each one's local
    /// scale. The collider keeps its ratio to the sprite: colliderMulti is the collider's scaled
    /// size over the sprite's scaled size. So a collider that was 0.9 of its sprite stays 0.9 of
    /// the new size. SpriteRenderer.size only changes the drawing in sliced or tiled draw mode.
    /// </summary>
    public void SetSize(Vector2 size)
    {
        List<BoxCollider2D> adjusted = new List<BoxCollider2D>();

        // Adjust visuals
        foreach (SpriteRenderer visual in GetComponentsInChildren<SpriteRenderer>())
        {
            Vector3 visualScaleVec3 = visual.transform.localScale;
            Vector2 visualScaleVec2 = new Vector2(visualScaleVec3.x, visualScaleVec3.y);
            Vector2 visualSize = size / visualScaleVec2;

            // GetComponentInParent also checks the sprite's own object. The adjusted list makes
            // sure a collider shared by several sprites is resized only once.
            BoxCollider2D collider = visual.GetComponentInParent<BoxCollider2D>();
            if (collider != null)
            {
                if (!adjusted.Contains(collider))
                {
                    Vector3 colliderScaleVec3 = collider.transform.localScale;
                    Vector2 colliderScaleVec2 = new Vector2(colliderScaleVec3.x, colliderScaleVec3.y);
                    // This reads visual.size before it is set below, so the ratio comes from the
                    // old sizes. Moving the visual.size assignment above this line would break the
                    // ratio.
                    Vector2 colliderMulti = colliderScaleVec2 * collider.size / (visualScaleVec2 * visual.size);
                    Vector2 colliderDesired = size / colliderScaleVec2 * colliderMulti;
                    collider.size = colliderDesired;
                    adjusted.Add(collider);
                }
            }
            visual.size = visualSize;
        }

        // Adjust ungrouped colliders, i.e. for the case where there are no visuals.
        foreach (BoxCollider2D loner in GetComponents<BoxCollider2D>())
        {
            if (adjusted.Contains(loner))
                continue;
            Vector3 scaleVec3 = loner.transform.localScale;
            Vector2 scaleVec2 = new Vector2(scaleVec3.x, scaleVec3.y);
            Vector2 lonerSize = size / scaleVec2;
            loner.size = lonerSize;
        }
    }

    /// <summary>
    /// Holder is cleared and the state is changed before AddForce. The 0.33 damping from leaving
    /// Held therefore cuts only the carried velocity, not the throw. The velocity is applied as a
    /// force, so the result depends on the brick's mass.
    /// </summary>
    public void Throw(Vector2 velocity)
    {
        Holder = null;
        State = StateMachine.Thrown;
        Rigid.AddForce(velocity);
    }

    /// <summary>
    /// Sets the velocity outright. The spawner uses this to launch new bricks.
    /// </summary>
    public void Kick(Vector2 velocity)
    {
        Rigid.velocity = velocity;
    }

    protected void InitState(StateMachine state)
    {
        switch (state)
        {
            case StateMachine.Free:
                break;
            case StateMachine.Held:
                InitStateHeld();
                break;
            case StateMachine.Thrown:
                InitStateThrown();
                break;
        }
    }

    protected void RunState(StateMachine state)
    {
        switch (state)
        {
            case StateMachine.Free:
                break;
            case StateMachine.Held:
                RunStateHeld();
                break;
            case StateMachine.Thrown:
                RunStateThrown();
                break;
        }
    }

    protected void FinishState(StateMachine state)
    {
        switch (state)
        {
            case StateMachine.Free:
                break;
            case StateMachine.Held:
                FinishStateHeld();
                break;
            case StateMachine.Thrown:
                FinishStateThrown();
                break;
        }
    }

    /// <summary>
    /// Needs Holder to be set already, which Grab does. The State assignment below is a no-op
    /// because _State is already Held. Colliders are switched off so a carried brick hits nothing.
    /// </summary>
    protected void InitStateHeld()
    {
        bs.PlayPickupSound();
        State = StateMachine.Held;
        GravityRestore = Rigid.gravityScale;
        RotationStore = Rigid.rotation;
        Vector2 aim = Holder.AimVector;
        AimStore = Mathf.Atan2(aim.y, aim.x);
        Rigid.gravityScale = 0;
        foreach(Collider2D collider in GetComponents<Collider2D>())
        {
            collider.enabled = false;
        }
    }

    protected void RunStateHeld()
    {
        Vector2 aim = Holder.AimVector;
        float angle = Mathf.Atan2(aim.y, aim.x);
        Rigid.position = Holder.Rigid.position + Holder.MuzzleOffset;
        Rigid.velocity = Holder.Rigid.velocity;
        // The brick turns by as much as the aim has turned since the pickup. With a stored
        // rotation of 10° and an aim that moved from 0 to π/2 radians, the rotation becomes 100°.
        Rigid.rotation = RotationStore + (angle - AimStore) * Mathf.Rad2Deg;
    }

    protected void FinishStateHeld()
    {
        Rigid.velocity = Rigid.velocity * 0.33f;
        Rigid.gravityScale = GravityRestore;
    }

    /// <summary>
    /// By this point FinishStateHeld has already restored gravity. Colliders are switched back on,
    /// and the layer stays PhaseLayer until the timer ends.
    /// </summary>
    protected void InitStateThrown()
    {
        bs.PlayThrowSound();
        ThrownPhaseTimer.Reset();
        gameObject.layer = LayerMask.NameToLayer(PhaseLayer);
        foreach (Collider2D c in GetComponents<Collider2D>())
        {
            c.enabled = true;
        }
    }

    protected void RunStateThrown()
    {
        // Once the timer runs out, setting State to Free runs FinishStateThrown, which puts the
        // brick back on DefaultLayer.
        ThrownPhaseTimer.Tick(Time.fixedDeltaTime);
        if (ThrownPhaseTimer.Done)
            State = StateMachine.Free;
    }

    protected void FinishStateThrown()
    {
        gameObject.layer = LayerMask.NameToLayer(DefaultLayer);
        Rigid.gravityScale = GravityRestore;
    }

}
