using UnityEngine;
using System.Collections;  			// required for Coroutines
using System.Collections.Generic;


[System.SerializableAttribute]
[RequireComponent(typeof(Rigidbody))]
public abstract class Monster : Living {

    [HideInInspector]
    public Rigidbody rb;

    /// <summary>
    /// Room where this monsters has been created
    /// </summary>
    [HideInInspector]
    public Obtavik.RoomManager room;

    [HideInInspector]
    public MonsterManager monsterManager;

    [HideInInspector]
    public Player_Move player;

    /// <summary>
    /// Transform of the player
    /// </summary>
    [HideInInspector]
    public Transform playerTr;

    /// <summary>
    /// Rigidbody of the player
    /// </summary>
    [HideInInspector]
    public Rigidbody playerRb;

    [HideInInspector]
    public Animator animator;

    /// <summary>
    /// position of the center of the body
    /// </summary>
    [HideInInspector]
    public Transform center;

    /// <summary>
    /// Body exterior boundaries's model
    /// </summary>
    [HideInInspector]
    public Vector3 extents;

    /// <summary>
    /// Store the last sound we play. Sometimes it is the only way ta stop
    /// playing a sound
    /// </summary>
    [HideInInspector]
    public AudioSource lastDamageSound;

    #region Mutations
    public MonsterType mType;           //!< Type sereve to varied animation and bahviour
    public MPassifType mutationType;    //!< Mutation Type used to enhanced statistique and brings new bahaviours
    #endregion

    #region Start monster state
    public StartState startState;//!< Starting mode

    #region mask management
    public int typeMask;                //!< Store MonsterType in bit mask
    #endregion
    #endregion

    List<Continue_EffectStat> passfiContinuList;//!< List of enhanced added by a MutationType

    #region FSM
    protected ptrFct brain;             //!< Monster pointer behaviour (usefull to splits state in several part)


    public State mouvState;             //!< Monster's movement states
    public State attackState;           //!< Monster's attack states

    #endregion

    public MonsterData levelDesignData;//!< Level designer variable
    /// <summary>
    /// Used to determine the end of a State by count.
    /// </summary>
    protected float timer;

    /// <summary>
    /// Set the bahaviour state of this monster
    /// </summary>
    /// <param name="brain"> new state procedere</param>
    public void SetBrainState(ptrFct brain)
    {
        this.brain = brain;
    }

    /// <summary>
    /// Update the new mouvement state
    /// </summary>
    /// <param name="newMouvState"> new state value</param>
    public void SetMouvState(State newMouvState)
    {
        // The outgoing state gets OnQuit before being replaced, so passing null just closes the
        // current state.
        if (mouvState != null)
            mouvState.OnQuit();
        mouvState = newMouvState;
    }

    /// <summary>
    /// Uopdate the new attack state
    /// </summary>
    /// <param name="newAttackState"></param>
    public void SetAttackState(State newAttackState)
    {
        // Same rule as SetMouvState: the old attack state is always quit before the swap.
        if (attackState != null)
            attackState.OnQuit();
        attackState = newAttackState;
    }

    /// <summary>
    /// Find the first child object with the name _name
    /// </summary>
    /// <param name="_name"> name of the research child</param>
    /// <param name="_tr">the parent transform where seat the research</param>
    /// <returns>return the child with the _name name </returns>
    protected Transform FindChildByName(string _name, Transform _tr)
    {
        Transform tr = null;

        // Direct children are checked before descending, so a shallow match wins over a deeper one
        // with the same name.
        if ((tr = _tr.Find(_name)) != null)
            return tr;

        // Depth-first over each child's subtree; returns null when no descendant carries the name.
        for (int i = 0; i < _tr.childCount; i++)
        {
            tr = FindChildByName(_name, _tr.GetChild(i));
            if (tr != null)
                return tr;
        }

        return null;
    }

    /// <summary>
    /// awake using
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        rb = GetComponent<Rigidbody>();
        awakeCount++;

        animator = GetComponent<Animator>();
        if (animator == null)
            animator = GetComponentInChildren<Animator>();

        center = FindChildByName("skin_root", transform);
        // Cancer2 always uses its own transform as the centre, even when a "skin_root" child
        // exists.
        if (center == null || this is Cancer2)
            center = transform;

