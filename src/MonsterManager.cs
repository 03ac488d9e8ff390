/*
 * Rolls each monster's mutation from four weighted percentages, then applies it: emission and glow
 * colour, scale, stat mutations recorded on the monster, and a texture chosen by the monster's
 * concrete class. Awake must run before SetMonsterPassif, because it fills the texture table that
 * non-normal mutations read. After mutating, SetMonsterPassif recomputes the body extents and
 * stacks life and damage mutations from the current level index. Monster.GetMutationColor reads
 * these colour fields back.
 */
using UnityEngine;
using System;

public class MonsterManager : MonoBehaviour
{
    [HideInInspector]
    public GameObject CancerPrefab;

    [SerializeField]
    public Color normalMutationColor = Color.white;
    [SerializeField]
    public Color speedMutationColor = Color.green;
    [SerializeField]
    public Color LifeMutationColor = Color.blue;
    [SerializeField]
    public Color explodeMutationColor = Color.red;

    [Range(0, 100)]
    [SerializeField]
    int normalPct = 40;
    [Range(0, 100)]
    [SerializeField]
    int speedPct = 20;
    [Range(0, 100)]
    [SerializeField]
    int lifePct = 20;
    [Range(0, 100)]
    [SerializeField]
    int explodePct = 20;

    /// <summary>
    /// Rows are MonsterType values 0 to 3 and columns are MPassifType values 1 to 3, so every
    /// lookup subtracts one from the passif value.
    /// </summary>
    public Texture2D[,] monsterMutationTex = new Texture2D[4, 3];

