/*
 * Drives a first-person player body. Update reads input through two FSM machines: statePlayer for
 * movement (idle, jump, dash slide, crouch) and stateOccuped for the arm (punch stages) and Death.
 * FixedUpdate turns the resulting velocityAxis and the decaying velocityPush into Rigidbody
 * velocity, then bobs the weapon model. The state methods share fields such as isDash, canJump,
 * currentSpeed, posCamera and the lerp factors, and hand control to each other with setState.
 * Update also places the main camera at the body plus posCamera, and collision callbacks re-arm
 * jumps, end slides and lift the body over steps. Pickups, shops and switches are registered
 * through canTakePassif, CanBuy and CanInteract, then consumed by the Use button in the idle
 * state.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Random = UnityEngine.Random;
using Obtavik;

/// <summary>
/// Extends Living and reuses its life, armor, stats and takeDamage; Awake and Start call the base
/// versions first, so those values exist before the player's own setup reads them.
/// </summary>
public class Player_Move : Living {
    [Header("Features Settings")]
    [Tooltip("Si activé : \nLe saut est activable durant le dash. (Résultat variant selon DashOnAir).\n\nSi désactivé : \nLe dash empèche l'action de saut temps qu'il est actif.")]
    public bool JumpDuringDash;
    [SerializeField]
    private bool lockedCamera;

    #region State Machine
    /// <summary>
    /// Refreshed in Update from OnGround only after statePlayer has run, so state handlers see the
    /// previous frame's value; FixedUpdate uses it for the extra gravity and the weapon bob.
    /// </summary>
    bool OnTheGround;
    /// <summary>
    /// stateOccuped also holds Death, and IsOccuped and IsDeath test it by comparing activeState
    /// with the method itself.
    /// </summary>
    FSM statePlayer, stateOccuped;
    public FSM StatePlayer { get { return statePlayer; } set { statePlayer = value; } }
    public FSM StateOccuped { get { return stateOccuped; } set { stateOccuped = value; } }
    public float GetMaxPlayerLife { get { return m_statBase.MaxLife.Value; } }
    #endregion
    #region Getter/Setter
    public bool LockedCamera {
        get { return lockedCamera; }
        set { lockedCamera = value; }
    }
    /// <summary>
    /// Adds the capsule's local center offset to the world position, so the result drops while
    /// crouched, because CrouchBegin moves the center to (0, -0.5, 0).
    /// </summary>
    public Vector3 GetPlayerCenter { get { return transform.GetComponent<CapsuleCollider>().center + transform.position; } }
    #endregion

    Rigidbody rigid;
    GameObject gobWeapons;



    #region Torch

    /// <summary>
    /// Toggled only by T in the idle state; the light object is switched to match.
    /// </summary>
    public bool torchActiv = false;
    public GameObject torchLight;

    #endregion

    #region Shake Cam

    CameraShake cs;
    
    #endregion

    /// <summary>
    /// Set by takeDamage while alive; Death turns the body toward it.
    /// </summary>
    Living lastCauseToDamage;
    /// <summary>
    /// Counts down in Update; a taunt is accepted only once it reaches zero or below.
    /// </summary>
    float currentTimeTaunt;
    [SerializeField]
    float currentSpeed;
    [SerializeField]
    Vector3 posHighFall = new Vector3(0.0f, -0.2f, 0.0f);
    [SerializeField]
    Vector3 posCamera = new Vector3(0.0f, 2.0f, 0.0f);
    [SerializeField]
    float timeTaunt = 1.0f;

    /// <summary>
    /// Both machines must exist before Start and Update call setState or update on them.
    /// </summary>
    public override void Awake() {
        base.Awake();
        statePlayer = new FSM();
        stateOccuped = new FSM();
    }

    /// <summary>
    /// Needs a Weapon_base in the children and a Rigidbody, CapsuleCollider and assigned
    /// attacheCollider on this object; the Init calls run before the speeds are scaled and the
    /// states are set.
    /// </summary>
    public override void Start() {
        base.Start();

        Weapon_base weapon = GetComponentInChildren<Weapon_base>();
        weapon.Init(this);
        cs = GetComponent<CameraShake>();

        #region CAC

        InitBoxCac();

        #endregion

        #region Dash

        InitDash();

        #endregion

        #region Jump
        
        InitJump();

        #endregion

        #region Walk

        InitWalkSFX();

        #endregion

        gobWeapons = weapon.gameObject;
        posCamera = posIdle;
        // The move and dash origins take x and y from the weapon's starting local position but
        // keep their own inspector z.
        weaponOrigin = new Vector3(gobWeapons.transform.localPosition.x, gobWeapons.transform.localPosition.y, gobWeapons.transform.localPosition.z);
        weaponOriginMove = new Vector3(gobWeapons.transform.localPosition.x, gobWeapons.transform.localPosition.y, weaponOriginMove.z);
        weaponOriginDash = new Vector3(gobWeapons.transform.localPosition.x, gobWeapons.transform.localPosition.y, weaponOriginDash.z);
        weaponOriginCurrent = weaponOrigin;
        // Inspector speeds are entered ten times smaller: the default 150 becomes 1500 and crouch
        // 80 becomes 800.
        basicSpeed *= 10.0f;

        crouchSpeed *= 10.0f;

        m_statBase.MoveSpeed.Value = basicSpeed;

        rigid = GetComponent<Rigidbody>();
        // Gravity starts off; FixedUpdate adds its own downward acceleration while airborne,
        // ground contacts switch Unity gravity off again and OnCollisionExit switches it back on.
        rigid.useGravity = false;
        currentSpeed = m_statBase.MoveSpeed.Value;
        statePlayer.setState(isWaitingOrder);
        stateOccuped.setState(notOccuped);

        PlayStartedPunchline();
    }

    /// <summary>
    /// Cycles through jump1, jump2, jump3, jump0 and back; the index is static, so all players
    /// share the sequence.
    /// </summary>
    void PlayJumpSound()
    {
        const int maxStep = 4;

        curJumpIndice = (curJumpIndice + 1) % maxStep;
        string stepId = "jump" + curJumpIndice.ToString();
        GameManager.gm.PlayFeedback(stepId);
    }

    static int curJumpIndice = 0;

    /// <summary>
    /// While dead, only the push decay, weapon motion and extra gravity keep running; Death writes
    /// the velocity itself.
    /// </summary>
    public void FixedUpdate() {
        if (!IsDeath()) {
            UpdateDash();
            MovePlayer();
        }
        PushVectorDecremente();
        WeaponMove();

        // An extra 20 units/s² downward, added to Unity gravity whenever OnCollisionExit has
        // re-enabled it.
        if (!OnTheGround) { rigid.AddForce(Vector3.down * 20.0f, ForceMode.Acceleration); }
    }

    /// <summary>
    /// stateOccuped is ticked even when dead, so Death keeps running; everything else is skipped
    /// once dead.
    /// </summary>
    public override void Update() {
        base.Update();
        stateOccuped.update();
        if (!IsDeath()) {
            statePlayer.update();

            if (currentTimeTaunt > 0.0f) {
                currentTimeTaunt -= Time.deltaTime;
            }

            UpdateLiving();
            DeblockPlayer();

            // Runs after the state handlers, so a landing found here takes effect for them on the
            // next frame.
            if (OnGround()) { OnTheGround = true; }
            else { OnTheGround = false; }
            // Falls back to idle whenever no movement state is set.
            if (StatePlayer.activeState == null) { statePlayer.setState(isWaitingOrder); }

            // Sliding is excluded so a dash neither plays footsteps nor counts as walking for the
            // HUD.
            bool walking = velocityAxis != Vector3.zero && OnTheGround && statePlayer.activeState != Slide;
            if (walking) {
                UpdateWalkSFX();
            }
            // The HUD hears once when walking starts and once when it stops.
            if (walking != isWalking) {
                isWalking = walking;
                NotificationCenter.Instance.PostNotification(this, walking ? "OnBeginMove" : "OnEndMove");
            }

            UpdateTestFallTimer();


            // The yaw the camera picked up is handed to the body, then the camera's own yaw and
            // roll are cleared below, leaving it only pitch.
            Vector3 rot = Camera.main.transform.localEulerAngles;
            this.transform.localEulerAngles = new Vector3(0.0f, rot.y, 0.0f);
        }

        Camera.main.transform.localEulerAngles = new Vector3(Camera.main.transform.localEulerAngles.x, 0.0f, 0.0f);
        Camera.main.transform.position = new Vector3(transform.position.x + posCamera.x, transform.position.y + posCamera.y, transform.position.z + posCamera.z);
    }

    #region Moving

    #region About Player

    public void WhenPlayerIsTP() {

    }

    /// <summary>
    /// Idle handler: fires OnIdle passives and checks every input in turn. A later setState in the
    /// same pass replaces an earlier one, so pressing jump and dash together ends in SlideBegin. A
    /// single Use press can serve a container, a shop and a switch if all three are registered.
    /// </summary>
    public void isWaitingOrder() {
        PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnIdle);

        if (Input.GetButtonDown("Jump")) {
            ActionJump();
        }
        // Holding the key, not just pressing it, enters the crouch; CrouchBegin then keeps it
        // while the key stays down.
        if (Input.GetKey(KeyCode.LeftControl)) {
            statePlayer.setState(CrouchBegin);
        }
        if (Input.GetKeyDown(KeyCode.T)) {
            torchActiv = !torchActiv;
            GameManager.gm.PlayFeedback("HIT");
            if (torchActiv) {
                torchLight.SetActive(true);
            }
            else {
                torchLight.SetActive(false);
            }
        }
        // With timeTaunt at 1.0 a taunt line can play at most once per second.
        if (Input.GetKeyDown(KeyCode.A) && currentTimeTaunt <= 0.0f) {
            PlayTauntPunchline();
            currentTimeTaunt = timeTaunt;
        }
        if (Input.GetKeyDown(KeyCode.LeftShift) && CanDash()) {
            statePlayer.setState(SlideBegin);
        }
        // The container's LinkEvent, if any, fires before the passive is given; the reference is
        // cleared and OnInteractionExit posted, so a second Use needs a new registration.
        if (Input.GetButtonDown("Use") && containerAround != null) {
            LinkEvent linkConteneur = containerAround.gameObject.GetComponent<LinkEvent>();
            if (linkConteneur != null) { linkConteneur.ActivateEvent(); }
            containerAround.GivePassif(this);
            GameManager.gm.PlayFeedback("Pickup");

            PlaySFXVocal_Passif();

            GameManager.gm.PlayFeedback("Pickup");
            containerAround = null;
            NotificationCenter.Instance.PostNotification(this, "OnInteractionExit");
        }

        if (Input.GetButtonDown("Use") && shopAround != null) {
            shopAround.Buy(this);
            GameManager.gm.PlayFeedback("Pickup");
            PlaySFXVocal_Passif();
            shopAround = null;
            NotificationCenter.Instance.PostNotification(this, "OnInteractionExit");

        }

        if (Input.GetButtonDown("Use") && interactableObjectAround != null) {
            interactableObjectAround.LaunchEvent();

            GameManager.gm.PlayFeedback("Pickup");
            interactableObjectAround = null;
            NotificationCenter.Instance.PostNotification(this, "OnInteractionExit");
        }

    }

    /// <summary>
    /// Arm idle handler: F plays a swoosh and starts the punch sequence CACBegin, CACDuring,
    /// CACEnd.
    /// </summary>
    public void notOccuped() {
        if (Input.GetKeyDown(KeyCode.F)) {
            PlayCacSoundSwooch();
            stateOccuped.setState(CACBegin);
        }
    }

    void PlaySFXVocal_Passif()
    {
        // Random.Range with ints excludes the upper bound, so this picks v_passive1 to v_passive3;
        // the other voice pickers work the same way (v_start1-2, v_taunt1-9).
        int indice = Random.Range(1, 4);
        string id = "v_passive" + indice;
        GameManager.gm.PlayFeedback(id);
    }

    void PlayStartedPunchline()
    {
        int indice = Random.Range(1, 3);
        string id = "v_start" + indice;
        GameManager.gm.PlayFeedback(id);
    }

    void PlayTauntPunchline()
    {
        int indice = Random.Range(1, 10);
        string id = "v_taunt" + indice;
        GameManager.gm.PlayFeedback(id);
    }

    #endregion
    public Vector3 GetVelocityAxis { get { return velocityAxis; } }
    /// <summary>
    /// Only a false _type writes the rotation to Camera_Move; true leaves the camera untouched.
    /// </summary>
    public void SetOrientation(Vector3 _orientation, bool _type = false) {
        Camera_Move cameraMove = GetComponentInChildren<Camera_Move>();

        if (_type == false) {
            cameraMove.CurrentRot = _orientation; 
        }
    }
    #region Velocity

    #region Move

    [Space, Header("Move"), SerializeField]
    Vector3 velocityAxis = Vector3.zero;

    [SerializeField, Range(10, 150.0f)]
    float basicSpeed = 150.0f;
    /// <summary>
    /// While dashing, the dash vector is reused and vertical speed is forced to zero, so the dash
    /// travels level whatever gravity adds.
    /// </summary>
    void MovePlayer() {
        if (velocityAxis != Vector3.zero && !isDash && !IsDeath()) {
            PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnMove);
            weaponOriginCurrent = weaponOriginMove;
        }
        else {
            if (!isDash) {
                weaponOriginCurrent = weaponOrigin;
            }
        }

        if (!isDash) {
            // Casting each axis to int truncates, so only a full deflection (plus or minus 1)
            // moves the body; 0.7 becomes 0.
            velocityAxis = ((int)Input.GetAxis("Vertical")) * transform.forward + ((int)Input.GetAxis("Horizontal")) * transform.right;
            velocityPush.y = 0.0f;
            // Normalizing keeps diagonals as fast as straight moves: forward plus right has length
            // about 1.41 before this line.
            velocityAxis.Normalize();
            // Time.deltaTime inside FixedUpdate is the fixed step. A MoveSpeed of 1500 (150 scaled
            // by 10 in Start) at 0.02 s gives 30 units per second. currentSpeed over the base speed
            // scales it for the state, so a crouch (800) walks at 16.
            velocityAxis *= (CurrentStat.MoveSpeed.Value * currentSpeed / m_statBase.MoveSpeed.Value * Time.deltaTime);
            // The Rigidbody's vertical speed is kept so gravity and jumps survive the rewrite; the
            // push adds knockback on top.
            rigid.velocity = new Vector3(velocityAxis.x, rigid.velocity.y, velocityAxis.z) + velocityPush;
        }
        else {
            rigid.velocity = new Vector3(velocityAxis.x, 0.0f, velocityAxis.z) + velocityPush;
        }
    }
    #endregion

    #region PushForce
    #region getter/setter
    public Vector3 SetPushVector { set { velocityPush = value; } }
    public Vector3 GetPushVector { get { return velocityPush; } }
    #endregion

    [Space, Header("PushForce"), SerializeField ]
    Vector3 velocityPush = Vector3.zero;

    [SerializeField]
    float rateDec = 1.0f;
    /// <summary>
    /// Shrinks the push toward zero by a fraction of Time.deltaTime × 5.5 per fixed step: at 0.02 s
    /// that keeps 89% each step, so a push of 10 is about 3.1 after ten steps.
    /// </summary>
    void PushVectorDecremente() {

        if (velocityPush.magnitude > 0.0f) {
            velocityPush = Vector3.Lerp(velocityPush, new Vector3(0.0f, 0.0f, 0.0f), Time.deltaTime *5.5f);
            
        }
    }

    /// <summary>
    /// The vertical part goes to the Rigidbody as a real force, while the horizontal direction
    /// receives the whole magnitude as push. (3, 4, 0) adds 4 upward and a push of (5, 0, 0); a
    /// purely vertical force adds no push, because the flattened direction is zero.
    /// </summary>
    public override void AddForce(Vector3 _forceToAdd, ForceMode _mode = ForceMode.Impulse) {
        Vector3 direction = _forceToAdd.normalized;
        rigid.AddForce(Vector3.up * _forceToAdd.y, _mode);
        direction.y = 0.0f;
        velocityPush += direction.normalized * _forceToAdd.magnitude;
    }

    #endregion

    #region Weapon Move

    [SerializeField]
    float recallVelo = 0.05f;
    [SerializeField]
    float amplitudeX = 0.05f;
    [SerializeField]
    float amplitudeY = 0.05f;
    [SerializeField]
    float omegaXVelo = 0.05f;
    [SerializeField]
    float omegaYVelo = 0.025f;

    [Space, Header("Gun Moving")]
    [SerializeField]
    float omegaX;
    [SerializeField]
    float omegaY;

    [SerializeField]
    Vector3 weaponOriginCurrent;
    [SerializeField]
    Vector3 weaponOriginMove;
    [SerializeField]
    Vector3 weaponOriginDash;
    Vector3 weaponOrigin;

    /// <summary>
    /// posWeaponCurrent is added every fixed step and the lerp then pulls the weapon back toward
    /// weaponOriginCurrent, so the punch offset acts as a steady push away from the rest pose.
    /// </summary>
    void WeaponMove() {
        if (gobWeapons == null) { return; }
        gobWeapons.transform.localPosition += posWeaponCurrent; // ajoute la location du coup de poing du CAC
        float xRadPos = amplitudeX * Mathf.Cos(((omegaX * omegaXVelo) + 0.0174532925f)); // coordonnée x de la fonction cos
        float YRadPos = 0.0f;
        // Si on est en mouvement on "déclare" le temps des fonctions
        if (velocityAxis.magnitude > 0.0f) { SwitchToWeaponMove(); }
        else { SwitchToWeaponIdle(); }

        if (!isDash && OnTheGround ) {
            //Dessin de deux cosinus représentant le mouvement associé
            omegaY++; omegaX++;
            if (gobWeapons.transform.localPosition.x < (weaponOriginCurrent.x + 1.0f)) {
                // The negative absolute sine keeps the bob at or below the origin, giving a
                // downward dip twice per sine period.
                YRadPos = -Mathf.Abs(amplitudeY * Mathf.Sin(((omegaY * omegaYVelo) + 0.0174532925f)));
            }
            else {
                YRadPos = -Mathf.Abs(amplitudeY * Mathf.Sin(((omegaY * omegaYVelo) + 0.0174532925f)));
            }

            // The target's z is 0, not the origin's z, so while bobbing the weapon drifts toward
            // local z 0.
            gobWeapons.transform.localPosition = Vector3.Lerp(gobWeapons.transform.localPosition, new Vector3(weaponOriginCurrent.x + xRadPos, weaponOriginCurrent.y + YRadPos, 0), Time.deltaTime * recallVelo);
        }
        else {
            // Sinon on revient doucement a la position origine
            omegaX = 0.0f; omegaY = 0.0f;
            gobWeapons.transform.localPosition = Vector3.Lerp(gobWeapons.transform.localPosition, weaponOriginCurrent, Time.deltaTime * recallVelo);
        }
        // Keeps the step counters from growing without limit; they also reset whenever the body is
        // dashing or airborne.
        if (omegaX > 5000.0f || omegaY > 5000.0f) { omegaX = 0.0f; omegaY = 0.0f; }
    }

    /// <summary>
    /// These two methods rewrite five serialized fields every fixed step, so inspector values for
    /// them are replaced on the first step.
    /// </summary>
    void SwitchToWeaponIdle() {
        recallVelo = 5.0f; amplitudeX = 0.01f; amplitudeY = 0.05f; omegaXVelo = 0.001f; omegaYVelo = 0.005f;
    }

    void SwitchToWeaponMove() {
        recallVelo = 10.0f; amplitudeX = 0.1f; amplitudeY = 0.15f; omegaXVelo = 0.2f; omegaYVelo = 0.2f;
    }

    #endregion
    #endregion
    #region Jump
    [SerializeField, Range(10.0f, 45.0f)]
    float jumpForce = 30.0f;

    [Space, Header("Jump")]
    [SerializeField]
    public bool canJump = false;
    [SerializeField]
    bool canDbJump = false;

    GameObject jumpParticle;

    void InitJump()
    {
        jumpParticle = GFXManager.Instance.InitParticleObject(GFXManager.EmiterType.JUMP_SMOKE, transform.position + (-transform.up * 1.0f), transform);
    }

    /// <summary>
    /// The ground jump sets vertical speed to 30 and arms the second jump; the air jump uses 1.2
    /// times that (36) and plays the smoke particle. canJump comes back only from ground contact or
    /// a landing detected in UpdateTestFall.
    /// </summary>
    void ActionJump() {
        if (canJump) {
            // Setting the whole velocity also zeroes horizontal speed until the next MovePlayer
            // step restores it.
            rigid.velocity = Vector3.up * jumpForce * 1.0f;
            PlayJumpSound();
            canJump = false;
            canDbJump = true;
            statePlayer.setState(JumpOnGround);
        }
        else if (canDbJump) {
            canDbJump = false;
            GFXManager.Instance.PlayParticleEmitter(jumpParticle);

            rigid.velocity = Vector3.up * jumpForce * 1.2f;

            statePlayer.setState(JumpOnAir);
            PlayJumpSound();
        }
    }

    /// <summary>
    /// State after a ground jump: fires OnJump passives, and allows a dash or the air jump.
    /// </summary>
    void JumpOnGround() {
            PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnJump);

        if (Input.GetKeyDown(KeyCode.LeftShift) && CanDash()) {
            isDash = true;
            statePlayer.setState(SlideBegin);
        }

        if (Input.GetButtonDown("Jump"))
        {
            ActionJump();
        }
    }

    /// <summary>
    /// Unless a dash starts, this state gives control back to idle and clears the movement vector,
    /// push and dash flag as soon as it runs.
    /// </summary>
    void JumpOnAir() {
        PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnJump);

        if (Input.GetKeyDown(KeyCode.LeftShift) && CanDash()) {
            isDash = true;
            statePlayer.setState(SlideBegin);
            return;
        }

        statePlayer.setState(isWaitingOrder);
        velocityAxis = Vector3.zero;
        velocityPush = Vector3.zero;
        isDash = false;
    }

    #endregion

    #region Dash Slide

    #region getter/setter

    /// <summary>
    /// Reads 100 at rest, drops just below 100 when a dash starts, counts down toward 0, then jumps
    /// back to 100.
    /// </summary>
    public float GetCurrentDashCooldownPercent { get { return 100.0f * cooldownCurrent / cooldownBase; } }

    public float GetCurrentDashCooldown { get { return cooldownCurrent; } }
    /// <summary>
    /// Only the upper bound is clamped; values below zero are stored as given.
    /// </summary>
    public float SetCurrentDashCooldown { set { cooldownCurrent = value; if ( cooldownCurrent > cooldownBase ) { cooldownCurrent = cooldownBase; } } }
    #endregion

    void PlayDashSound()
    {
        const int maxStep = 4;

        curDashIndice = (curDashIndice + 1) % maxStep;
        string stepId = "dash" + curDashIndice.ToString();
        GameManager.gm.PlayFeedback(stepId);
    }

    static int curDashIndice = 0;
    GameObject MyParticleObject;

    [SerializeField, Range(0.0f, 10.0f)]
    float fDashSpeed = 1.5f;

    [SerializeField ]
    float timeGlissadeBase = 0.5f;

    [SerializeField]
    float cooldownBase = 1.0f;

    [Space, Header("Dash/Slide"), SerializeField]
    bool isDash = false;
    [SerializeField ]
    bool isCD = false;

    float timeGlissadeCurrent;

    [SerializeField ]
    float cooldownCurrent;


    void InitDash() {
        timeGlissadeCurrent = timeGlissadeBase;
        cooldownCurrent = cooldownBase;
    }

    void UpdateDash() {
        DecrementeDashCooldown();
    }

    /// <summary>
    /// Exact equality works because the cooldown is reset by assigning cooldownBase itself, not by
    /// adding time back.
    /// </summary>
    bool CanDash() {
        if (cooldownCurrent == cooldownBase && !isDash) { return true; }
        return false;
    }

    /// <summary>
    /// Counts down by the step while isCD is set; on the step after it reaches zero or below it is
    /// reassigned cooldownBase and isCD clears. With 1.0 and a 0.02 s step that is about 50 steps
    /// down plus one to reset, and it only runs while alive.
    /// </summary>
    void DecrementeDashCooldown() {

        if (isCD) {
            cooldownCurrent = ((cooldownCurrent > 0.0f) ? cooldownCurrent -= Time.deltaTime : cooldownCurrent = cooldownBase);
            if (cooldownCurrent == cooldownBase && isCD) { isCD = false; }
        }
    }

    /// <summary>
    /// Runs once per dash: fires OnDash passives, starts the cooldown, lowers the weapon origin and
    /// launches the body, then hands over to Slide.
    /// </summary>
    void SlideBegin() {
        PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnDash);

        PlayDashSound();

        isDash = true;
        isCD = true;

        weaponOriginCurrent = weaponOriginDash;

        currentSpeed = m_statBase.MoveSpeed.Value * fDashSpeed;

        // A standing player dashes straight ahead; otherwise the last move direction is kept and
        // its length discarded by the normalize.
        if (velocityAxis.x == 0 && velocityAxis.z == 0) {
            velocityAxis = transform.forward;
        }
        velocityAxis.Normalize();
        // Horizontal dash speed is a fixed 35 units/s, which MovePlayer keeps applying until
        // isDash clears.
        velocityAxis = velocityAxis * 35.0f;
        rigid.velocity = velocityAxis;

        statePlayer.setState(Slide);
    }

    /// <summary>
    /// Counts the slide down with the frame time (0.5 s by default) and ends it with SlideEnd. With
    /// JumpDuringDash, a held jump button while a jump is still available cancels the dash and
    /// jumps.
    /// </summary>
    void Slide() {

        #region Jump méchanic

        if (JumpDuringDash && Input.GetButton("Jump")) {
            if (canJump || canDbJump) {
                weaponOriginCurrent = weaponOrigin;
                currentSpeed = m_statBase.MoveSpeed.Value;
                rigid.velocity = Vector3.zero;
                isDash = false;
                timeGlissadeCurrent = timeGlissadeBase;
                ActionJump();
            }
        }
        #endregion

        timeGlissadeCurrent -= Time.deltaTime;
        if (timeGlissadeCurrent <= 0.0f) { statePlayer.setState(SlideEnd); }
    }

    /// <summary>
    /// Stops the body dead and restores speed, weapon origin and slide timer before returning to
    /// idle; OnCollisionEnter also calls it through setState when hitting a wall.
    /// </summary>
    void SlideEnd() {
        weaponOriginCurrent = weaponOrigin;
        currentSpeed = m_statBase.MoveSpeed.Value;
        rigid.velocity = Vector3.zero;

        isDash = false;
        timeGlissadeCurrent = timeGlissadeBase;

        statePlayer.setState(isWaitingOrder);
    }

     #endregion

    #region Crouch
    [SerializeField, Range(10, 100.0f)]
    float crouchSpeed = 80.0f;

    [SerializeField]
    Vector3 posIdle = new Vector3(0.0f, 2.0f, 0.0f);

    [SerializeField]
    Vector3 posCrouch = new Vector3(0.0f, -2.0f, 0.0f);

    [SerializeField]
    float increment_LerpFactor = 2.0f;
    [SerializeField]
    float lerpFactor_crouch;


    [Space, Header("Crouch"), SerializeField ]
    bool isCrouch;

    /// <summary>
    /// Raises the crouch factor by Time.deltaTime × 2 each pass until past 1, so the camera reaches
    /// posCrouch in about 0.5 s; Vector3.Lerp clamps the factor, so the overshoot is harmless.
    /// </summary>
    void CrouchBegin() {

        if (lerpFactor_crouch <= 1.0f) { lerpFactor_crouch += Time.deltaTime * increment_LerpFactor; }
        posCamera = Vector3.Lerp(posIdle, posCrouch, lerpFactor_crouch);

        currentSpeed = crouchSpeed;
        // Halves the capsule and lowers its center so the top drops while the bottom stays put.
        GetComponent<CapsuleCollider>().height = 1;
        GetComponent<CapsuleCollider>().center = new Vector3(0, -0.5f, 0);

        isCrouch = true;

        if (isCrouch && !Input.GetKey(KeyCode.LeftControl)) {
            // Standing up needs 2 units of clear space above a point half the body's scale below
            // its origin; if blocked, the crouch simply continues.
            if (!Physics.Raycast(transform.position - Vector3.up * (transform.localScale.y / 2.0f), Vector3.up, 2.0f)) {
                statePlayer.setState(CrouchEnd);
                // CrouchEnd starts its rise from the fully crouched camera position.
                lerpFactor_crouch = 1.0f;

            }
        }
    }

    /// <summary>
    /// Restores the full capsule right away but lowers the factor over about 0.5 s; once clamped at
    /// 0 the camera equals posIdle and idle resumes.
    /// </summary>
    void CrouchEnd() {
        if (lerpFactor_crouch >= 0.0f) { lerpFactor_crouch -= Time.deltaTime * increment_LerpFactor; }
        posCamera = Vector3.Lerp(posIdle, posCrouch,lerpFactor_crouch);
        currentSpeed = m_statBase.MoveSpeed.Value;
        GetComponent<CapsuleCollider>().height = 2;
        GetComponent<CapsuleCollider>().center = new Vector3(0, 0, 0);
        if (lerpFactor_crouch <= 0.0f && posCamera == posIdle) { statePlayer.setState(isWaitingOrder); lerpFactor_crouch = 0.0f; isCrouch = false; }
    }
    #endregion

    #region CAC Attack

    float currenttimeCac;
    [SerializeField]
    float lerpFactor_CAC;
    [SerializeField]
    float lerpWeaponFactor;

    [Space, Header("Punch Attack"), SerializeField]
    Vector3 posBegin;
    [SerializeField]
    Vector3 posWeaponBegin;

    [SerializeField]
    Vector3 posEnd;
    [SerializeField]
    Vector3 posWeaponEnd;

    [SerializeField]
    Vector3 posCurrent, posWeaponCurrent;

    [SerializeField]
    GameObject armCac;

    [Space, SerializeField ]
    Vector3 sizeOfBox;

    BoxCollider cacCollider;
    [SerializeField]
    Transform attacheCollider;
#region Sounds

    /// <summary>
    /// Both pickers give indices 1 to 3 (cacS1-3 and cac1-3).
    /// </summary>
    void PlayCacSoundSwooch()
    {
        curCacIndice = Random.Range(1, 4);
        string fileName = "cacS" + curCacIndice;
        GameManager.gm.PlayFeedback(fileName);
    }

    void PlayCacSound()
    {
        curCacIndice = Random.Range(1, 4);
        string fileName = "cac" + curCacIndice;
        GameManager.gm.PlayFeedback(fileName);
    }

    static int curCacIndice = 0;

#endregion

    /// <summary>
    /// Moves the weapon's punch offset toward posWeaponEnd; the factor only rises here, and CACEnd
    /// brings it back.
    /// </summary>
    void HideWeapon()
    {
        if (lerpWeaponFactor <= 1.0f) { lerpWeaponFactor += Time.deltaTime * WeaponIncrement_LerpFactor; }
        posWeaponCurrent = Vector3.Lerp(posWeaponBegin, posWeaponEnd, lerpWeaponFactor);
    }

    /// <summary>
    /// The box's center is shifted forward by half its depth so it starts at the attach point and
    /// extends ahead of it; CACBegin tests the same volume.
    /// </summary>
    void InitBoxCac() {
        cacCollider = attacheCollider.GetComponent<BoxCollider>();
        cacCollider.isTrigger = true;
        cacCollider.size = sizeOfBox;
        cacCollider.center = new Vector3(0, 0, sizeOfBox.z / 2.0f);
    }

    /// <summary>
    /// Each pass restarts the hold timer, shows the arm and moves it toward posEnd at
    /// CACIncrement_LerpFactor (about 0.5 s at 2). The hit is tested only once the clamped lerp
    /// lands exactly on posEnd, so damage is dealt once per punch.
    /// </summary>
    void CACBegin() {
        currenttimeCac = timeCac;
        posCurrent = posBegin;
        armCac.gameObject.SetActive(true);
        if (lerpFactor_CAC <= 1.0f) { lerpFactor_CAC += Time.deltaTime * CACIncrement_LerpFactor; }
        posCurrent = Vector3.Lerp(posBegin, posEnd, lerpFactor_CAC);

        HideWeapon();

        armCac.transform.localPosition = posCurrent;

        if (posCurrent == posEnd) {
            // Aligns the hit box with the camera's pitch and roll while leaving the attach point's
            // yaw at zero.
            attacheCollider.localEulerAngles = new Vector3(Camera.main.GetComponent<Camera_Move>().CurrentRot.x, 0, Camera.main.GetComponent<Camera_Move>().CurrentRot.z);
            // OverlapBox takes half extents, hence size / 2; the center matches the offset set in
            // InitBoxCac.
            Collider[] collArray = Physics.OverlapBox(attacheCollider.position + (attacheCollider.forward * sizeOfBox.z / 2.0f), cacCollider.size / 2.0f, cacCollider.transform.rotation);
            foreach (Collider coll in collArray) {
                // ApplyHitCAC runs once per overlapping collider whose object has a Living,
                // excluding anything tagged Player.
                if (coll.tag != "Player") {
                    Living liv = coll.gameObject.GetComponent<Living>();
                    if (liv != null) { ApplyHitCAC(liv); }
                }
            }

            if (isCrouch) {
                cs.SetNewShake(0.15f, 0.1f);
            }
            else {
                cs.SetNewShake(0.15f, 0.5f);
            }

            PlayCacSound();
            stateOccuped.setState(CACDuring);
        }
    }
    [SerializeField]
    float timeCac = 1.0f;
    /// <summary>
    /// Holds the extended arm for timeCac seconds (1.0 by default) before retracting.
    /// </summary>
    void CACDuring() {
        if(currenttimeCac > 0.0f)
        {
            currenttimeCac -= Time.deltaTime;
        }

        if(currenttimeCac <= 0.0f)
        {
            currenttimeCac = timeCac ;
            stateOccuped.setState(CACEnd);
        }
    }

    [SerializeField]
    float CACIncrement_LerpFactor = 2.0f;

    [SerializeField]
    float WeaponIncrement_LerpFactor = 2.0f;

    /// <summary>
    /// Retracts the arm and the weapon offset at their own rates; the arm factor alone decides when
    /// the arm hides and the arm state returns to notOccuped.
    /// </summary>
    void CACEnd()
    {
        if (lerpFactor_CAC >= 0.0f) { lerpFactor_CAC -= Time.deltaTime * CACIncrement_LerpFactor; }
        posCurrent = Vector3.Lerp(posBegin, posEnd, lerpFactor_CAC);

        if (lerpWeaponFactor >= 0.0f) { lerpWeaponFactor -= Time.deltaTime * WeaponIncrement_LerpFactor; }
        posWeaponCurrent = Vector3.Lerp(posWeaponBegin, posWeaponEnd, lerpWeaponFactor);

        armCac.transform.localPosition = posCurrent;
        if (lerpFactor_CAC <= 0.0f) { armCac.gameObject.SetActive(false); lerpFactor_CAC = 0.0f; stateOccuped.setState(notOccuped); }
    }

    /// <summary>
    /// Deals the computed melee damage and tells passives about the contact and the impact at the
    /// target's position.
    /// </summary>
    void ApplyHitCAC(Living liv) {
        Impact_Info impactInfo = new Impact_Info() { impacted = liv.gameObject, direction = Vector3.one, posInWorld = Vector3.one };
        liv.takeDamage(CurrentStat.FullComputeValue_DamageCAC, this, impactInfo);
        // Knockback points from the camera to the target at strength 40, using the target's own
        // AddForce.
        liv.AddForce(((liv.transform.position - (Camera.main.transform.position)).normalized) * 40.0f, ForceMode.Impulse);

        NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", false);
        PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnContactFighting);
        Impact_Info impact = new Impact_Info() { impacted = liv.gameObject, direction = Vector3.zero, posInWorld = liv.gameObject.transform.position };
        PassifDelegateContainer.Instance.OnActive_Action(PassifDelegateContainer.Instance.OnImpacte, impact);
    }
    #endregion
    #region Liv
    /// <summary>
    /// Runs once: after Death becomes the arm state, IsDeath is true and Update no longer calls
    /// this.
    /// </summary>
    void UpdateLiving() {
        if(life < 1.0f ) {
            NotificationCenter.Instance.PostNotification(this, "OnPlayerDied");
            GameManager.gm.SwitchBGM(false);
            GameManager.gm.PlayFeedback("gameover");
            Cursor.lockState = CursorLockMode.None;

            life = 0.0f;
            OnlifeChanged(false);
            // Folds the last walking vector into the push so the body drifts and slows instead of
            // stopping dead.
            velocityPush += velocityAxis;
            velocityAxis = Vector3.zero;
            PlayDieSound();

            Camera.main.GetComponent<Camera_Move>().enabled = false;
            Camera.main.GetComponent<DeathScreenShader>().enabled = true;

            StateOccuped.setState(Death);
        }
    }

    void PlayDieSound()
    {
        int indice = Random.Range(1, 5);
        string id = "pDie" + indice;
        Obtavik.GameManager.gm.PlayFeedback(id);
    }

    #endregion
    #region Death
    [Space, Header("Death"), SerializeField]
    Vector3 posDeath = new Vector3(0.0f, -0.7f , 0.0f);

    [SerializeField, Range(10, 100.0f)]
    float downSpeed = 50.0f;

    [SerializeField]
    float lerpFactor = 1.0f;


    /// <summary>
    /// Quaternion.Lerp by Time.deltaTime × factor eases toward the direction without reaching it in
    /// one frame.
    /// </summary>
    private void SmoothLook(Vector3 newDirection, float _factor = 1.0f) {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(newDirection), Time.deltaTime * _factor);
    }

    /// <summary>
    /// Sinks the camera toward posDeath, moves the weapon away, applies the decaying push as
    /// velocity and turns toward the last damager, or keeps the current facing if there is none.
    /// </summary>
    public void Death() {
        if (lerpFactor <= 1.0f) { lerpFactor += Time.deltaTime * lerpFactor; }
        posCamera = Vector3.Lerp(posIdle, posDeath, lerpFactor);

        HideWeapon();

        rigid.velocity = new Vector3(velocityAxis.x, rigid.velocity.y, velocityAxis.z) + velocityPush;

        // The direction is not flattened, so the body also pitches toward an attacker above or
        // below it.
        if (lastCauseToDamage != null) {
            Vector3 playerToEnnemy = (lastCauseToDamage.transform.position - transform.position);
            SmoothLook(playerToEnnemy.normalized, 3.0f);
        }
        else {
            SmoothLook(transform.forward, 3.0f);
        }

        if (life < 1.0f ) { life = 0.0f; }
    }
    #endregion

    #region SFX
   #region Walk SFX

    
    [Space]
    [Header("Walk SFX")]
    [SerializeField]
    float baseIntervalSFX = 0.5f;
    [SerializeField]
    float currentIntervalSFX;
    int curWalkIndice = 0;
    bool isWalking;

    void InitWalkSFX()
    {
        currentIntervalSFX = baseIntervalSFX;
    }

    /// <summary>
    /// Counts down only while Update reports walking and plays a step when the timer is at or below
    /// zero; with 0.5 s that is about two steps per second.
    /// </summary>
    void UpdateWalkSFX()
    {
        if(currentIntervalSFX <= 0.0f)
        {
            PlayWalkSound();
            currentIntervalSFX = baseIntervalSFX;
        }
        else
        {
            currentIntervalSFX -= Time.deltaTime;
        }
    }

    void PlayWalkSound()
    {
        // Indices 1 to 4: step1 to step4.
        curWalkIndice = Random.Range(1, 5);
        string fileName = "step" + curWalkIndice;
        GameManager.gm.PlayFeedback(fileName);
    }

   #endregion
    #endregion

    #endregion
    #region Collision

    #region Get On Wall

    /// <summary>
    /// Step climbing, run on every collision stay. For a contact whose normal is within 89 to 91
    /// degrees of up, it casts one ray at foot level and one at hauteurMaxPassable above it toward
    /// the contact. When the low ray hits and the high ray is clear, a downward ray from above the
    /// contact finds the step top, and a moving body is lifted onto it.
    /// </summary>
    void ClimbMarche(Collision coll) {
        // Si la normal du premier collison est horizontal
        if (Vector3.Angle(coll.contacts[0].normal, Vector3.up) >= 89 && Vector3.Angle(coll.contacts[0].normal, Vector3.up) <= 91) {

            // Foot height is taken as the origin minus localScale.y; the raised points sit 0.1
            // below that plus hauteurMaxPassable.
            Vector3 ptBottom = new Vector3(transform.position.x, transform.position.y - transform.localScale.y, transform.position.z);
            Vector3 ptBottomUp = new Vector3(transform.position.x, (transform.position.y - (transform.localScale.y + 0.1f)) + hauteurMaxPassable, transform.position.z);

            Vector3 ptEnCollision = new Vector3(coll.contacts[0].point.x, transform.position.y - transform.localScale.y, coll.contacts[0].point.z);
            Vector3 ptEnCollisionUp = new Vector3(coll.contacts[0].point.x, (transform.position.y - (transform.localScale.y + 0.1f)) + hauteurMaxPassable, coll.contacts[0].point.z);

            float distBottom = Vector3.Distance(ptBottom, ptEnCollision);
            float distBottomUp = Vector3.Distance(ptBottomUp, ptEnCollisionUp);
            

            // Si j'ai une collision en bas en face
            if (Physics.Raycast(ptBottom, (ptEnCollision - ptBottom).normalized, distBottom + 1.0f)) {
                
                // Si j'ai pas de collision devant et plus haut
                if (!Physics.Raycast(ptBottomUp, (ptEnCollisionUp - ptBottomUp).normalized, distBottomUp + 1.0f)) {

                    float dist = Vector3.Distance(ptEnCollisionUp, ptEnCollision);
                    RaycastHit hit;
                    // Si j'ai une collision dessous le plafond
                    if (Physics.Raycast(ptEnCollisionUp, Vector3.down, out hit, dist)) {

                        // Je vérifie qu'on ne passe pas au dessus du haut de la marche
                        float distMarche = Vector3.Distance(ptEnCollisionUp, hit.point);
                        // Je récupère le point de collision qui sert a mes calculs
                        Vector3 markPoint = hit.point;

                        // A resting body is never moved, so standing against a step does not climb
                        // it.
                        if (rigid.velocity != Vector3.zero) {
                                if (transform.position.y <= hit.point.y) {
                                    transform.position = new Vector3(transform.position.x, hit.point.y + (hauteurMaxPassable - distMarche) - 0.5f, transform.position.z);
                                }
                                else {
                                    transform.position = new Vector3(transform.position.x, hit.point.y + hauteurMaxPassable - 0.5f, transform.position.z);
                                }
                            
                        }
                    }
                }
            }
        }
    }

    [Space]
    [Header("Base")]
    [Tooltip("Hauteur maximum d'une marche passable.")]
    [SerializeField] float hauteurMaxPassable = 1.0f;

    #endregion

    #region falling
    [Space]
    [Header("Falling SFX")]
    public float baseTimerBeforePlayAnotherPumpSFX = 5.0f;

    int curFallIndice;
    float currentTimerBeforePlayAnotherPumpSFX;
    /// <summary>
    /// Called from OnGround on each grounded frame once the timer has run out. A downward speed of
    /// at least the given 40 plays the heavy landing, at least 10 the light one, and either re-arms
    /// the jump and dips the weapon origin.
    /// </summary>
    void UpdateTestFall(float _heigthToCheck) {

        if (currentTimerBeforePlayAnotherPumpSFX <= 0.0f) {
            

            if (rigid.velocity.y <= -_heigthToCheck) {
                canJump = true;
                GameManager.gm.PlayFeedback("fall1");
                cs.SetNewShake(0.1f, 0.5f);
                // Lerp with factor 1 returns the target, so the origin drops by 0.2 at once.
                weaponOriginCurrent = Vector3.Lerp(weaponOriginCurrent, weaponOriginCurrent + Vector3.down * 0.2f, 1.0f);

            }
            else if (rigid.velocity.y <= -10.0f) {
                canJump = true;
                GameManager.gm.PlayFeedback("fall0");
                weaponOriginCurrent = Vector3.Lerp(weaponOriginCurrent, weaponOriginCurrent + Vector3.down * 0.1f, 1.0f);
            }

            // The timer restarts whether or not a landing was heard, so while grounded the fall
            // speed is sampled once every baseTimerBeforePlayAnotherPumpSFX seconds (5 by
            // default).
            currentTimerBeforePlayAnotherPumpSFX = baseTimerBeforePlayAnotherPumpSFX;
        }

        
    }

    void UpdateTestFallTimer()
    {
        if (currentTimerBeforePlayAnotherPumpSFX > 0)
        {
            currentTimerBeforePlayAnotherPumpSFX -= Time.deltaTime;
        }
    }
    #endregion

    #region Passif

    #region about Passif
    [Space]
    [Header("PickUp Items")]
    public float maxTakingAngle_Passif;
    public float maxTakingDist_Passif;
    PassifObject containerAround;
    public PassifObject ContainerAround { get { return containerAround; } }

    /// <summary>
    /// The first registered container keeps the slot; another one is taken only after the slot is
    /// cleared, and passing null clears it without posting OnInteractionExit.
    /// </summary>
    public void canTakePassif(PassifObject _object) {
        if (containerAround == null || _object == null || containerAround == _object) {
            containerAround = _object;
        }
    }

    /// <summary>
    /// Only the object currently held can clear the slot, so leaving a second container's range
    /// does not hide the first one's prompt.
    /// </summary>
    public void ExitTakePassif(PassifObject _object) {
        if (containerAround == _object) { NotificationCenter.Instance.PostNotification(this, "OnInteractionExit"); containerAround = null; }
    }

    List<Passif_Proactif> listProactif;

    /// <summary>
    /// Creates the list on first use and adds the passive only if no element Equals it; returns
    /// false for a duplicate.
    /// </summary>
    public bool AddProactif(Passif_Proactif _passif) {
        if (listProactif == null) { listProactif = new List<Passif_Proactif>(); }
        if (listProactif.Find(
            (a) => {
                return a.Equals(_passif);
            }
        ) == null) {
            listProactif.Add(_passif);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false when nothing was ever added or the passive is absent.
    /// </summary>
    public bool RemovProactif(Passif_Proactif _passif) {
        if (listProactif != null) { return listProactif.Remove(_passif); }
        return false;
    }

    #endregion

    #region ModuleAmélioration

    [Space]
    [Header("Interact environnement (Switch)")]
    public float maxTakingAngle_Object;
    public float maxTakingDist_Object;
    SwitchEvent interactableObjectAround;
    public SwitchEvent InteractableObjectAround { get { return interactableObjectAround; } }

    /// <summary>
    /// Same slot rule as canTakePassif, for switches.
    /// </summary>
    public void CanInteract(SwitchEvent _object) {
        if (interactableObjectAround == null || _object == null || interactableObjectAround == _object) {
            interactableObjectAround = _object;
        }
    }

    public void ExitInteract(SwitchEvent _object) {
        if (interactableObjectAround == _object) { NotificationCenter.Instance.PostNotification(this, "OnInteractionExit"); interactableObjectAround = null; }
    }

    #endregion

    #region Shop

    [Space]
    [Header("PickUp from Shop Modules")]
    public float maxTakingAngle_Shop;
    public float maxTakingDist_Shop;

    ShopModule shopAround;
    public ShopModule ShopAround { get { return shopAround; } }
    /// <summary>
    /// Same slot rule as canTakePassif, for shop modules.
    /// </summary>
    public void CanBuy(ShopModule module)
    {
        if (shopAround == null || module == null || shopAround == module)
        {
            shopAround = module;
        }
    }
    public void QuitShop(ShopModule module)
    {
        if (shopAround == module)
        {
            NotificationCenter.Instance.PostNotification(this, "OnInteractionExit");
            shopAround = null;
        }
    }

    #endregion

    #endregion

    #region Contacts

    /// <summary>
    /// Only the first contact's normal is tested, against three bands. Each band that matches
    /// applies: a floor at 30 degrees hits both lower bands, a wall at 90 only the first.
    /// </summary>
    void OnCollisionEnter(Collision coll) {
        // Wall or ceiling contact: ends a slide or a knockback, and SlideEnd zeroes velocity and
        // returns to idle.
        if (Vector3.Angle(coll.contacts[0].normal, Vector3.up) >= 90) {
            if (statePlayer.activeState == Slide || velocityPush != Vector3.zero) {
                velocityPush = Vector3.zero;
                statePlayer.setState(SlideEnd);
            }
        }

        // Landing on a floor within 45 degrees of up switches Unity gravity off and returns to
        // idle, except while dashing or crouched.
        if (Vector3.Angle(coll.contacts[0].normal, Vector3.up) >= 0 && Vector3.Angle(coll.contacts[0].normal, Vector3.up) <= 45 && !isDash && !isCrouch) {
            rigid.useGravity = false;

            statePlayer.setState(isWaitingOrder);
        }

        // Si la normal du premier collision est horizontal
        if (Vector3.Angle(coll.contacts[0].normal, Vector3.up) <= 80 && Vector3.Angle(coll.contacts[0].normal, Vector3.up) >= -80) {
            // Any contact within 80 degrees of up restores the ground jump and removes the air
            // jump until the next ground jump.
            canJump = true;
            canDbJump = false;
        }

    }
    void OnCollisionStay(Collision coll) {
        ClimbMarche(coll);
    }

    /// <summary>
    /// Leaving any collider turns Unity gravity on, even if another contact still holds the body.
    /// </summary>
    void OnCollisionExit(Collision coll) {
        rigid.useGravity = true;

    }
    #endregion

    #endregion

    /// <summary>
    /// Casts 1.5 units straight down from the origin and accepts a surface within 80 degrees of up;
    /// each accepting frame also runs the landing check.
    /// </summary>
    bool OnGround() {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 1.5f)) {
            if (Vector3.Angle(hit.normal, Vector3.up) <= 80 && Vector3.Angle(hit.normal, Vector3.up) >= -80) {
                UpdateTestFall(40.0f);
                return true;
            }
            else return false;
        }
        return false;
    }

    /// <summary>
    /// True during any punch stage and while dead.
    /// </summary>
    public bool IsOccuped() {
        if (stateOccuped.activeState == notOccuped) {
            return false;
        }
        return true;
    }

    public bool IsDeath() {
        if (stateOccuped.activeState == Death) {
            return true;
        }
        return false;
    }

    #region hp related
    /// <summary>
    /// Lets Living apply the damage first, then reports the hit to listeners with the impact's
    /// world position (or the null info) and whether armor remains.
    /// </summary>
    public override void takeDamage(float _fDamage, Living _calledBy, Nullable<Impact_Info> impactInfo = null, bool isWeakness = false, bool isBleed = true) {
        base.takeDamage(_fDamage, _calledBy, impactInfo, isWeakness, isBleed);
        
        if (impactInfo == null) { NotificationCenter.Instance.PostNotification(this, "OnBeingHit", new object[] { impactInfo, armor > 0.0f }); }
        else { NotificationCenter.Instance.PostNotification(this, "OnBeingHit", new object[] { impactInfo.Value.posInWorld, armor > 0.0f }); }

        // Range(1, 101) yields 1 to 100, and values below 50 pass, so a hurt line plays on 49% of
        // hits; the line itself is one of v_hit1 to v_hit10.
        if(UnityEngine.Random.Range(1, 101) < 50)
        {
            PlayHurtSound();
        }

        // Frozen once dead, so the death view keeps facing whoever struck the fatal blow.
        if (_calledBy != null && StateOccuped.activeState != Death) { lastCauseToDamage = _calledBy; }
    }

    void PlayHurtSound()
    {
        int indice = Random.Range(1, 11);
        string id = "v_hit" + indice;
        Obtavik.GameManager.gm.PlayFeedback(id);
    }

    /// <summary>
    /// Posts the current life and whether it rose, for the HUD to redraw.
    /// </summary>
    public override void OnlifeChanged(bool isGain) {
        NotificationCenter.Instance.PostNotification(this, "OnLifeChanged", new object[] { life, isGain });
    }

    public override void OnArmorChanged(bool isGain) {
        NotificationCenter.Instance.PostNotification(this, "OnArmorChanged", new object[] { armor, isGain });

        // Exact zero is required, so only armor fully drained posts OnShieldBroken.
        if (armor == 0.0f) { NotificationCenter.Instance.PostNotification(this, "OnShieldBroken"); }
    }
    #endregion

    void DeblockPlayer()
    {
        // N forces the movement state back to idle and clears all motion, the dash flag and the
        // dash speed.
        if(Input.GetKeyDown(KeyCode.N))
        {
            statePlayer.setState(isWaitingOrder);
            velocityAxis = Vector3.zero;
            velocityPush = Vector3.zero;
            isDash = false;
            currentSpeed = m_statBase.MoveSpeed.Value;
        }
    }
}
