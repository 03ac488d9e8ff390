/*
 * Tracks a game character's stats, life, armor and timed or permanent stat effects, and turns
 * incoming hits into blood particles and world decals. Other code calls takeDamage, AddPassif and
 * RemovePassif. Damage from those calls is summed in fDmg_ForFram, and stat changes only mark the
 * stats dirty. Each Update then expires timed effects, rebuilds the current stats from the base
 * stats plus every active effect if they are dirty, and applies the summed damage first to armor
 * and then to life. Derived Player_Move and Monster types get special handling through type
 * checks, such as passive triggers, UI notifications, stun and electric spread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Living : MonoBehaviour
{
    /// <summary>
    /// Base stats before any effect. Awake creates an empty LivingStat if none was assigned in the
    /// Inspector.
    /// </summary>
    public LivingStat m_statBase;
    /// <summary>
    /// Base plus all effects, rebuilt by UpdateCurrentStat. Until the first Update it is a fresh
    /// LivingStat, not the computed one.
    /// </summary>
    private LivingStat m_statCurrent;
    /// <summary>
    /// Permanent effects. Each is summed into the current stats on every rebuild until RemovePassif
    /// takes it out.
    /// </summary>
    public List<Continue_EffectStat> continuEffect;
    /// <summary>
    /// Timed effects. Their Timer counts down in UpdateListEffect, and they are removed at zero or
    /// below.
    /// </summary>
    private List<Duration_EffectStat> durationEffect;
    private List<TypeEffect> currentTypeEffect;
    /// <summary>
    /// Returns the cached object, which may lag behind effects added this frame until the next
    /// rebuild runs.
    /// </summary>
    public LivingStat CurrentStat { get { return m_statCurrent; } }
    /// <summary>
    /// Overwritten in Awake with the base MaxLife, so the 100 here only matters before Awake.
    /// </summary>
    public float life = 100;
    [SerializeField]
    protected GameObject bloodEmiterSplash;
    /// <summary>
    /// Hit-located blood emitter. Its children are picked at random per impact in takeDamage.
    /// </summary>
    protected GameObject bloodEmiterLocat;
    /// <summary>
    /// Absorbs positive damage before life does in UpdateDamage. Awake starts it at the base
    /// MaxArmor.
    /// </summary>
    public float armor = 0f;

    /// <summary>
    /// Damage gathered during the frame from takeDamage and the damage-over-time stat. UpdateDamage
    /// applies it and resets it to zero.
    /// </summary>
    [HideInInspector] public float fDmg_ForFram = 0;

    /// <summary>
    /// visual stat feedback
    /// </summary>
    public GameObject[] fx_statEffect;
    /// <summary>
    /// True only for the frame in which positive damage was applied. Update clears it before the
    /// damage step.
    /// </summary>
    public bool isHit;

    /// <summary>
    /// Dirty flag. Any change to either effect list sets it, so the stats are rebuilt once rather
    /// than on every change.
    /// </summary>
    bool isStatNeedUpdate;
    /// <summary>
    /// Guards Awake so a second call does not wipe the effect lists or reset life and armor.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Set when a Player_Move gains a MAX_LIFE permanent effect. It makes the next stat rebuild
    /// post an OnLifeChanged notification, then it is cleared.
    /// </summary>
    private bool newValueMaxLife;
    private bool newValueMaxArmor;

    /// <summary>
    /// Sets up the stat objects and effect lists before any other component can add effects. Life
    /// and armor start from the base maxima, because no effect has been applied yet.
    /// </summary>
    public virtual void Awake()
    {
        if (!isInit)
        {
            if (m_statBase == null)
            {
                m_statBase = new LivingStat();
            }
            m_statCurrent = new LivingStat();
            continuEffect = new List<Continue_EffectStat>();
            durationEffect = new List<Duration_EffectStat>();
            currentTypeEffect = new List<TypeEffect>();

            life = m_statBase.MaxLife.Value;
            armor = m_statBase.MaxArmor.Value;

            InitStatEffect();

            // Forces the first Update to compute m_statCurrent from base and effects.
            isStatNeedUpdate = true;

            isInit = true;
        }
    }

    public virtual void Start()
    {
        // Emitters are created in Start, after every Awake, so GFXManager.Instance is expected to
        // exist by then. Each one is parented to this object so it follows it.
        bloodEmiterLocat = GFXManager.Instance.InitParticleObject(GFXManager.EmiterType.HIT_LOCATED, transform);
        if (bloodEmiterLocat != null)
        {
            bloodEmiterLocat.transform.parent = transform;
            bloodEmiterLocat.transform.position = transform.position;
        }

        bloodEmiterSplash = GFXManager.Instance.InitParticleObject(GFXManager.EmiterType.HIT_SPLASH, transform);
        if (bloodEmiterSplash != null)
        {
            bloodEmiterSplash.transform.parent = transform;
            bloodEmiterSplash.transform.position = transform.position;


            // Makes each splash particle system emit from this character's mesh. The first skinned
            // mesh found is used; a plain MeshRenderer is the fallback. If neither exists, the
            // shape is left unchanged.
            ParticleSystem[] childs = bloodEmiterSplash.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem child in childs)
            {
                if (child != null)
                {
                    SkinnedMeshRenderer renderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (renderer != null)
                    {
                        // ShapeModule is a Unity module accessor: setting fields on this local
                        // copy changes the particle system itself.
                        ParticleSystem.ShapeModule shape = child.shape;
                        shape.enabled = true;
                        shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
                        shape.skinnedMeshRenderer = renderer;
                    }
                    else
                    {
                        MeshRenderer rendererTwo = transform.GetComponentInChildren<MeshRenderer>();
                        if (rendererTwo != null)
                        {
                            ParticleSystem.ShapeModule shape = child.shape;
                            shape.enabled = true;
                            shape.shapeType = ParticleSystemShapeType.MeshRenderer;
                            shape.meshRenderer = rendererTwo;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one particle object per TypeEffect slot. Slots with no emitter stay null, and the
    /// activate and deactivate helpers skip them.
    /// </summary>
    void InitStatEffect()
    {
        GFXManager gfx = GFXManager.Instance;

        // The array is sized by TypeEffect.maxType so any effect type can index it directly by its
        // integer value.
        fx_statEffect = new GameObject[(int)TypeEffect.maxType];
        fx_statEffect[(int)TypeEffect.Burning] = gfx.InitParticleObject(GFXManager.EmiterType.BURNING_LIVING, transform);
        fx_statEffect[(int)TypeEffect.Fonzen] = gfx.InitParticleObject(GFXManager.EmiterType.FROZEN_LIVING, transform);
        fx_statEffect[(int)TypeEffect.Electrify] = gfx.InitParticleObject(GFXManager.EmiterType.ELECTRIFI_LIVING, transform);
        // Fits the emitter shape to the character mesh for array slots 1 through 3 only. The same
        // skinned-mesh-then-mesh fallback as Start is used.
        for (int i = 1; i <= 3; i++)
        {
            if (fx_statEffect[i] != null)
            {
                ParticleSystem[] childs = fx_statEffect[i].GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem child in childs)
                {
                    if (child != null)
                    {
                        SkinnedMeshRenderer renderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (renderer != null)
                        {
                            ParticleSystem.ShapeModule shape = child.shape;
                            shape.enabled = true;
                            shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
                            shape.skinnedMeshRenderer = renderer;
                        }
                        else
                        {
                            MeshRenderer rendererTwo = transform.GetComponentInChildren<MeshRenderer>();
                            if (rendererTwo != null)
                            {
                                ParticleSystem.ShapeModule shape = child.shape;
                                shape.enabled = true;
                                shape.shapeType = ParticleSystemShapeType.MeshRenderer;
                                shape.meshRenderer = rendererTwo;
                            }
                        }
                    }
                }
            }
        }

        // Parents every created effect object at the character's origin and hides it. AddPassif
        // shows it later through activ_StatEffect.
        for (int i = 0; i < (int)TypeEffect.maxType; i++)
        {
            if (fx_statEffect[i] != null)
            {
                fx_statEffect[i].transform.parent = transform;
                fx_statEffect[i].transform.localPosition = new Vector3(0, 0, 0);
                fx_statEffect[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The order matters. Expired timed effects are removed first, then the stats are rebuilt if
    /// dirty. Only after that is damage applied, so the damage-over-time tick uses this frame's
    /// DamageTaken factor.
    /// </summary>
    public virtual void Update()
    {
        isHit = false;
        UpdateListEffect();
        if (isStatNeedUpdate)
        {
            UpdateCurrentStat();
        }
        UpdateDamage();
    }

    #region Add/Remove Stat 
    /// <summary>
    /// Does not change life directly; it adds to fDmg_ForFram, which UpdateDamage applies later in
    /// Update. The amount is the damage times the current DamageTaken factor plus its flat value.
    /// For example, damage 10 with factor 1.5 and value 2 adds 17; with isWeakness set, the factor
    /// part doubles, adding 32. The stats used are whatever m_statCurrent holds at call time.
    /// </summary>
    public virtual void takeDamage(float _fDamage, Living _calledBy = null, Impact_Info? impactinfo = null, bool isWeakness = false, bool isBleed = true)
    {
        // Fires the player's damage-given passives when a Player_Move hits something other than
        // itself.
        if (_calledBy as Player_Move != null && _calledBy != this)
        {
            PassifDelegateContainer container = PassifDelegateContainer.Instance;
            container.OnActive_Action(container.On_DMG_Given_ByPlayer);
        }
        if (isWeakness)
        {
            fDmg_ForFram += _fDamage * m_statCurrent.DamageTaken.Factor * 2f + m_statCurrent.DamageTaken.Value;
        }
        else
        {
            fDmg_ForFram += _fDamage * m_statCurrent.DamageTaken.Factor + m_statCurrent.DamageTaken.Value;
        }

        if (isBleed)
        {
            // Impact-located blood is only for non-player targets that have impact info.
            // Player_Move targets get no blood at all from this method.
            if (impactinfo.HasValue && !(this is Player_Move))
            {
                if (bloodEmiterLocat != null && _calledBy != null)
                {

                    // Random.Range with int bounds excludes the upper bound, so this picks one of
                    // the emitter's existing children.
                    GameObject emiter = bloodEmiterLocat.transform.GetChild(UnityEngine.Random.Range(0, bloodEmiterLocat.transform.childCount)).gameObject;
                    if (emiter != null)
                    {
                        // Turns the chosen emitter to face along the surface normal, then moves
                        // each particle system to the exact hit point before playing.
                        emiter.transform.LookAt(emiter.transform.position + impactinfo.Value.normal);
                        ParticleSystem[] array = emiter.GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem child in array)
                        {
                            if (child != null)
                            {
                                child.transform.position = impactinfo.Value.posInWorld;
                                child.Play();
                            }
                        }
                    }
                }
                // With a usable normal, two decal rays are cast from the hit point. One uses the
                // normal with y forced to -1, so it points downward. The other goes opposite the
                // normal with up to 1 unit of random offset per axis, then normalized.
                if (impactinfo.Value.normal != Vector3.zero)
                {
                    Vector3 newNormal = impactinfo.Value.normal;
                    newNormal.y = -1;
                    BloodOnWorld(impactinfo.Value.posInWorld, newNormal);
                    BloodOnWorld(impactinfo.Value.posInWorld, (-impactinfo.Value.normal + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))).normalized);
                }
                else
                {

                    // Without a normal, Monsters scatter ten decal rays in random directions from
                    // their center.
                    Monster monster = this as Monster;
                    if (monster != null)
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            BloodOnWorld(monster.center.position, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized);
                        }
                    }
                }

            }
            else if (!(this is Player_Move))
            {
                // Without impact info, non-player targets play the whole splash emitter. Monsters
                // also scatter ten random decal rays.
                if (bloodEmiterSplash != null)
                {
                    ParticleSystem[] array = bloodEmiterSplash.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem child in array)
                    {
                        if (child != null)
                        {
                            child.Play();
                        }
                    }
                }

                Monster monster = this as Monster;
                if (monster != null)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        BloodOnWorld(monster.center.position, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts a passive into its proper list. Permanent effects are always appended, so the same one
    /// can stack. Timed effects are added only when no effect of the same type and no effect of the
    /// same name is active; the None type does not block others. Proactive passives are handed to
    /// Player_Move. The result is false only for passives this method cannot place.
    /// </summary>
    public bool AddPassif(PassifBase _passif)
    {
        Passif_EffectStat passifEffect = _passif as Passif_EffectStat;
        if (passifEffect != null)
        {
            Continue_EffectStat stat = passifEffect as Continue_EffectStat;
            if (stat != null)
            {
                continuEffect.Add(stat);
                isStatNeedUpdate = true;

                // Flags a max-armor or max-life change so the player's UI is notified after the
                // stats rebuild.
                if (this is Player_Move)
                {
                    if (stat.Identifier == StatIdentifier.MAX_ARMOR)
                    {
                        newValueMaxArmor = true;
                    }

                    if (stat.Identifier == StatIdentifier.MAX_LIFE)
                    {
                        newValueMaxLife = true;
                    }
                }

                return true;


            }
            else
            {
                Duration_EffectStat dura = passifEffect as Duration_EffectStat;
                if (dura != null)
                {
                    // Find returns the first match or null. findType drives stacking by effect
                    // type, and findName blocks a second copy with the same name.
                    Duration_EffectStat findType = durationEffect.Find(a => a.Type == dura.Type);
                    Duration_EffectStat findName = durationEffect.Find(a => a.name == dura.name);

                    if (findType == null || (findType != null && findType.Type == TypeEffect.None))
                    {
                        if (findName == null)
                        {
                            // The visual effect is turned on once, when the first effect of that
                            // type enters the list.
                            if (dura.Type != TypeEffect.None)
                                activ_StatEffect(dura.Type);

                            durationEffect.Add(dura);
                            isStatNeedUpdate = true;

                            // A fresh Electrify effect spreads to nearby Monsters and stuns this
                            // one for the effect's duration. A Monster already carrying Electrify
                            // takes the refresh path below, so it neither spreads again nor is
                            // stunned again.
                            if (dura.Type == TypeEffect.Electrify)
                            {
                                PropagationElec();
                                Monster mstr = this as Monster;
                                if (mstr != null)
                                {
                                    mstr.Stun(dura.Timer);
                                }
                            }

                            return true;
                        }
                    }
                    // Refresh path. The existing same-type entry keeps running and its timer is
                    // raised to the newer, longer one. For example, Burning at 2 s plus a new
                    // Burning of 5 s leaves one Burning at 5 s. Electrify is never extended this
                    // way. True is still returned.
                    if (findType != null && findType.Type != TypeEffect.Electrify && findType.Timer < dura.Timer)
                        findType.Timer = dura.Timer;

                    return true;

                }
            }


        }
        else
        {
            Passif_Proactif proactif = _passif as Passif_Proactif;
            if (proactif != null)
            {
                Player_Move plyr = this as Player_Move;
                if (plyr != null)
                {
                    // Only players hold proactive passives. Other Living types fall through to
                    // false.
                    return plyr.AddProactif(proactif);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Casts the overlap sphere from the Monster's center point with a 4-unit radius, checking only
    /// the Monster layer. Every other Monster found is electrified and linked by a visual trail.
    /// </summary>
    private void PropagationElec()
    {
        Monster origin = this as Monster;
        float fRadiusArea = 4.0f;
        Collider[] hitColliders;

        int layerMask = LayerMask.GetMask("Monster");
        // The cast to Monster is required, because the sphere is centered on origin.center.
        hitColliders = Physics.OverlapSphere(origin.center.position, fRadiusArea, layerMask);
        foreach (Collider hitCollier in hitColliders)
        {
            Living hitLiving = hitCollier.GetComponent<Living>();
            Monster hit = hitLiving as Monster;
            if (hit != null && hit != origin)
            {
                PassifUtility.ElectrifyLiving(hitLiving, 2, 5);
                GFXManager.Instance.AddElecTrail(this, hitLiving);
            }
        }
    }

    /// <summary>
    /// Mirrors AddPassif. Removal is by reference, so it must be the same instance that was added.
    /// It returns false if that instance was not in the list.
    /// </summary>
    public bool RemovePassif(PassifBase _passif)
    {
        Passif_EffectStat passifEffect = _passif as Passif_EffectStat;
        if (passifEffect != null)
        {
            Continue_EffectStat stat = passifEffect as Continue_EffectStat;
            if (stat != null)
            {
                if (continuEffect.Remove(stat))
                {
                    isStatNeedUpdate = true;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                Duration_EffectStat dura = passifEffect as Duration_EffectStat;
                if (dura != null)
                {

                    if (durationEffect.Remove(dura))
                    {
                        // The effect visual is hidden only when no other active effect of the same
                        // type remains. Two overlapping Burning effects keep the fire visible
                        // until both end.
                        if (dura.Type != TypeEffect.None && durationEffect.FindAll(a => a.Type == dura.Type).Count == 0)
                            unactiv_StatEffect(dura.Type);
                        isStatNeedUpdate = true;
                        return true;
                    }
                    else
                        return false;

                }
            }
        }
        else
        {

            Passif_Proactif proactif = _passif as Passif_Proactif;
            if (proactif != null)
            {
                Player_Move plyr = this as Player_Move;
                if (plyr != null)
                {
                    return plyr.RemovProactif(proactif);
                }
            }
        }
        return false;
    }
    #endregion 

    /// <summary>
    /// Applies the frame's pooled damage. The damage-over-time stat is a per-second rate scaled by
    /// DamageTaken factor and frame time. For example, Dot 5 with factor 1 at 0.02 s adds 0.1.
    /// Negative totals skip armor and life and are simply discarded.
    /// </summary>
    public virtual void UpdateDamage()
    {
        if (m_statCurrent.Dot.Value > 0)
        {
            fDmg_ForFram += m_statCurrent.Dot.Value * m_statCurrent.DamageTaken.Factor * Time.deltaTime;
        }
        if (fDmg_ForFram != 0)
        {
            if (fDmg_ForFram > 0)
            {
                // Positive damage to a player fires its damage-taken passives once per frame,
                // however many hits were pooled.
                Player_Move player = this as Player_Move;
                if (player != null)
                {
                    PassifDelegateContainer container = PassifDelegateContainer.Instance;
                    container.OnActive_Action(container.On_DMG_Taken_ByPlayer);
                }

                isHit = true;
            }

            // Armor soaks damage first. With armor 30 and damage 50, armor drops to 0 and 20
            // reaches life. With armor 30 and damage 10, armor drops to 20 and life is untouched,
            // because the remainder clamps to 0.
            if (armor > 0 && fDmg_ForFram > 0)
            {
                float cachArmor = (armor - fDmg_ForFram < 0) ? 0 : (armor - fDmg_ForFram);
                fDmg_ForFram = ((fDmg_ForFram - armor) < 0) ? 0 : (fDmg_ForFram - armor);
                armor = cachArmor;
                OnArmorChanged(false);
            }
            if (fDmg_ForFram > 0)
            {
                life -= fDmg_ForFram;
                OnlifeChanged(false);
            }
            // Clearing here keeps one frame's damage from carrying into the next.
            fDmg_ForFram = 0;
        }
    }

    /// <summary>
    /// used to Tell Independat Class Object on derived class that life has changed
    /// </summary>
    public virtual void OnlifeChanged(bool isGain)
    {

    }

    /// <summary>
    /// used to Tell Independat Class Object on derived class that armor has changed
    /// </summary>
    public virtual void OnArmorChanged(bool isGain)
    {

    }

    /// <summary>
    /// Counts every timed effect down by frame time and removes those at zero or below. The lazy
    /// list creation covers Update running before Awake has set the list.
    /// </summary>
    private void UpdateListEffect()
    {
        if (durationEffect == null)
        {
            durationEffect = new List<Duration_EffectStat>();
        }
        if (durationEffect.Count > 0)
        {
            Duration_EffectStat dura;
            // Iterates backwards because RemovePassif shrinks the list during the loop; counting
            // down keeps the unvisited indices valid.
            for (int i = durationEffect.Count - 1; i >= 0; i--)
            {

                dura = durationEffect[i];
                dura.Timer -= Time.deltaTime;
                if (dura.Timer <= 0)
                {
                    RemovePassif(dura);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the current stats from scratch each time rather than patching them. Additive
    /// effects sum into each stat's Value. Multiplicative effects sum into its Factor, so two +0.5
    /// multipliers give +1.0 rather than compounding. Permanent and timed effects are treated
    /// identically. The totals are then added to the base stats, and ComputeValueWithFactor
    /// produces the final values.
    /// </summary>
    private void UpdateCurrentStat()
    {
        LivingStat tempStat = new LivingStat();
        // Starts from an emptied stat so only effect contributions are accumulated before the base
        // is added.
        tempStat.EmptyStat();
        if (continuEffect != null)
        {
            Passif_EffectStat effect;
            for (int i = 0; i < continuEffect.Count; i++)
            {
                effect = continuEffect[i];
                // Effects with a Mode or Identifier not listed here contribute nothing.
                switch (effect.Mode)
                {
                    case EffectAddMod.Add:
                        switch (effect.Identifier)
                        {
                            case StatIdentifier.MAX_LIFE:
                                tempStat.MaxLife.Value += effect.Value;
                                break;
                            case StatIdentifier.MAX_ARMOR:
                                tempStat.MaxArmor.Value += effect.Value;
                                break;
                            case StatIdentifier.MOVE_SPEED:
                                tempStat.MoveSpeed.Value += effect.Value;
                                break;
                            case StatIdentifier.FIRE_RATE:
                                tempStat.FireRate.Value += effect.Value;
                                break;
                            case StatIdentifier.COOLDOWN_TIME:
                                tempStat.CooldownSecondaryTime.Value += effect.Value;
                                break;
                            case StatIdentifier.RELOADING_TIME:
                                tempStat.ReloadingTime.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_TAKEN:
                                tempStat.DamageTaken.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_GIVEN:
                                tempStat.DamageGiven.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_CAC:
                                tempStat.DamageCAC.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_PRIMARY:
                                tempStat.DamagePrimary.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_SECONDARY:
                                tempStat.DamageSecondary.Value += effect.Value;
                                break;

                            case StatIdentifier.DOT:
                                tempStat.Dot.Value += effect.Value;
                                break;
                        }
                        break;
                    case EffectAddMod.Mult:
                        switch (effect.Identifier)
                        {
                            case StatIdentifier.MAX_LIFE:
                                tempStat.MaxLife.Factor += effect.Value;
                                break;
                            case StatIdentifier.MAX_ARMOR:
                                tempStat.MaxArmor.Factor += effect.Value;
                                break;
                            case StatIdentifier.MOVE_SPEED:
                                tempStat.MoveSpeed.Factor += effect.Value;
                                break;
                            case StatIdentifier.FIRE_RATE:
                                tempStat.FireRate.Factor += effect.Value;
                                break;
                            case StatIdentifier.COOLDOWN_TIME:
                                tempStat.CooldownSecondaryTime.Factor += effect.Value;
                                break;
                            case StatIdentifier.RELOADING_TIME:
                                tempStat.ReloadingTime.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_TAKEN:
                                tempStat.DamageTaken.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_GIVEN:
                                tempStat.DamageGiven.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_CAC:
                                tempStat.DamageCAC.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_PRIMARY:
                                tempStat.DamagePrimary.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_SECONDARY:
                                tempStat.DamageSecondary.Factor += effect.Value;
                                break;

                            case StatIdentifier.DOT:
                                tempStat.Dot.Factor += effect.Value;
                                break;
                        }
                        break;
                }
            }
        }

        // Same accumulation for timed effects, so a stat bonus lasts exactly as long as its timer.
        if (durationEffect != null)
        {
            Passif_EffectStat effect;
            for (int i = 0; i < durationEffect.Count; i++)
            {
                effect = durationEffect[i];
                switch (effect.Mode)
                {
                    case EffectAddMod.Add:
                        switch (effect.Identifier)
                        {
                            case StatIdentifier.MAX_LIFE:
                                tempStat.MaxLife.Value += effect.Value;
                                break;
                            case StatIdentifier.MAX_ARMOR:
                                tempStat.MaxArmor.Value += effect.Value;
                                break;
                            case StatIdentifier.MOVE_SPEED:
                                tempStat.MoveSpeed.Value += effect.Value;
                                break;
                            case StatIdentifier.FIRE_RATE:
                                tempStat.FireRate.Value += effect.Value;
                                break;
                            case StatIdentifier.COOLDOWN_TIME:
                                tempStat.CooldownSecondaryTime.Value += effect.Value;
                                break;
                            case StatIdentifier.RELOADING_TIME:
                                tempStat.ReloadingTime.Value += effect.Value;
                                break;
                            case StatIdentifier.DMG_TAKEN:
                                tempStat.DamageTaken.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_GIVEN:
                                tempStat.DamageGiven.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_CAC:
                                tempStat.DamageCAC.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_PRIMARY:
                                tempStat.DamagePrimary.Value += effect.Value;
                                break;

                            case StatIdentifier.DMG_SECONDARY:
                                tempStat.DamageSecondary.Value += effect.Value;
                                break;

                            case StatIdentifier.DOT:
                                tempStat.Dot.Value += effect.Value;
                                break;
                        }
                        break;
                    case EffectAddMod.Mult:
                        switch (effect.Identifier)
                        {
                            case StatIdentifier.MAX_LIFE:
                                tempStat.MaxLife.Factor += effect.Value;
                                break;
                            case StatIdentifier.MAX_ARMOR:
                                tempStat.MaxArmor.Factor += effect.Value;
                                break;
                            case StatIdentifier.MOVE_SPEED:
                                tempStat.MoveSpeed.Factor += effect.Value;
                                break;
                            case StatIdentifier.FIRE_RATE:
                                tempStat.FireRate.Factor += effect.Value;
                                break;
                            case StatIdentifier.COOLDOWN_TIME:
                                tempStat.CooldownSecondaryTime.Factor += effect.Value;
                                break;
                            case StatIdentifier.RELOADING_TIME:
                                tempStat.ReloadingTime.Factor += effect.Value;
                                break;
                            case StatIdentifier.DMG_TAKEN:
                                tempStat.DamageTaken.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_GIVEN:
                                tempStat.DamageGiven.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_CAC:
                                tempStat.DamageCAC.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_PRIMARY:
                                tempStat.DamagePrimary.Factor += effect.Value;
                                break;

                            case StatIdentifier.DMG_SECONDARY:
                                tempStat.DamageSecondary.Factor += effect.Value;
                                break;

                            case StatIdentifier.DOT:
                                tempStat.Dot.Factor += effect.Value;
                                break;
                        }
                        break;
                }
            }
        }

        // Life and armor are not rescaled here. Raising MaxLife leaves the current life value as
        // it was.
        m_statCurrent = m_statBase + tempStat;
        m_statCurrent.ComputeValueWithFactor();
        isStatNeedUpdate = false;
        // Only players post UI notifications. Each posts the current value with the gain flag set,
        // once per flagged change.
        if (this is Player_Move)
        {
            if (newValueMaxArmor)
            {
                NotificationCenter.Instance.PostNotification(this, "OnArmorChanged", new object[] { armor, true });
                newValueMaxArmor = false;
            }
            if (newValueMaxLife)
            {
                NotificationCenter.Instance.PostNotification(this, "OnLifeChanged", new object[] { life, true });
                newValueMaxLife = false;
            }

        }
    }

    /// <summary>
    /// Indexes the FX array by the effect type's integer value. A type with no emitter has a null
    /// slot and is ignored.
    /// </summary>
    void activ_StatEffect(TypeEffect type)
    {
        if (fx_statEffect[(int)type] != null)
        {
            fx_statEffect[(int)type].SetActive(true);
        }
    }

    void unactiv_StatEffect(TypeEffect type)
    {
        if (fx_statEffect[(int)type] != null)
        {
            fx_statEffect[(int)type].SetActive(false);
        }
    }

    /// <summary>
    /// The base implementation ignores the force, so a Living without an override is not pushed.
    /// </summary>
    public virtual void AddForce(Vector3 _force, ForceMode _mode)
    {

    }

    /// <summary>
    /// Rebuilds dirty stats first so life is set to the true current maximum, including effect
    /// bonuses.
    /// </summary>
    public void LifeAtMax()
    {
        if (isStatNeedUpdate)
        {
            UpdateCurrentStat();
        }
        if (m_statCurrent != null)
        {
            life = m_statCurrent.MaxLife.Value;
        }
    }

    /// <summary>
    /// Heals only when below the current maximum and clamps to it. For example, life 90, max 100
    /// and value 25 gives 100. It returns false at full life without calling OnlifeChanged.
    /// </summary>
    public bool Gain_Life_Instant(int value)
    {
        if (isStatNeedUpdate)
        {
            UpdateCurrentStat();
        }
        if (m_statCurrent != null && life < m_statCurrent.MaxLife.Value)
        {
            life += value;
            if (life > m_statCurrent.MaxLife.Value)
            {
                life = m_statCurrent.MaxLife.Value;
            }
            OnlifeChanged(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same rule as healing, applied to armor. Armor 40 with max 50 and value 20 ends at 50; at
    /// full armor it returns false.
    /// </summary>
    public bool Gain_Armor_Instant(int value)
    {
        if (isStatNeedUpdate)
        {
            UpdateCurrentStat();
        }
        if (m_statCurrent != null && armor < m_statCurrent.MaxArmor.Value)
        {
            armor += value;
            if (armor > m_statCurrent.MaxArmor.Value)
            {
                armor = m_statCurrent.MaxArmor.Value;
            }
            OnArmorChanged(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Casts up to 8 units along the direction against ground, wall, default and props layers. On a
    /// hit, it places a blood decal at the hit point, oriented by a second point one unit out along
    /// the surface normal.
    /// </summary>
    protected void BloodOnWorld(Vector3 start, Vector3 direction)
    {
        float radius = 8.0f;
        Ray ray = new Ray(start, direction);
        RaycastHit hit;


        string[] arrayLayerName = { "Ground", "Wall", "Default", "Props" };
        int layerMask = LayerMask.GetMask(arrayLayerName);
        if (Physics.Raycast(ray, out hit, radius, layerMask))
        {
            GFXManager.Instance.AddBloodDecal(hit.transform, hit.point, hit.point + hit.normal);
        }
    }
}