    public void Awake()
    {
        for (int i = 0; i < 4; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                // The resource name is the two enum names lowercased and joined with nothing
                // between them, loaded from the MonsterMutationTex folder. A missing file leaves
                // null in that cell and is only logged.
                string name = ((MonsterType)(i)).ToString().ToLower() + ((MPassifType)(j + 1)).ToString().ToLower();
                monsterMutationTex[i, j] = Resources.Load("MonsterMutationTex/" + name) as Texture2D;
                if (monsterMutationTex[i, j] == null)
                    Debug.Log("Failure load mutation Texture with : " + name);
            }
        }
    }

    // Use this for initialization
    public void Start()
    {

    }

    public void MutateMonster(Monster m)
    {
        // Integer Random.Range excludes its maximum. With the default weights 40/20/20/20, lot
        // lies in 0..99: 0-39 gives NORMAL, 40-59 SPEED, 60-79 LIFE and 80-99 EXPLODE. If all four
        // weights are zero, Range(0, 0) returns 0, every test fails, and the monster gets EXPLODE.
        int lot = UnityEngine.Random.Range(0, normalPct + speedPct + lifePct + explodePct);

        if (lot < normalPct)
            SetMonsterPassif(m, MPassifType.NORMAL);
        else if (lot < normalPct + speedPct)
            SetMonsterPassif(m, MPassifType.SPEED);
        else if (lot < normalPct + speedPct + lifePct)
            SetMonsterPassif(m, MPassifType.LIFE);
        else
            SetMonsterPassif(m, MPassifType.EXPLODE);
    }

    public void SetMonsterPassif(Monster m, MPassifType mType)
    {
        Material material = null;
        MeshRenderer meshRen = m.GetComponentInChildren<MeshRenderer>();
        SkinnedMeshRenderer skinRen = m.GetComponentInChildren<SkinnedMeshRenderer>();

        // A MeshRenderer takes precedence over a SkinnedMeshRenderer. Reading .material gives this
        // renderer its own material instance, so tinting it leaves other monsters that share the
        // asset unchanged.
        if (meshRen != null)
            material = meshRen.material;
        else if (skinRen != null)
            material = skinRen.material;

        m.mutationType = mType;
        switch (m.mutationType)
        {
            case MPassifType.NORMAL:
                MutateNormal(m, material);
                break;
            case MPassifType.SPEED:
                MutateSpeed(m, material);
                break;
            case MPassifType.LIFE:
                MutateStrengh(m, material);
                break;
            case MPassifType.EXPLODE:
                MutateExplode(m, material);
                break;
        }

        // NORMAL keeps its existing texture. Other mutations pick a texture by concrete class
        // rather than by m.mType, and monsters of any other class get no new texture.
        if (m.mutationType != MPassifType.NORMAL)
        {
            string name = monsterMutationTex[(int)m.mType, (int)m.mutationType - 1].name;
            // generation des différent type de materials
            if (m is Cancer2)
                material.SetTexture("_MainTex", monsterMutationTex[(int)MonsterType.CANCER, (int)m.mutationType - 1]);
            else if (m is FlyingMonster)
                material.SetTexture("_MainTex", monsterMutationTex[(int)MonsterType.BOUNCER, (int)m.mutationType - 1]);
            else if (m is Turret)
                material.SetTexture("_MainTex", monsterMutationTex[(int)MonsterType.TURRET, (int)m.mutationType - 1]);
            else if (m is Dunkleosteus)
                material.SetTexture("_MainTex", monsterMutationTex[(int)MonsterType.RUSHER, (int)m.mutationType - 1]);
        }

        // This runs after the mutation's scale change because renderer bounds are in world space:
        // a 1.2 scale gives extents 1.2 times larger.
        m.InitExtent();
        AddLevelPassif(m, Obtavik.GameManager.levelIndex);
    }

    public void MutateSpeed(Monster m, Material mat)
    {
        mat.SetColor("_EmissionColor", speedMutationColor);
        SmoothIllumin illum = m.GetComponentInChildren<SmoothIllumin>();
        illum.illuminColor = speedMutationColor;

        m.transform.localScale = Vector3.one * 0.8f;

        // Each AddMutation is both applied and stored in the monster's list, so CancelType can
        // later remove exactly these effects.
        m.AddMutation(StatIdentifier.MOVE_SPEED, EffectAddMod.Mult, 0.5f);
        m.AddMutation(StatIdentifier.FIRE_RATE, EffectAddMod.Mult, 0.7f);
        m.AddMutation(StatIdentifier.RELOADING_TIME, EffectAddMod.Mult, 0.7f);
    }

    public void MutateStrengh(Monster m, Material mat)
    {
        mat.SetColor("_EmissionColor", LifeMutationColor);

        SmoothIllumin illum = m.GetComponentInChildren<SmoothIllumin>();
        illum.illuminColor = LifeMutationColor;

        m.transform.localScale = Vector3.one * 1.2f;

        m.AddMutation(StatIdentifier.MAX_LIFE, EffectAddMod.Mult, 0.5f);
        m.AddMutation(StatIdentifier.MOVE_SPEED, EffectAddMod.Mult, -0.3f);

        m.LifeAtMax();
    }

    public void MutateExplode(Monster m, Material mat)
    {
        mat.SetColor("_EmissionColor", explodeMutationColor);
        SmoothIllumin illum = m.GetComponentInChildren<SmoothIllumin>();
        illum.illuminColor = explodeMutationColor;
    }

    public void MutateNormal(Monster m, Material mat)
    {
        mat.SetColor("_EmissionColor", normalMutationColor);
        SmoothIllumin illum = m.GetComponentInChildren<SmoothIllumin>();
        illum.illuminColor = normalMutationColor;
    }

    /// <summary>
    // Mutaion create by level progression
    /// </summary>
    /// <param name="m"></param>
    /// <param name="level"></param>
    public void AddLevelPassif(Monster m, int level)
    {
        // 1 level bring no change
        level--;
        // A levelIndex of 3 becomes 2, which gives both mutations a factor of 1.0. A levelIndex of
        // 1 returns here with no change.
        if (level == 0)
            return;

        float damageFactor = 0.5f;
        float lifeFactor = 0.5f;

        m.AddMutation(StatIdentifier.MAX_LIFE, EffectAddMod.Mult, level * lifeFactor);
        m.AddMutation(StatIdentifier.DMG_PRIMARY, EffectAddMod.Mult, level * damageFactor);
        // Refilled so the raised maximum starts full, as for life mutants.
        m.LifeAtMax();
    }
    
}
