/*
 * Keeps one persistent manager that holds the game's effect prefabs and hands out particle
 * effects, surface decals and electric arcs on request. Awake copies the inspector prefabs into
 * the static emit table, indexed by EmiterType, and into wpDecal, indexed by weapon. The
 * weapon-aware InitParticleObject overloads overwrite the shared shot, trail and impact slots
 * before spawning, so those slots hold the prefab of the last weapon that matched a case.
 * InitDecalSystem fills the pools that the Add*Decal methods and AddElecTrail draw from. Each pool
 * works as a queue: its head is reused and moved to the back, and the pool grows in batches when
 * its head is still busy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GFXManager : MonoBehaviour
{
    #region Parameter
    //--- Impact : 
    #region Impact

    [Space]
    [Header("Decal : ")]
    [Header("Impacte : ")]
    [SerializeField, Tooltip("AssaultRifle")] private GameObject impacteAssault;
    /// <summary>
    /// Together with impacteAssault, these are the per-weapon surface decals; Awake puts them into
    /// wpDecal, whose slot numbers must match the integer values of TypePrimary_Weapon.
    /// </summary>
    [SerializeField, Tooltip("Shotgun")] GameObject impacteShotgun;
    [SerializeField, Tooltip("Machinegun")] GameObject impacteMachinegun;
    [SerializeField, Tooltip("Lasergun")] GameObject impacteLasergun;
    [SerializeField, Tooltip("Railgun")] GameObject impacteRailgun;

    [Space]
    [Header("Divert : ")]
    [SerializeField, Tooltip("Explsion  :")] GameObject impacteExplosion;
    /// <summary>
    /// Blood variants spread evenly over each pool batch; a null element is skipped, so that batch
    /// just comes out smaller.
    /// </summary>
    [SerializeField, Tooltip("Blood  :")] GameObject[] bloodOnWorld;

    #endregion

    //--- Sling elec :
    [SerializeField, Tooltip("ElecInterLiving :")] private GameObject elecTrail;

    //--- Coeur du particleSystem. :
    private GameObject[] ListGFX;

    //--- Container :
    [Header("(Weapons) AssaultRifle")]
    [SerializeField, Tooltip("Se produit :\nLors du tir.")] private GameObject war_canon_shoot;
    /// <summary>
    /// The default, burn, frozen and electric trail prefabs of each weapon feed the matching
    /// CANON_TRAIL_* slot of emit through the TypePrimary_Weapon overload of InitParticleObject.
    /// </summary>
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle.")] private GameObject war_canon_trail_default;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle en feu.")] private GameObject war_canon_trail_burn;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle gelée.")] private GameObject war_canon_trail_frozen;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle électrifiée.")] private GameObject war_canon_trail_electric;
    [SerializeField, Tooltip("Lors d'un impact.")] private GameObject war_bullet_impact;

    /// <summary>
    /// wlg_canon_impact is the only LaserGun prefab that Awake puts into emit directly, under
    /// CANON_IMPACT; the others are chosen per call.
    /// </summary>
    [Header("(Weapons) LaserGun")]
    [SerializeField, Tooltip("Se produit :\nLors du tir.")] private GameObject wlg_canon_shoot;
    [SerializeField, Tooltip("Se produit :\nAu bout de la collision du laser.")] private GameObject wlg_canon_impact;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle.")] private GameObject wlg_canon_trail_default;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle en feu.")] private GameObject wlg_canon_trail_burn;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle gelée.")] private GameObject wlg_canon_trail_frozen;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle électrifiée.")] private GameObject wlg_canon_trail_electric;
    [SerializeField, Tooltip("Se produit :\nLors d'un impact.")] private GameObject wlg_bullet_impact;

    [Header("(Weapons) MachineGun")]
    [SerializeField, Tooltip("Se produit :\nLors du tir.")] private GameObject wmg_canon_shoot;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle.")] private GameObject wmg_canon_trail_default;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle en feu.")] private GameObject wmg_canon_trail_burn;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle gelée.")] private GameObject wmg_canon_trail_frozen;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle électrifiée.")] private GameObject wmg_canon_trail_electric;
    [SerializeField, Tooltip("Lors d'un impact.")] private GameObject wmg_bullet_impact;

    /// <summary>
    /// These prefabs are selected when the weapon is SemiAutoRifle; wrg_canon_charge and
    /// wrg_canon_charged go straight into CANON_CHARGE and CANON_CHARGED in Awake.
    /// </summary>
    [Header("(Weapons) RailGun")]
    [SerializeField, Tooltip("Se produit :\nLors du tir.")] private GameObject wrg_canon_shoot;
    [SerializeField, Tooltip("Se produit :\nLors du tir.")] private GameObject wrg_canon_charge;
    [SerializeField, Tooltip(".")] private GameObject wrg_canon_charged;
    [SerializeField, Tooltip(".")] private GameObject wrg_canon_trail_default;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle en feu.")] private GameObject wrg_canon_trail_burn;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle gelée.")] private GameObject wrg_canon_trail_frozen;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle électrifiée.")] private GameObject wrg_canon_trail_electric;
    [SerializeField, Tooltip("Lors d'un impact.")] private GameObject wrg_bullet_impact;

    [Header("(Weapons) Shotgun")]
    [SerializeField, Tooltip("Se produit :\nLors du tir.")] private GameObject wsh_canon_shoot;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle.")] private GameObject wsh_canon_trail_default;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle en feu.")] private GameObject wsh_canon_trail_burn;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle gelée.")] private GameObject wsh_canon_trail_frozen;
    [SerializeField, Tooltip("Se produit :\nEn même temps que 'canon_shoot'. Représente le tracé parcouru par la balle électrifiée.")] private GameObject wsh_canon_trail_electric;
    [SerializeField, Tooltip("Lors d'un impact.")] private GameObject wsh_bullet_impact;

    /// <summary>
    /// Each secondary weapon's shot prefab replaces the shared CANON_SHOOT slot through the
    /// TypeSecondary_Weapon overload, so the next primary-weapon shot must select its own prefab
    /// again.
    /// </summary>
    [Header("(Mod) Rocket launcher")]
    [SerializeField, Tooltip("Lancement de la roquette.")] private GameObject mrl_canon_shoot;
    [SerializeField, Tooltip("Effet d'éxplosion de la roquette.")] private GameObject mrl_explosion;

    [Header("(Mod) Bumper")]
    [SerializeField, Tooltip("Shoot.")] private GameObject mbp_canon_shoot;

    [Header("(Mod) FlameThrower")]
    [SerializeField, Tooltip("Shoot.")] private GameObject mft_canon_shoot;

    [Header("(Mod) GrenadeLauncher")]
    [SerializeField, Tooltip("Shoot.")] private GameObject mgl_canon_shoot;

    [Space]
    [Header("(Living) General")]
    [SerializeField, Tooltip("Lorsqu’un Living (Monstre, Joueur) subit des dégâts localisé.")] private GameObject living_hit_located;
    [SerializeField, Tooltip("Lorsqu’un Living (Monstre, Joueur) subit des dégâts généraux.")] private GameObject living_hit_splash;
    [SerializeField, Tooltip("Lorsqu’un Living (Monstre, Joueur) subit des dégâts généraux.")] private GameObject living_death;
    [SerializeField, Tooltip("Lorsqu’un Living subit un dégat critique.")] private GameObject living_hit_critical;
    [SerializeField, Tooltip("Lorsqu’un Living prend feu.")] private GameObject living_burn;
    [SerializeField, Tooltip("Lorsqu’un Living gèle.")] private GameObject living_frozen;
    [SerializeField, Tooltip("Lorsqu’un Living s’électrifie.")] private GameObject living_electric;

    [Space]
    [Header("(Monster) Bouncer")]
    [SerializeField, Tooltip("Lorsqu’un Living (Monstre, Joueur) subit des dégâts.")] private GameObject projectil_explosion;

    [Space]
    [Header("(Living) Player")]
    [SerializeField, Tooltip("Petit jet de fumé après le saut.")] private GameObject player_jump;

    [Space]
    [Header("Divers")]
    [SerializeField, Tooltip("Effet d'éxplosion.")] private GameObject explosion;
    [SerializeField, Tooltip("Effet au dessus des LootBox.")] private GameObject lootBoxEffect;
    #endregion

    /// <summary>
    /// Each value is an index into emit, so the order here is the layout of that table.
    /// </summary>
    public enum EmiterType
    {
        CANON_SHOOT,
        CANON_TRAIL_DEFAULT,
        CANON_TRAIL_BURN,
        CANON_TRAIL_FROZEN,
        CANON_TRAIL_ELECTRIC,
        JUMP_SMOKE,
        MONSTER_PROJECTILE,
        BURNING_LIVING,
        FROZEN_LIVING,
        ELECTRIFI_LIVING,
        EXPLOSION,
        CANON_CHARGE,
        CANON_CHARGED,
        HIT_LOCATED,
        HIT_SPLASH,
        DEATH,
        LOOTBOX,
        BULLET_IMPACT,
        CANON_IMPACT,
        PROJECTIL_EXPLOSION,

        /// <summary>
        /// This is a count, not an effect: with the twenty entries above it, it equals 20 and sizes
        /// emit and ListGFX. It must stay last.
        /// </summary>
        maxEmiter
    }

    /// Singelton Instance:
    static GameObject[] emit;
    /// <summary>
    /// emit is static, so a second GFXManager's Awake replaces the table for every caller. instance
    /// caches the copy created through Instance.
    /// </summary>
    private static GFXManager instance;
    /// <summary>
    /// Created on first access by loading the "GFX Manager" resource; later accesses return the
    /// cached component.
    /// </summary>
    public static GFXManager Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed instance as missing, so a new one is
            // loaded after the old one is gone.
            if (!instance)
            {
                // Instantiate runs the clone's Awake before this getter continues, so emit and the
                // pool lists exist before instance is stored.
                GameObject instanceCreated = (Instantiate(Resources.Load("GFX Manager")) as GameObject);
                // If nothing comes back, null is returned and nothing is cached, so the next
                // access tries the load again.
                if (instanceCreated == null)
                {
                    return null;
                }

                instanceCreated.name = "GFX Manager";
                instance = instanceCreated.GetComponent<GFXManager>();
                // This keeps the manager alive across scene loads, along with the pooled decals
                // and arcs that are created as its children.
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
        private set
        {
            instance = value;
        }

    }

    void Awake()
    {
        ListGFX = new GameObject[(int)EmiterType.maxEmiter];

        // Slots left unset here (CANON_SHOOT, the four trails, BULLET_IMPACT, MONSTER_PROJECTILE)
        // stay null until something fills them; until then the plain InitParticleObject overloads
        // return null for them.
        emit = new GameObject[(int)EmiterType.maxEmiter];
        emit[(int)EmiterType.JUMP_SMOKE] = player_jump;
        emit[(int)EmiterType.BURNING_LIVING] = living_burn;
        emit[(int)EmiterType.FROZEN_LIVING] = living_frozen;
        emit[(int)EmiterType.ELECTRIFI_LIVING] = living_electric;
        emit[(int)EmiterType.EXPLOSION] = explosion;
        emit[(int)EmiterType.CANON_CHARGE] = wrg_canon_charge;
        emit[(int)EmiterType.CANON_CHARGED] = wrg_canon_charged;
        emit[(int)EmiterType.HIT_SPLASH] = living_hit_splash;
        emit[(int)EmiterType.HIT_LOCATED] = living_hit_located;
        emit[(int)EmiterType.DEATH] = living_death;
        emit[(int)EmiterType.LOOTBOX] = lootBoxEffect;
        // Only the LaserGun prefab is stored in this slot.
        emit[(int)EmiterType.CANON_IMPACT] = wlg_canon_impact;  // wlg / wrg
        emit[(int)EmiterType.PROJECTIL_EXPLOSION] = projectil_explosion;

        // Slot i must hold the decal for the weapon whose TypePrimary_Weapon value is i, because
        // InitDecalSystem and AddImpactDecal index with that cast. Any value of 5 or more falls
        // outside this array.
        wpDecal = new GameObject[5];
        wpDecal[1] = impacteAssault;
        wpDecal[3] = impacteShotgun;
        wpDecal[4] = impacteMachinegun;
        wpDecal[2] = impacteLasergun;
        wpDecal[0] = impacteRailgun;


        // The pools start empty, so any Add*Decal call made before InitDecalSystem finds Count 0
        // and does nothing.
        impactWeapList = new List<DecalInfo>();
        impactExplList = new List<DecalInfo>();
        impactBlooList = new List<DecalInfo>();
        elecTrailList = new List<GameObject>();
    }

    #region GestionImpact
    /// <summary>
    /// Initialise les DecalInfo.
    /// </summary>
    /// <param name="currentWeap"></param>
    public void InitDecalSystem(Assets.ItemDictionary.TypePrimary_Weapon currentWeap)
    {
        //--- Remplissage des listes de Decals "à la volé".
        int ajustementPartage = 20;

        //--- Impact arme en cours : 
        p_wp = currentWeap;
        // Takes the equipped weapon and builds four pools of 20 entries each: weapon decals,
        // explosion decals, blood decals and electric arcs. p_wp is set even when that weapon has
        // no decal, and later weapon-decal regrowth clones wpDecal[p_wp]. A second call appends
        // another 20 per pool, so decals of the previous weapon stay queued beside the new ones.
        if (wpDecal[(int)currentWeap] != null)
        {
            // All entries are created as children of the manager, so they follow it through
            // DontDestroyOnLoad until they are placed.
            for (int i = 0; i < ajustementPartage; i++)
            {

                //--- Ajout du prefab.
                var currentLoop = Instantiate(wpDecal[(int)p_wp], gameObject.transform);

                //--- Ajout du decalInfo.
                DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                // Weapon and explosion decals get a Duration of 5; blood decals use BloodTime,
                // which is 20.
                newScriptDecal.Duration = 5f;
                newScriptDecal.name = "ImpactDecal";

                //--- Ajout dans la liste container.
                newScriptDecal.Init(impactWeapList.Count);
                // Init receives the list size before the add, so the first entry gets 0 and the
                // twentieth gets 19.
                impactWeapList.Add(newScriptDecal);
            }
        }

        //--- Impact explosion sur le sol : 
        if (impacteExplosion != null)
        {
            for (int i = 0; i < ajustementPartage; i++)
            {

                //--- Ajout du prefab.
                var currentLoop = Instantiate(impacteExplosion, gameObject.transform);

                //--- Ajout du decalInfo.
                DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                newScriptDecal.Duration = 5f;
                newScriptDecal.name = "ExploDecal";

                //--- Ajout dans la liste container.
                newScriptDecal.Init(impactExplList.Count);
                impactExplList.Add(newScriptDecal);
            }
        }

        //--- Sang :
        if (bloodOnWorld != null && bloodOnWorld.Length > 0)
        {
            // With 3 variants, i*3/20 gives 0 for i=0..6, 1 for i=7..13 and 2 for i=14..19, a
            // 7/7/6 split. The modulo keeps the index in range when there are more variants than
            // slots.
            for (int i = 0; i < ajustementPartage; i++)
            {
                // Choix de la variation.
                int idVariation = (i * bloodOnWorld.Length / ajustementPartage) % bloodOnWorld.Length;
                // The null test drops missing variants, leaving the blood pool one entry short for
                // each drop.
                if (idVariation < bloodOnWorld.Length && bloodOnWorld[idVariation] != null)
                {
                    //--- Ajout du prefab.
                    var currentLoop = Instantiate(bloodOnWorld[idVariation], gameObject.transform);

                    //--- Ajout du decalInfo.
                    DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                    newScriptDecal.Duration = BloodTime;
                    newScriptDecal.name = "BloodDecal";

                    //--- Ajout dans la liste container.
                    newScriptDecal.Init(impactBlooList.Count);
                    // The integer Random.Range excludes its upper bound, so each entry lands
                    // before the current last one. The variants end up shuffled instead of
                    // grouped, and the first insert goes to index 0.
                    impactBlooList.Insert(Random.Range(0, impactBlooList.Count), newScriptDecal);
                }
            }

        }

        // Arcs get no DecalInfo; a TrailElec with fTimer 0 is the idle state that AddElecTrail
        // looks for at the pool's head.
        if (elecTrail != null)
        {
            for (int i = 0; i < ajustementPartage; i++)
            {
                var elecTrailLoop = Instantiate(elecTrail, gameObject.transform);

                // Init time : 
                TrailElec trail = elecTrailLoop.GetComponent<TrailElec>();
                if (trail != null)
                {
                    trail.fTimer = 0;
                }

                elecTrailList.Add(elecTrailLoop);
                // Deactivated until AddElecTrail hands the arc to a pair of Livings.
                elecTrailLoop.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Remet en place tout les GFX (decal) en jeux si besoin.
    /// </summary>
    public void OnLevelChange()
    {
        // Recalls every entry of the three decal pools with GoHome; the electric arcs are left
        // alone.
        foreach (var item in impactWeapList)
        {
            item.GoHome();
        }

        foreach (var item in impactExplList)
        {
            item.GoHome();
        }

        foreach (var item in impactBlooList)
        {
            item.GoHome();
        }
    }

    /// <summary>
    /// Ajoute un impact.
    /// </summary>
    /// <param name="newParent">Le parent accrocher.</param>
    /// <param name="_posInWorld">La position en matrice locale.</param>
    /// <param name="_LookAtPoint">Le vecteur LookAt.</param>
    public void AddImpactDecal(Transform newParent, Vector3 _posInWorld, Vector3 _LookAtPoint)
    {
        // A hit on a doorTp object or with a null parent places nothing. Otherwise the pool head,
        // which is the least recently used decal, is placed and moved to the back.
        if (newParent != null)
        {
            if (newParent.GetComponent<doorTp>())
            {
                return;
            }
            else if (impactWeapList != null && impactWeapList.Count > 0)
            {
                // The head is either never used or used longest ago, because every placed decal is
                // appended at the end.
                var dec = impactWeapList[0];
                // A head that was destroyed, or that has lost its children, is dropped. This call
                // then returns without placing anything, so that hit shows no decal.
                if (dec == null || dec.transform.childCount == 0)
                {
                    impactWeapList.RemoveRange(0, 1);
                    // Refills only when the pool falls below 10. For example, at 9 entries 5 new
                    // ones are inserted at the front, giving 14.
                    if (impactWeapList.Count < 10)
                    {
                        int ajustementLenght = 5;
                        for (int i = 0; i < ajustementLenght; i++)
                        {
                            //--- Ajout du prefab.
                            var currentLoop = Instantiate(wpDecal[(int)p_wp], gameObject.transform);

                            //--- Ajout du decalInfo.
                            DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                            newScriptDecal.Duration = 5f;
                            newScriptDecal.name = "ImpactDecal";

                            //--- Ajout dans la liste container.
                            newScriptDecal.Init(impactWeapList.Count);
                            // Inserting at the front makes the new idle decals the next to be
                            // used, ahead of the older ones.
                            impactWeapList.Insert(0, newScriptDecal);
                        }
                    }
                    return;
                }
                else if (dec.Timer > 0)
                {
                    // A head with Timer above zero is treated as still showing. Five fresh decals
                    // go to the front so the visible one is not moved; with 20 busy entries the
                    // pool becomes 25.
                    int ajustementLenght = 5;
                    for (int i = 0; i < ajustementLenght; i++)
                    {
                        //--- Ajout du prefab.
                        var currentLoop = Instantiate(wpDecal[(int)p_wp], gameObject.transform);

                        //--- Ajout du decalInfo.
                        DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                        newScriptDecal.Duration = 5f;
                        newScriptDecal.name = "ImpactDecal";

                        //--- Ajout dans la liste container.
                        newScriptDecal.Init(impactWeapList.Count);
                        impactWeapList.Insert(0, newScriptDecal);
                    }
                    // Picks up the newest fresh decal so the busy one stays where it is.
                    dec = impactWeapList[0];
                }

                // After placement the decal goes to the end of the queue; Remove finds it at the
                // front, so the move only rotates the list.
                dec.SetInWorld(newParent, _posInWorld, _LookAtPoint);
                impactWeapList.Remove(dec);
                impactWeapList.Add(dec);
            }
        }
    }

    /// <summary>
    /// Ajoute un impact d'explosion.
    /// </summary>
    /// <param name="newParent">Le parent accrocher.</param>
    /// <param name="_posInWorld">La position en matrice locale.</param>
    /// <param name="_LookAtPoint">Le vecteur LookAt.</param>
    public void AddExploDecal(Transform newParent, Vector3 _posInWorld, Vector3 _LookAtPoint)
    {
        if (newParent != null)
        {
            if (newParent.GetComponent<doorTp>())
            {
                return;
            }
            else if (impactExplList != null && impactExplList.Count > 0)
            {
                // Same queue as AddImpactDecal, but a null head is replaced within this call
                // instead of ending it, so an explosion always places a decal once the pool has
                // entries.
                var dec = impactExplList[0];
                // A decal destroyed with the object it was stuck to is dropped and replaced as a
                // busy one is; the pool grows by 10 instead of 5 when its head is still showing.
                if (dec == null)
                    impactExplList.RemoveAt(0);
                if (dec == null || dec.Timer > 0)
                {
                    int ajustementLenght = 10;
                    for (int i = 0; i < ajustementLenght; i++)
                    {
                        //--- Ajout du prefab.
                        var currentLoop = Instantiate(impacteExplosion, gameObject.transform);

                        //--- Ajout du decalInfo.
                        DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                        newScriptDecal.Duration = 5f;
                        newScriptDecal.name = "ImpactDecal";

                        //--- Ajout dans la liste container.
                        newScriptDecal.Init(impactExplList.Count);
                        // Ten clones of impacteExplosion are inserted at the front, so a removed
                        // null head is followed by 10 new entries.
                        impactExplList.Insert(0, newScriptDecal);
                    }
                    dec = impactExplList[0];
                }

                // Placed, then rotated to the back, as for weapon decals.
                dec.SetInWorld(newParent, _posInWorld, _LookAtPoint);
                impactExplList.Remove(dec);
                impactExplList.Add(dec);
            }
        }
    }

    /// <summary>
    /// Ajoute une impacte de sang.
    /// </summary>
    /// <param name="newParent">Le parent, impérativement une instance du monstre.</param>
    /// <param name="_posInWorld">Point de contact.</param>
    /// <param name="_LookAtPoint">Vecteur normal.</param>
    public void AddBloodDecal(Transform newParent, Vector3 _posInWorld, Vector3 _LookAtPoint)
    {
        if (newParent != null)
        {
            if (newParent.GetComponent<doorTp>())
            {
                return;
            }
            else if (impactBlooList != null && impactBlooList.Count > 0)
            {
                // Same queue scheme as AddImpactDecal, except that regrowth spreads the blood
                // variants over each batch of 5.
                var dec = impactBlooList[0];
                // A dropped head ends this call without placing blood; refill happens only below
                // 10 entries.
                if (dec == null || dec.transform.childCount == 0)
                {
                    impactBlooList.RemoveRange(0, 1);
                    if (impactBlooList.Count < 10)
                    {
                        int ajustementLenght = 5;
                        for (int i = 0; i < ajustementLenght; i++)
                        {
                            // Choix de la variation.
                            int idVariation = (i * bloodOnWorld.Length / ajustementLenght) % bloodOnWorld.Length;
                            // With 3 variants and a batch of 5, i*3/5 gives 0, 0, 1, 1, 2, so two
                            // of each of the first two variants and one of the third.
                            if (idVariation < bloodOnWorld.Length && bloodOnWorld[idVariation] != null)
                            {
                                //--- Ajout du prefab.
                                var currentLoop = Instantiate(bloodOnWorld[idVariation], gameObject.transform);

                                //--- Ajout du decalInfo.
                                DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                                newScriptDecal.Duration = BloodTime;
                                newScriptDecal.name = "ImpactDecal";

                                //--- Ajout dans la liste container.
                                newScriptDecal.Init(impactBlooList.Count);
                                // Unlike InitDecalSystem, regrowth inserts at the front in order,
                                // with no shuffling.
                                impactBlooList.Insert(0, newScriptDecal);
                            }
                        }
                    }
                    return;
                }
                else if (dec.Timer > 0)
                {
                    int ajustementLenght = 5;
                    for (int i = 0; i < ajustementLenght; i++)
                    {
                        // Choix de la variation.
                        int idVariation = (i * bloodOnWorld.Length / ajustementLenght) % bloodOnWorld.Length;
                        if (idVariation < bloodOnWorld.Length && bloodOnWorld[idVariation] != null)
                        {
                            //--- Ajout du prefab.
                            var currentLoop = Instantiate(bloodOnWorld[idVariation], gameObject.transform);

                            //--- Ajout du decalInfo.
                            DecalInfo newScriptDecal = currentLoop.AddComponent<DecalInfo>();
                            newScriptDecal.Duration = BloodTime;
                            newScriptDecal.name = "ImpactDecal";

                            //--- Ajout dans la liste container.
                            newScriptDecal.Init(impactBlooList.Count);
                            impactBlooList.Insert(0, newScriptDecal);
                        }
                    }
                    dec = impactBlooList[0];
                }

                // The scale is drawn again from the stored original each time, so reuse never
                // compounds it. For example, an original x of 2 becomes a value between 1 and 3.
                Vector3 sca = Vector3.one;
                // The size comes from the decal's first child, so blood prefabs must keep their
                // visual as child 0; its first size is kept, so a reuse does not scale it again.
                if (dec != null && dec.transform != null && dec.transform.childCount > 0 && !bloodScale.TryGetValue(dec, out sca))
                    sca = bloodScale[dec] = dec.transform.GetChild(0).localScale;
                // Only x and z vary, each by a factor between 0.5 and 1.5; y keeps the prefab's
                // value.
                sca.x *= Random.Range(0.5f, 1.5f);
                sca.z *= Random.Range(0.5f, 1.5f);
                dec.transform.GetChild(0).localScale = sca;

                // Placed at the contact point facing _LookAtPoint, then moved to the back of the
                // queue.
                dec.SetInWorld(newParent, _posInWorld, _LookAtPoint);
                impactBlooList.Remove(dec);
                impactBlooList.Add(dec);
            }
        }
    }

    //--- Gestion du type d'impact:
    private Assets.ItemDictionary.TypePrimary_Weapon p_wp;
    /// <summary>
    /// Duration given to every blood decal, four times the 5 used for weapon and explosion decals.
    /// </summary>
    private float BloodTime = 20f;
    private List<DecalInfo> impactWeapList;
    private List<DecalInfo> impactExplList;
    private List<DecalInfo> impactBlooList;
    /// <summary>
    /// Maps each blood decal to the child-0 scale it had on its first use, so the random stretch
    /// always starts from the prefab's size. Entries are never removed here.
    /// </summary>
    private Dictionary<DecalInfo, Vector3> bloodScale = new Dictionary<DecalInfo, Vector3>();

    //--- decal sur les surface touchés par une arme.
    private GameObject[] wpDecal;
    #endregion

    #region GestionManager

    #region ParticleSystem

    /// <summary>
    /// Retourne un particleSystem en jeux, prêt à être utilisé.
    /// </summary>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <param name="_parent">Attacher ce particul à un Parent.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject InitParticleObject(EmiterType _emitterName, Transform _parent)
    {
        // A slot that is still null, such as a shot slot before any weapon overload ran, gives
        // null instead of a spawn.
        if (!ProtecEmitContainer(_emitterName))
        {
            return null;
        }

        GameObject particleObject;
        if (_parent == null)
        {
            // Without a parent, the effect takes the position and rotation stored on the prefab.
            particleObject = Instantiate(emit[(int)_emitterName]);
        }
        else
        {
            // With a parent, the effect spawns at the parent's position and rotation.
            particleObject = Instantiate(emit[(int)_emitterName], _parent.position, _parent.rotation, _parent);
        }

        return ParticleToInit(particleObject, _emitterName);
    }
    /// <summary>
    /// Retourne un particleSystem en jeux, prêt à être utilisé.
    /// </summary>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <param name="_position"></param>
    /// <param name="_parent">Attacher ce particul à un Parent.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject InitParticleObject(EmiterType _emitterName, Vector3 _position, Transform _parent)
    {
        if (!ProtecEmitContainer(_emitterName))
        {
            return null;
        }

        GameObject particleObject;
        if (_parent == null)
        {
            // Without a parent, the prefab's own rotation is used at the given position.
            particleObject = Instantiate(emit[(int)_emitterName], _position, emit[(int)_emitterName].transform.rotation);
        }
        else
        {
            // With a parent, the given position is treated as a world position and the parent's
            // rotation replaces the prefab's.
            particleObject = Instantiate(emit[(int)_emitterName], _position, _parent.rotation, _parent);
        }

        return ParticleToInit(particleObject, _emitterName);
    }
    /// <summary>
    /// Retourne un particleSystem en jeux, prêt à être utilisé.
    /// </summary>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <param name="_position"></param>
    /// <param name="_parent">Attacher ce particul à un Parent.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject InitParticleObject(EmiterType _emitterName, Vector3 _position, Quaternion _rotation, Transform _parent)
    {
        if (!ProtecEmitContainer(_emitterName))
        {
            return null;
        }

        GameObject particleObject;
        if (_parent == null)
        {
            // Same as above, but the caller fixes the rotation in both cases.
            particleObject = Instantiate(emit[(int)_emitterName], _position, _rotation);
        }
        else
        {
            particleObject = Instantiate(emit[(int)_emitterName], _position, _rotation, _parent);
        }

        return ParticleToInit(particleObject, _emitterName);
    }

    /// <summary>
    /// Retourne le ParticleSystem en jeux, avec les valeur d'origine définit dans le GfxManager(Singelton et prefab).
    /// </summary>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject GetRefParticleObject(EmiterType _emitterName)
    {
        // Returns the stored prefab without instantiating it. For the shot, trail and impact slots
        // this is whatever the last weapon overload selected, and a slot never filled gives null.
        return emit[(int)_emitterName];
    }

    /// <summary>
    /// Retourne un particleSystem en jeux, prêt à être utilisé.
    /// </summary>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <param name="_parent">Attacher ce particul à un Parent.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon _actualWeapon, EmiterType _emitterName, Transform _parent)
    {
        // Writes the weapon's prefab into the requested emit slot, then spawns from that slot like
        // the two-argument overload. The write is permanent, so later plain calls and
        // GetRefParticleObject see this weapon's prefab.
        switch (_emitterName)
        {
            case EmiterType.CANON_SHOOT:
                switch (_actualWeapon)
                {
                    case Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle:
                        emit[(int)EmiterType.CANON_SHOOT] = war_canon_shoot;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.LaserGun:
                        emit[(int)EmiterType.CANON_SHOOT] = wlg_canon_shoot;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Machinegun:
                        emit[(int)EmiterType.CANON_SHOOT] = wmg_canon_shoot;
                        break;
                    // SemiAutoRifle takes the wrg_ (RailGun) prefabs in every branch of this
                    // switch.
                    case Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle:
                        emit[(int)EmiterType.CANON_SHOOT] = wrg_canon_shoot;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Shotgun:
                        emit[(int)EmiterType.CANON_SHOOT] = wsh_canon_shoot;
                        break;
                    // A weapon with no case leaves the slot holding the last prefab written, so it
                    // spawns another weapon's effect or null.
                    default:
                        break;
                }
                break;
            case EmiterType.CANON_TRAIL_DEFAULT:
                switch (_actualWeapon)
                {
                    case Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle:
                        emit[(int)EmiterType.CANON_TRAIL_DEFAULT] = war_canon_trail_default;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.LaserGun:
                        emit[(int)EmiterType.CANON_TRAIL_DEFAULT] = wlg_canon_trail_default;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Machinegun:
                        emit[(int)EmiterType.CANON_TRAIL_DEFAULT] = wmg_canon_trail_default;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle:
                        emit[(int)EmiterType.CANON_TRAIL_DEFAULT] = wrg_canon_trail_default;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Shotgun:
                        emit[(int)EmiterType.CANON_TRAIL_DEFAULT] = wsh_canon_trail_default;
                        break;
                    default:
                        break;
                }
                break;
            case EmiterType.CANON_TRAIL_BURN:
                switch (_actualWeapon)
                {
                    case Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle:
                        emit[(int)EmiterType.CANON_TRAIL_BURN] = war_canon_trail_burn;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.LaserGun:
                        emit[(int)EmiterType.CANON_TRAIL_BURN] = wlg_canon_trail_burn;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Machinegun:
                        emit[(int)EmiterType.CANON_TRAIL_BURN] = wmg_canon_trail_burn;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle:
                        emit[(int)EmiterType.CANON_TRAIL_BURN] = wrg_canon_trail_burn;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Shotgun:
                        emit[(int)EmiterType.CANON_TRAIL_BURN] = wsh_canon_trail_burn;
                        break;
                    default:
                        break;
                }
                break;
            case EmiterType.CANON_TRAIL_FROZEN:
                switch (_actualWeapon)
                {
                    case Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle:
                        emit[(int)EmiterType.CANON_TRAIL_FROZEN] = war_canon_trail_frozen;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.LaserGun:
                        emit[(int)EmiterType.CANON_TRAIL_FROZEN] = wlg_canon_trail_frozen;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Machinegun:
                        emit[(int)EmiterType.CANON_TRAIL_FROZEN] = wmg_canon_trail_frozen;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle:
                        emit[(int)EmiterType.CANON_TRAIL_FROZEN] = wrg_canon_trail_frozen;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Shotgun:
                        emit[(int)EmiterType.CANON_TRAIL_FROZEN] = wsh_canon_trail_frozen;
                        break;
                    default:
                        break;
                }
                break;
            case EmiterType.CANON_TRAIL_ELECTRIC:
                switch (_actualWeapon)
                {
                    case Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle:
                        emit[(int)EmiterType.CANON_TRAIL_ELECTRIC] = war_canon_trail_electric;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.LaserGun:
                        emit[(int)EmiterType.CANON_TRAIL_ELECTRIC] = wlg_canon_trail_electric;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Machinegun:
                        emit[(int)EmiterType.CANON_TRAIL_ELECTRIC] = wmg_canon_trail_electric;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle:
                        emit[(int)EmiterType.CANON_TRAIL_ELECTRIC] = wrg_canon_trail_electric;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Shotgun:
                        emit[(int)EmiterType.CANON_TRAIL_ELECTRIC] = wsh_canon_trail_electric;
                        break;
                    default:
                        break;
                }
                break;
            case EmiterType.BULLET_IMPACT:
                switch (_actualWeapon)
                {
                    case Assets.ItemDictionary.TypePrimary_Weapon.AssaultRifle:
                        emit[(int)EmiterType.BULLET_IMPACT] = war_bullet_impact;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.LaserGun:
                        emit[(int)EmiterType.BULLET_IMPACT] = wlg_bullet_impact;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Machinegun:
                        emit[(int)EmiterType.BULLET_IMPACT] = wmg_bullet_impact;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.SemiAutoRifle:
                        emit[(int)EmiterType.BULLET_IMPACT] = wrg_bullet_impact;
                        break;
                    case Assets.ItemDictionary.TypePrimary_Weapon.Shotgun:
                        emit[(int)EmiterType.BULLET_IMPACT] = wsh_bullet_impact;
                        break;
                    default:
                        break;
                }
                break;
            // Other effect types are spawned from emit as Awake set them.
            default:
                break;
        }

        GameObject particleObject;
        if (_parent == null)
        {
            particleObject = Instantiate(emit[(int)_emitterName]);
        }
        else
        {
            particleObject = Instantiate(emit[(int)_emitterName], _parent.position, _parent.rotation, _parent);
        }

        return ParticleToInit(particleObject, _emitterName);
    }

    /// <summary>
    /// Retourne un particleSystem en jeux, prêt à être utilisé.
    /// </summary>
    /// <param name="_actualSecondary"></param>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <param name="_parent">Attacher ce particul à un Parent.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject InitParticleObject(Assets.ItemDictionary.TypeSecondary_Weapon _actualSecondary, EmiterType _emitterName, Transform _parent)
    {
        // Only CANON_SHOOT depends on the secondary weapon; any other effect type uses the slot as
        // it stands.
        switch (_emitterName)
        {
            case EmiterType.CANON_SHOOT:
                switch (_actualSecondary)
                {
                    case Assets.ItemDictionary.TypeSecondary_Weapon.Bumper:
                        emit[(int)EmiterType.CANON_SHOOT] = mbp_canon_shoot;
                        break;
                    case Assets.ItemDictionary.TypeSecondary_Weapon.FlameThrower:
                        emit[(int)EmiterType.CANON_SHOOT] = mft_canon_shoot;
                        break;
                    case Assets.ItemDictionary.TypeSecondary_Weapon.GrenadeLauncher:
                        emit[(int)EmiterType.CANON_SHOOT] = mgl_canon_shoot;
                        break;
                    case Assets.ItemDictionary.TypeSecondary_Weapon.RocketLauncher:
                        emit[(int)EmiterType.CANON_SHOOT] = mrl_canon_shoot;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }


        GameObject particleObject;
        if (_parent == null)
        {
            particleObject = Instantiate(emit[(int)_emitterName]);
        }
        else
        {
            particleObject = Instantiate(emit[(int)_emitterName], _parent.position, _parent.rotation, _parent);
        }

        return ParticleToInit(particleObject, _emitterName);
    }

    /// <summary>
    /// Retourne un particleSystem en jeux, prêt à être utilisé.
    /// </summary>
    /// <param name="_emitterName">Choix du ParticleSystem souhaité.</param>
    /// <param name="_parent">Attacher ce particul à un Parent.</param>
    /// <returns>Retourne un gameObject s'il existe bien, sinon null.</returns>
    public GameObject InitParticleObject(MonsterType _monsterType, EmiterType _emitterName, Transform _parent)
    {
        GameObject particleObject;
        if (_parent == null)
        {
            particleObject = Instantiate(emit[(int)_emitterName]);
        }
        else
        {
            particleObject = Instantiate(emit[(int)_emitterName], _parent.position, _parent.rotation, _parent);
        }

        return ParticleToInit(particleObject, _emitterName);
    }

    /// <summary>
    /// Only the three plain InitParticleObject overloads call this check before instantiating.
    /// </summary>
    bool ProtecEmitContainer(EmiterType _emitterName)
    {
        if (emit[(int)_emitterName] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Transforme temporairement un prefab en instance de particleSystem.
    /// </summary>
    /// <param name="_emiter">Le prefab à changer temporairement.</param>
    /// <param name="_emitterName"></param>
    /// <returns></returns>
    GameObject ParticleToInit(GameObject _emiter, EmiterType _emitterName)
    {
        // The clone is renamed to its effect type, which replaces the "(Clone)" suffix Unity adds.
        _emiter.name = _emitterName.ToString();
        // An object with no ParticleSystem in its children is destroyed and null is returned.
        if (_emiter.GetComponentInChildren<ParticleSystem>() == null)
        {
            Destroy(_emiter);
            return null;
        }
        return _emiter;
    }

    /// <summary>
    /// Play a particleObject.
    /// </summary>
    /// <param name="_particleObject"></param>
    public void PlayParticleEmitter(GameObject _particleObject)
    {
        // Objects with no ParticleSystem anywhere below them are ignored.
        if (_particleObject == null || _particleObject.GetComponentInChildren<ParticleSystem>() == null)
        {
            return;
        }

        // Starts every active ParticleSystem in the object's hierarchy, not only the root one.
        ParticleSystem[] _psList = _particleObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var _particleSys in _psList)
        {
            if (_particleSys != null)
            {
                _particleSys.Play();
            }
        }
    }

    /// <summary>
    /// Unlike InitParticleObject, this returns nothing, so the caller cannot stop or destroy the
    /// effect.
    /// </summary>
    public void SpawnParticleEmitter(EmiterType _emitterName, Vector3 _position, Quaternion _rotation, GameObject _parent = null)
    {
        // An unset slot spawns nothing.
        if (emit[(int)_emitterName] == null)
        {
            return;
        }

        GameObject particleObject;
        if (_parent == null)
        {
            // Instantiate with a null parent places the effect at the root of the scene.
            particleObject = Instantiate(emit[(int)_emitterName], _position, _rotation, null);
        }
        else
        {
            particleObject = Instantiate(emit[(int)_emitterName], _position, _rotation, _parent.transform);
        }

        if (particleObject.GetComponentInChildren<ParticleSystem>() == null)
        {
            return;
        }
    }

    /// <summary>
    /// Destroy a particleObject.
    /// </summary>
    /// <param name="_particleObject"></param>
    /// <param name="_instantDestroy">Destroy instantly, no wait end of this effect</param>
    public void DestroyParticleEmitter(GameObject _particleObject, bool _instantDestroy = false)
    {
        if (_particleObject == null || _particleObject.GetComponentInChildren<ParticleSystem>() == null)
        {
            return;
        }
        ParticleSystem[] _psList = _particleObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var _particleSys in _psList)
        {
            if (_particleSys != null)
            {
                // Each system stops emitting before it is destroyed, so particles already alive
                // can finish when the destroy is delayed.
                _particleSys.Stop();
                // Detaching lets each system outlive the object that carried it, for example a
                // weapon or a Living destroyed right after this call.
                _particleSys.gameObject.transform.parent = null;
                if (_instantDestroy)
                {
                    Destroy(_particleSys.gameObject);
                }
                else
                {
                    // The delay is main.duration, the length of one emission cycle, counted from
                    // this call.
                    Destroy(_particleSys.gameObject, _particleSys.main.duration);
                }
            }
        }
    }
    #endregion

    #region ElecPart

    /// <summary>
    /// Queue of arc objects that AddElecTrail draws from; an arc whose TrailElec has fTimer above
    /// zero at the head counts as busy.
    /// </summary>
    private List<GameObject> elecTrailList;
    /// <summary>
    /// Hands the head of the arc pool to the two Livings and moves it to the back, so the oldest arc
    /// is reused first.
    /// </summary>
    public void AddElecTrail(Living liv1, Living liv2)
    {
        // Does nothing until Awake has created the list.
        if (elecTrailList != null)
        {
            // An empty pool gets one idle arc so that the head below always exists.
            if (elecTrailList.Count == 0)
            {
                var elecTrailLoop = Instantiate(elecTrail, gameObject.transform);

                // Init time : 
                TrailElec trail = elecTrailLoop.GetComponent<TrailElec>();
                if (trail != null)
                {
                    trail.fTimer = 0;
                }

                elecTrailList.Add(elecTrailLoop);
                elecTrailLoop.SetActive(false);
            }

            // Init values :
            var particule = elecTrailList[0].GetComponent<TrailElec>();
            // An arc without a TrailElec is neither initialised nor rotated, so it stays at the
            // head.
            if (particule != null)
            {
                // Si le décal elec est déjà réservé, on vient en créer de nouveaux pour palier le manque prévu :
                if (particule.fTimer > 0 && elecTrail != null)
                {
                    // Five new idle arcs go to the front, so the busy one keeps running; with 20
                    // busy arcs the pool grows to 25.
                    int ajustementLenght = 5;
                    for (int i = 0; i < ajustementLenght; i++)
                    {
                        var elecTrailLoop = Instantiate(elecTrail, gameObject.transform);

                        // Init time : 
                        TrailElec trail = elecTrailLoop.GetComponent<TrailElec>();
                        if (trail != null)
                        {
                            trail.fTimer = 0;
                        }

                        elecTrailList.Insert(0, elecTrailLoop);
                        elecTrailLoop.SetActive(false);
                    }
                    // The newest idle arc becomes the one to use.
                    particule = elecTrailList[0].GetComponent<TrailElec>();
                }
                if (particule != null)
                {
                    // Initialises the arc with the two Livings; the arc is left inactive here.
                    particule.Init(liv1, liv2);
                    // Moving the used arc to the end keeps the queue ordered from least to most
                    // recently used.
                    elecTrailList.Remove(particule.gameObject);
                    elecTrailList.Add(particule.gameObject);
                }
            }
        }
    }
    #endregion
    #endregion
}
