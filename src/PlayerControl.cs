/*
 * Player controller. Update reads the keyboard and mouse into flags and a world-space aim point
 * and feeds the Animator. FixedUpdate then uses those for movement, variable-height jumps, brick
 * pickup and charged throws. The mouse flags last one step: HandleCharge clears them at the end of
 * every physics step. A brick touching the hand probe is grabbed automatically when nothing is
 * held, and releasing the mouse throws it harder the longer it charged.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    public float MaxSpeed = 1500f;
    public float Speed = 750f;
    public float JumpBoost = 10f;
    public float JumpAccel = 2500f;
    public float MinJumpTime = 0.025f;
    public float MaxJumpTime = 0.15f;
    /// <summary>
    /// These values are passed to Brick.Throw, which applies them with AddForce.
    /// </summary>
    public Vector2 ThrowSpeedRange = new Vector2(350, 800);
    public float ThrowChargeTime = 2;
    /// <summary>
    /// 0 makes throw speed linear in charge; 1 makes it follow the square of the charge.
    /// </summary>
    public float ThrowPercentExponential = 0.5f;
    public bool JumpTrigger = false;
    public bool JumpPressed = false;
    public bool Jumping = false;

    [SerializeField] PlayerSound ps;

    private JumpMonitor JumpMonitor = new JumpMonitor();
    private Timer MinJump = new Timer();
    private Timer MaxJump = new Timer();
    private Timer ChargeTimer = new Timer();

    public bool Charging = false;
    public bool WantStartCharge = false;
    public bool WantFinishCharge = false;
    public Vector2 Aim = new Vector2(0, 0);

    protected Brick Held = null;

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
    protected PlayerSensor _Sensor = null;
    public PlayerSensor Sensor
    {
        get
        {
            if (_Sensor == null)
                _Sensor = GetComponentInChildren<PlayerSensor>();
            return _Sensor;
        }
    }
    protected ChargeBar _ChargeBar = null;
    public ChargeBar ChargeBar
    {
        get
        {
            if (_ChargeBar == null)
                _ChargeBar = GetComponentInChildren<ChargeBar>();
            return _ChargeBar;
        }
    }
    protected HardPoint _Muzzle = null;
    public HardPoint Muzzle
    {
        get
        {
            if (_Muzzle == null)
                _Muzzle = HardPoint.Find(gameObject, HardPoint.PurposeID.Muzzle);
            return _Muzzle;
        }
    }
    public Vector2 HoldPosition
    {
        get
        {
            return Muzzle.transform.position;
        }
    }
    public Vector2 AimVector
    {
        get
        {
            Vector3 holdPosition3D = HoldPosition;
            Vector2 aimVector = new Vector2(Aim.x - holdPosition3D.x, Aim.y - holdPosition3D.y);
            // Points from the muzzle toward the mouse. Normalizing a zero vector gives zero, so if
            // the mouse sits exactly on the muzzle the aim is zero.
            return aimVector.normalized;
        }
    }

    /// <summary>
    /// Offset from player body to brick.
    /// </summary>
    public Vector2 MuzzleOffset
    {
        get
        {
            return Muzzle.transform.position - transform.position;
        }
    }
    
    void Start()
    {
        if (ps == null)
            Debug.LogError("ps is null in PlayerController");
    }

    void Update()
    {
        bool jump = JumpMonitor.CheckJump("Vertical");
        if (jump)
        {
            // A jump is requested only from the ground and only when no jump is running. Jump
            // consumes JumpTrigger on the next physics step.
            if (!Jumping && Sensor.IsOnGround)
            {
                JumpTrigger = true;
            }
        }

        // Needs a camera tagged MainCamera. Only the x and y of the world point are used.
        Vector3 aim = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Aim = new Vector2(aim.x, aim.y);
        if (Input.GetMouseButtonUp(0)) WantFinishCharge = true;
        // This flag is raised every frame the button is held, but StartCharge ignores it while
        // already charging.
        if (Input.GetMouseButton(0)) WantStartCharge = true;

        JumpPressed = jump;

        Animator.SetFloat("Speed", Mathf.Abs(Rigid.velocity.x));
        Animator.SetFloat("Throttle", Input.GetAxisRaw("Horizontal"));
        Animator.SetBool("Hold", Held != null);
        Animator.SetBool("InAir", !Sensor.IsOnGround);
    }

    void FixedUpdate()
    {
        HandleMovement();
        HandleBrick();
        HandleCharge();
    }

    public void HandleMovement()
    {
        float hrz_throttle = Input.GetAxisRaw("Horizontal");
        float step = Time.fixedDeltaTime;
        MoveUtil.ClampedHorizontalMovement(Rigid, Speed, MaxSpeed, hrz_throttle, step);
        if (!Jumping && JumpTrigger)
            Jump();
        if (Jumping)
            TickJump();
    }

    public void Jump()
    {
        JumpTrigger = false;
        Jumping = true;
        MinJump.Reset(MinJumpTime);
        MaxJump.Reset(MaxJumpTime);
        ps.PlayJumpSound();
        MoveUtil.BasicJump(Rigid, JumpBoost);
    }

    public void TickJump()
    {
        MinJump.Tick(Time.fixedDeltaTime);
        MaxJump.Tick(Time.fixedDeltaTime);
        // Adds upward force during the minimum time or while the key is held. MaxJump.PercentStep
        // is the share of this step the timer really used. With 0.15 s and 0.02 s steps it is 1
        // for seven steps, 0.5 on the eighth, and 0 afterwards. That ends the extra lift, which is
        // 0.02×2500=50 per full step.
        if (!MinJump.Done || JumpPressed)
        {
            Rigid.AddForce(new Vector2(0, Time.fixedDeltaTime * MaxJump.PercentStep * JumpAccel));
        }
        // While the key is held, Jumping stays true even after landing. That blocks a new trigger
        // until the key is released.
        if (MinJump.Done && !JumpPressed && Sensor.IsOnGround)
        {
            Jumping = false;
            ps.PlayLandSound();
        }
    }

    public void HandleBrick()
    {
        if (Held == null)
        {
            Brick brick = Sensor.GetBrick();
            if (brick != null)
            {
                Held = brick;
                brick.Grab(this);
            }
        }
    }

    public void StartCharge()
    {
        Charging = true;
        ChargeTimer.Reset(ThrowChargeTime);
        ps.PlayChargeSound();
    }

    public void HandleCharge()
    {
        if (Held != null)
        {
            if (!Charging && WantStartCharge)
                StartCharge();
            if (Charging) ChargeTimer.Tick(Time.fixedDeltaTime);
            // A release that comes while not charging is thrown away when the flags clear below.
            if (Charging && WantFinishCharge)
            {
                Charging = false;
                ThrowBrick();
                ps.StopSound();
            }
        }
        // The bar updates even with nothing held. After a throw, ChargeTimer.Reset puts it back to
        // 0 percent.
        this.ChargeBar.SetPercent(ChargeTimer.PercentDone);
        this.ChargeBar.SetLook(AimVector);
        WantStartCharge = false;
        WantFinishCharge = false;
    }

    public void ThrowBrick()
    {
        if (Held != null)
        {
            float percent = ChargeTimer.PercentDone;
            // With charge 0.5 and exponent 0.5, Lerp(0.5,0.25,0.5)=0.375. The speed is then
            // Lerp(350,800,0.375)=518.75.
            float exponential = Mathf.Lerp(percent, percent * percent, ThrowPercentExponential);
            float speed = Mathf.Lerp(ThrowSpeedRange.x, ThrowSpeedRange.y, exponential);
            Held.Throw(AimVector * speed);
            Held = null;
            ChargeTimer.Reset();
        }
    }
}