        Weakness[] array = GetComponentsInChildren<Weakness>();
        // Each Weakness child is pointed back at this monster.
        foreach (Weakness w in array)
            w.m = this;

        
        // Gravity stays off while a state machine drives the body; Reset and Stun turn it back on.
        rb.useGravity = false;
    }

    /// <summary>
    /// set the body size
    /// </summary>
    public virtual void InitExtent()
    {
        MeshRenderer meshRen = GetComponentInChildren<MeshRenderer>();
        SkinnedMeshRenderer skinRen = GetComponentInChildren<SkinnedMeshRenderer>();

        // A plain mesh wins over a skinned one; skinned bounds are cut to 70%, e.g. an extent of
        // 1.0 becomes 0.7.
        if (meshRen != null)
            extents = meshRen.bounds.extents;
        else if (skinRen != null)
            extents = skinRen.bounds.extents * 0.7f;
        else
            Debug.Log("SharedMissing on " + gameObject.name);
    }

    /// <summary>
    /// Start using
    /// </summary>
    public override void Start()
    {
        monsterManager = Obtavik.GameManager.gm.GetComponent<MonsterManager>();
        base.Start();
    }

    /// <summary>
    /// Reset all state
    /// </summary>
    public virtual void Reset()
    {
        // With every state cleared the body is left to physics, so gravity is turned on.
        rb.useGravity = true;

        mouvState = null;
        attackState = null;
        brain = null;
    }

    /// <summary>
    /// call when the spawning begin
    /// </summary>
    public virtual void Active()
    {
        player = playerTr.GetComponent<Player_Move>();

        // When no start state could be set, the monster is reset straight away.
        if (!BeginStartState())
            Reset();
    }

    /// <summary>
    /// Update used to handle the MonsterBrain && check the sucidde by
    /// leaving the arena
    /// </summary>
    public override void Update()
    {
        base.Update();

        // Brain runs before the attack state each frame, so a brain step that changes the attack
        // state takes effect this frame.
        if (brain != null)
            brain();
        if (attackState != null)
            attackState.OnUpdate();

        // Death is checked after the frame's behaviour, then the room bounds are checked.
        if (life <= 0)
            Death();
        OutOfRoomMileStone();

    }

    /// <summary>
    /// Update the monster mouvement
    /// </summary>
    public void FixedUpdate()
    {
        // Movement states run in FixedUpdate because they act on the Rigidbody.
        if (mouvState != null)
            mouvState.OnUpdate();
    }

    #region notifiy All event from the physique engine
    public virtual void OnCollisionEnter(Collision coll)
    {
        // Physics events go to the attack state first, then to the movement state.
        if (attackState != null)
            attackState.OnCollisionEnter(coll);
        if (mouvState != null)
            mouvState.OnCollisionEnter(coll);
    }

    public virtual void OnCollisionStay(Collision coll)
    {
        if (attackState != null)
            attackState.OnCollisionStay(coll);
        if (mouvState != null)
            mouvState.OnCollisionStay(coll);
    }

    public virtual void OnCollisionExit(Collision coll)
    {
        if (attackState != null)
            attackState.OnCollisionExit(coll);
        if (mouvState != null)
            mouvState.OnCollisionExit(coll);
    }

    public virtual void OnTriggerEnter(Collider coll)
    {
        if (attackState != null)
            attackState.OnTriggerEnter(coll);
        if (mouvState != null)
            mouvState.OnTriggerEnter(coll);
    }

    public virtual void OnTriggerStay(Collider coll)
    {
        if (attackState != null)
            attackState.OnTriggerStay(coll);
        if (mouvState != null)
            mouvState.OnTriggerStay(coll);
    }

    public virtual void OnTriggerExit(Collider coll)
    {
        if (attackState != null)
            attackState.OnTriggerExit(coll);
        if (mouvState != null)
            mouvState.OnTriggerExit(coll);
    }
    #endregion

    /// <summary>
    /// Add mutation of a MonsterMutation
    /// </summary>
    /// <param name="_identifier"></param>
    /// <param name="_mode"></param>
    /// <param name="_value"></param>
    /// <param name="_type"></param>
    public void AddMutation(StatIdentifier _identifier, EffectAddMod _mode, float _value, TypeEffect _type = TypeEffect.None)
    {
        // The list is created lazily and set back to null by CancelType.
        if (passfiContinuList == null)
            passfiContinuList = new List<Continue_EffectStat>();

        Continue_EffectStat ces = new Continue_EffectStat(_identifier, _mode, _value, _type);
        passfiContinuList.Add(ces);
        // Each effect is kept in the list so CancelType can remove exactly what was added.
        AddPassif(ces);
    }

    /// <summary>
    /// Remove all mutation caused by other mutations
    /// </summary>
    protected virtual void CancelType()
    {
        // Colour and scale go back to neutral before the extents are measured again.
        Material mat = GetComponentInChildren<SkinnedMeshRenderer>().material;
        mat.SetColor("_EmissionColor", Color.white);
        transform.localScale = Vector3.one;

        InitExtent();

        foreach (Continue_EffectStat cp in passfiContinuList)
            RemovePassif(cp);
        passfiContinuList = null;
    }

    public Color GetMutationColor()
    {
        switch (mutationType)
        {
            case MPassifType.NORMAL:
                return monsterManager.normalMutationColor;
            case MPassifType.SPEED:
                return monsterManager.speedMutationColor;
            case MPassifType.LIFE:
                return monsterManager.LifeMutationColor;
            case MPassifType.EXPLODE:
                return monsterManager.explodeMutationColor;
            // MAX and any unlisted type fall back to white.
            case MPassifType.MAX:
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Add a force to a monster mouvement
    /// </summary>
    /// <param name="force"></param>
    /// <param name="forceMode"></param>
    public override void AddForce(Vector3 force, ForceMode forceMode)
    {
        // A movement state may handle the force itself; only without one does it hit the Rigidbody
        // directly.
        if (mouvState != null)
            mouvState.AddForce(force, forceMode);
        else
            rb.AddForce(force, forceMode);

        Steering steering = GetComponent<Steering>();
        if (steering != null)
            steering.OnAddForce(force, forceMode);
    }

    /// <summary>
    /// Set the state where the monster doesn't taken control above it mouvement by the state machines and 
    /// let the physic engine work on it.
    /// </summary>
    /// <param name="duration"></param>
    public void SetAddForceState(float duration)
    {
        // Both states are cleared so nothing fights the physics engine while the force plays out.
        SetAttackState(null);
        SetMouvState(null);
        timer = duration;
        SetBrainState(new ptrFct(OnForceWait));
    }

    public virtual void OnForceWait()
    {
        timer -= Time.deltaTime;
        // The wait ends on timeout or as soon as the body slows under 2 units per second,
        // whichever comes first.
        if (timer <= 0f || rb.velocity.magnitude < 2f)
            Reset();
    }

    #region stun

    public virtual void Stun(float duration)
    {
        SetMouvState(null);
        SetAttackState(null);
        SetBrainState(new ptrFct(OnStun));

        // Gravity is on during the stun so the body can fall while uncontrolled.
        rb.useGravity = true;
        timer = duration;
    }

    public virtual void OnStun()
    {
        timer -= Time.deltaTime;
        // Once the stun time runs out the monster is reset.
        if (timer <= 0f)
            Reset();
    }
    #endregion

    #region Start state

    /// <summary>
    /// This state is used when the monster has nothing to do ...
    /// </summary>
    public virtual bool BeginStartState()
    {
        // init start state overwrite levedesign data if exist 
        if (levelDesignData != null)
        {
            // Without level-design data no start state is set and false is returned.
            if (levelDesignData.startState != StartState.RANDOM)
                return BeginState(levelDesignData.startState);
            // Draws 0, 1 or 2 and casts them to StartState.
            int randomState = Random.Range(0, 3);
            return BeginState((StartState)randomState);
        }
        return false;
    }

    /// <summary>
    /// Set a new move state by a Start state
    /// </summary>
    /// <param name="startState"></param>
    /// <returns></returns>
    public bool BeginState(StartState startState)
    {
        switch (startState)
        {
            case StartState.WANDER:
                // Wandering needs a Steering component; without one no state is set and false is
                // returned.
                Steering steering = GetComponent<Steering>();
                if (steering != null)
                {
                    SetMouvState(new StartWander(this));
                    return true;
                }
                break;
            case StartState.AUTO:
                // AUTO sets no start state and returns false.
                return false;
            case StartState.DO_NOTHING:
                SetMouvState(new StartImmobile(this));
                return true;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Early warning to allows all friends nearby to spot the player
    /// </summary>
    /// <param name="warnedByFriends"> not use to learn about the warning</param>
    public virtual void SpotPlayer(bool warnedByFriends)
    {
        Reset();

        // Only the monster that spotted the player warns others, and warned monsters pass true, so
        // the alert spreads one step only.
        if (!warnedByFriends)
        {
            // Neighbours within 3 units of the centre that are still in StartWander are warned.
            Collider[] array = Physics.OverlapSphere(center.position, 3.0f);
            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    Monster m = array[i].gameObject.GetComponent<Monster>();
                    if (m != null && m != this)
                    {
                        if (m.mouvState != null && m.mouvState is StartWander)
                            m.SpotPlayer(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Call when a monster end a it's StartState
    /// </summary>
    public virtual void OnStartWander()
    {

    }
    #endregion

    /// <summary>
    /// Remove the monster
    /// </summary>
    public void Death()
    {
        // States are quit before the object is destroyed so they can release what they hold.
        GFXManager.Instance.SpawnParticleEmitter(GFXManager.EmiterType.DEATH, center.position, transform.rotation);

        if (mouvState != null)
            mouvState.OnQuit();
        if (attackState != null)
            attackState.OnQuit();

        PassifDelegateContainer pdc = PassifDelegateContainer.Instance;
        pdc.OnActive_Action(pdc.OnLivingDeath);
        // Kill listeners are notified before the object is destroyed.
        NotificationCenter.Instance.PostNotification(this, "OnEnnemyKilled");

        GFXManager.Instance.SpawnParticleEmitter(GFXManager.EmiterType.DEATH, center.position, transform.rotation);

        // Five blood splats are thrown in random unit directions from the centre.
        for (int i = 0; i < 5; ++i)
            BloodOnWorld(center.position, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized);

        // Only EXPLODE mutants blow up on death, at the centre.
        if (mutationType == MPassifType.EXPLODE)
            PassifUtility.Explosion(center.position, 3f, 30f, 10f); 
        
        // Random.Range with ints excludes the maximum, so the clip is MonsterDeath1 to
        // MonsterDeath3.
        Obtavik.GameManager.gm.PlaySoundOnTarget("MonsterDeath" + Random.Range(1, 4), gameObject);

        Pop p = GetComponent<Pop>();
        if (p != null)
            p.Activate();
        Destroy(gameObject);
    }

   

    #region Life management
    /// <summary>
    /// Take monster's damage and end in a death or a change state
    /// </summary>
    /// <param name="_fDamage"></param>
    /// <param name="_calledBy"></param>
    /// <param name="impactInfo"></param>
    /// <param name="isWeakness"></param>
    /// <param name="isBleed"></param>
    public override void takeDamage(float _fDamage, Living _calledBy = null, Impact_Info? impactInfo = null, bool isWeakness = false, bool isBleed = true)
    {
        // The base applies the damage first; the states then react to it.
        base.takeDamage(_fDamage, _calledBy, impactInfo, isWeakness, isBleed);

        if (mouvState != null)
            mouvState.OnTakeDamage(_fDamage, _calledBy, impactInfo);
        if (attackState != null)
            attackState.OnTakeDamage(_fDamage, _calledBy, impactInfo);

        // A new pain sound plays only when no earlier one is stored, so hits do not stack sounds.
        if (lastDamageSound == null)
            lastDamageSound = Obtavik.GameManager.gm.PlaySoundOnTarget("MonsterPain" + Random.Range(1, 4), gameObject);
    }
    #endregion

    #region behavior function
    /// <summary>
    /// Compute the vector monster to player of lenhgt dist
    /// </summary>
    public float DistToPlayer
    {
        get { return (playerTr.position - transform.position).magnitude; }
    }

    /// <summary>
    /// Compute the xz vector monster to player of lenhgt dist
    /// </summary>
    public float DistXZToPlayer
    {
        get
        {
            // Height is dropped, so only ground-plane distance counts.
            Vector3 direction = playerTr.position - transform.position; direction.y = 0f;
            return direction.magnitude;
        }
    }

    /// <summary>
    /// Compute the monster to player vector
    /// </summary>
    public Vector3 VecToPlayer
    {
        get { return (playerTr.position - transform.position); }
    }

    /// <summary>
    /// Computing the xz monster to player vector
    /// </summary>
    public Vector3 VecXZToPlayer
    {
        get
        {
            Vector3 direction = playerTr.position - transform.position; direction.y = 0f;
            return direction;
        }
    }

    /// <summary>
    /// check comptence is here (right place)
    /// </summary>
    public void OutOfRoomMileStone()
    {
        if (!room)
            return;
        // Bounds are tested in room-local space by subtracting the room position from the centre.
        if (!room.roomBounds.Contains(center.position - room.transform.position))
        {
            // A monster that leaves its room bounds is destroyed.
            Destroy(gameObject);
            Debug.Log("Alerte !!  Un monstre s'échappe de la station,");
            Debug.Log("J'ai été obligé de d'abattre " + gameObject.name + "...");
        }
    }

    /// <summary>
    /// Damage the player by let the monster direction do the damage
    /// </summary>
    /// <param name="player">player target</param>
    /// <param name="position">vector used to flyback</param>
    /// <param name="direction">do the damage direction</param>
    public void DamagePlayer(Player_Move player, Vector3 position, Vector3 direction)
    {
        float damage = CurrentStat.FullComputeValue_DamagePrimary;

        // Knockback is half the damage along the given direction, e.g. 20 damage pushes with an
        // impulse of 10.
        player.AddForce(damage / 2f * direction, ForceMode.Impulse);

        Impact_Info impactInfo = new Impact_Info()
        {
            impacted = player.gameObject,
            direction = playerTr.position - transform.position,
            posInWorld = position
        };
        player.takeDamage(damage, this, impactInfo);
    }
    #endregion

    public override string ToString()
    {
        return base.ToString();
    }

    private static int awakeCount = 0;
}
