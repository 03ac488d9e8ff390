/*
 * Static helpers that let any object apply effects to Living targets: area explosions, timed burn,
 * slow and damage-taken effects, and direct impulses. Init has to run before Explosion or
 * InstanciateDeathBlood. It caches the first two children of the explosion particle template and
 * loads the death-blood prefab into static fields. Explosion clones the first child, and
 * ExploScaler reads the second as its large-radius reference. Each effect method returns whether
 * it acted, except Explosion, which reports whether anyone other than the player was hit.
 */
using UnityEngine;

/// <summary>
/// Class qui permet a Living, Weapon, Pickups (enfin n'importe quel GameObject) d'utiliser des fonctions d'effet sur les Living simplement.
/// </summary>
public static class PassifUtility
{
    #region variables
    static GameObject[] emit;
    static GameObject bloodEmitter;
    #endregion
    #region Methode de base
    public static bool Init()
    {
        GameObject curGo = GFXManager.Instance.GetRefParticleObject(GFXManager.EmiterType.EXPLOSION);
        if (curGo != null)
        {
            // Both children are needed, one to clone and one as the scaling reference. With fewer
            // than two, emit stays unset.
            if (curGo.transform.childCount >= 2)
            {
                emit = new GameObject[2];
                emit[0] = curGo.transform.GetChild(0).gameObject;
                emit[1] = curGo.transform.GetChild(1).gameObject;
            }
        }
        bloodEmitter = Resources.Load("DeathEmitter/DeathBloodEmitter") as GameObject;

        return true;
    }
    #endregion
    #region Methode d'auxilliaire
    public static bool InstanciateDeathBlood(Vector3 position)
    {
        //instantiate
        GameObject vfxBlood = GameObject.Instantiate(bloodEmitter);
        DurationLife dd = vfxBlood.AddComponent<DurationLife>();
        dd.fDurationLife = 0.25f;
        vfxBlood.transform.position = position;

        return true;
    }
    #endregion
    #region Methode d'effets
    /// <summary>
    /// Créer une explosion
    /// </summary>
    /// <param name="_center"></param>
    /// <param name="_raduisExplo"></param>
    /// <param name="_forceExplo"></param>
    /// <returns></returns>
    public static bool Explosion(Vector3 _center, float _raduisExplo = 3f, float _forceExplo = 30f, float _damageOnCenter = 20f)
    {
        // Every Rigidbody in the scene is scanned on each call, so the cost grows with the number
        // of physics objects.
        Rigidbody[] AllRigidbody = GameObject.FindObjectsOfType<Rigidbody>();
        Living liv;
        bool hitNonPlayer = false;
        foreach (Rigidbody rigid in AllRigidbody) //Parcourt tous les objets qui ont un rigidbody dans la scene
        {
            Vector3 direction = rigid.transform.position - _center;
            float dist = direction.magnitude;
            // Only bodies strictly inside the radius and off the Weakness layer are affected. A
            // body exactly at the radius is skipped.
            if ((dist < _raduisExplo) && rigid.transform.gameObject.layer != LayerMask.NameToLayer("Weakness"))
            {
                Collider coll = rigid.GetComponentInParent<Collider>();
                // The factor falls linearly from 1 at the center to 0 at the edge. With radius 3
                // and distance 1.5 it is 0.5.
                float factorDist = 1f - dist / _raduisExplo;
                liv = rigid.GetComponentInParent<Living>();
                if (liv != null)
                {
                    Impact_Info imp = new Impact_Info()
                    {
                        impacted = liv.gameObject,
                        direction = coll.ClosestPoint(_center) - _center,
                        posInWorld = coll.ClosestPoint(_center),
                        normal = Vector3.zero
                    };

                    // Damage goes from a tenth of the center damage up to the full value. With the
                    // default 20 and a factor of 0.5, this is 2 + 0.5 × 18 = 11.
                    liv.takeDamage(Mathf.Lerp(_damageOnCenter * 0.1f, _damageOnCenter, factorDist), null, imp, false, true); //Inflige des degats
                    // The impulse also scales with the factor, so the default force of 30 at a
                    // factor of 0.5 pushes with 15.
                    liv.AddForce((rigid.transform.position - _center).normalized * _forceExplo * factorDist, ForceMode.Impulse); //Pousse
                    if (liv.transform.tag != "Player") //Si ce n'est pas le joueur qui est touché
                    {
                        hitNonPlayer = true;
                    }
                }
                // Props take the scaled force and damage themselves. Any other body in range gets
                // the engine's explosion force instead, so a Living without a Prop is pushed
                // twice.
                Prop prop = rigid.GetComponentInParent<Prop>();
                if (prop != null)
                {
                    prop.takeDamage((rigid.transform.position - _center).normalized * _forceExplo * factorDist, coll.ClosestPoint(_center), Mathf.Lerp(_damageOnCenter * 0.1f, _damageOnCenter, factorDist));
                }
                else
                {
                    rigid.AddExplosionForce(_forceExplo, _center, _raduisExplo);
                }
            }
        }

        //instantiate
        GameObject  go = GameObject.Instantiate(emit[0], GFXManager.Instance.transform);
        go.name = "Explosion_PartSyst";
        go.transform.position = _center;
        ExploScaler(go, _raduisExplo);

        //instantiate sound
        string str = "nade";
        // The integer Random.Range excludes its maximum, so the clip name runs from nade0 to
        // nade4.
        int rand = Random.Range(0, 5);
        str += rand.ToString();
        Obtavik.GameManager.gm.PlaySoundAtPosition(str, _center, -1f, -1f);

        return (hitNonPlayer);
    }
    static void ExploScaler(GameObject emiter, float raduis)
    {
        ParticleSystem curEmiter, startEmiter;
        curEmiter = emiter.GetComponentInChildren<ParticleSystem>();
        startEmiter = emit[1].GetComponentInChildren<ParticleSystem>();
        int minRaduis = 2, maxRaduis = 10;
        if (curEmiter != null)
        {
            // The ratio maps radius 2..10 onto 0..1, so radius 3 gives 0.125. Mathf.Lerp clamps
            // its blend, so radii outside that range use the nearer end.
            float ratio = (raduis - minRaduis) / (maxRaduis - minRaduis);
            ParticleSystem.MainModule mainCur = curEmiter.main;
            ParticleSystem.MainModule mainStart = startEmiter.main;

            // MinMaxCurve is a struct, so each edited curve must be assigned back to the module to
            // take effect.
            ParticleSystem.MinMaxCurve curve = mainCur.startLifetime;
            curve.constantMin = Mathf.Lerp(mainCur.startLifetime.constantMin, mainStart.startLifetime.constantMin, ratio);
            curve.constantMax = Mathf.Lerp(mainCur.startLifetime.constantMax, mainStart.startLifetime.constantMax, ratio);
            mainCur.startLifetime = curve;

            curve = mainCur.startSize;
            curve.constantMin = Mathf.Lerp(mainCur.startSize.constantMin, mainStart.startSize.constantMin, ratio);
            curve.constantMax = Mathf.Lerp(mainCur.startSize.constantMax, mainStart.startSize.constantMax, ratio);
            mainCur.startSize = curve;

            ParticleSystem.Burst[] curBursts = new ParticleSystem.Burst[1];
            ParticleSystem.Burst[] startBursts = new ParticleSystem.Burst[1];
            ParticleSystem.EmissionModule emittCur = curEmiter.emission;

            // Only the first burst is read and written. Its counts are blended toward the
            // reference emitter's first burst and truncated to short.
            emittCur.GetBursts(curBursts);
            startEmiter.emission.GetBursts(startBursts);
            curBursts[0].minCount = (short)Mathf.Lerp(curBursts[0].minCount, startBursts[0].minCount, ratio);
            curBursts[0].maxCount = (short)Mathf.Lerp(curBursts[0].maxCount, startBursts[0].maxCount, ratio);

            emittCur.SetBursts(curBursts);
        }
    }
    /// <summary>
    /// Applique un effet de type burn
    /// </summary>
    /// <param name="_liv"></param>
    /// <param name="_damagePerS"></param>
    /// <param name="_duration"></param>
    /// <returns></returns>
    public static bool BurnLiving(Living _liv, float _damagePerS = 5f, float _duration = 5f)
    {
        if (_liv != null && _damagePerS > 0f)
        {
            // A positive damage-per-second is added as a damage-over-time stat for the given
            // duration.
            Duration_EffectStat statEffect = new Duration_EffectStat(StatIdentifier.DOT, EffectAddMod.Add, TypeEffect.Burning, _damagePerS, _duration);
            statEffect.name = "burnEffect";
            _liv.AddPassif(statEffect);

            return true;
        }
        return false;
    }
    /// <summary>
    /// Appliaue un effet de type slow
    /// </summary>
    /// <param name="_liv"></param>
    /// <param name="_factor"></param>
    /// <param name="_duration"></param>
    /// <returns></returns>
    public static bool FreezLiving(Living _liv, float _factor = -0.2f, float _duration = 5f)
    {
        // The slow factor must be negative, because it is applied as a multiplier on move speed.
        // The default -0.2 is used there.
        if (_liv != null && _factor < 0)
        {
            Duration_EffectStat statEffect = new Duration_EffectStat(
                StatIdentifier.MOVE_SPEED, EffectAddMod.Mult, TypeEffect.Fonzen, _factor, _duration);
            statEffect.name = "frozeEffect";
            _liv.AddPassif(statEffect);

            return true;
        }

        return false;
    }
    /// <summary>
    /// Applique un effet de type Electrify
    /// </summary>
    /// <param name="_liv"></param>
    /// <param name="_damage"></param>
    /// <param name="_duration"></param>
    /// <returns></returns>
    public static bool ElectrifyLiving(Living _liv, float _damage = 2f, float _duration = 5f)
    {
        // The damage must be positive for the effect to be added. The effect itself uses 0.1 as a
        // multiplier on damage taken.
        if (_liv != null && _damage > 0f)
        {
            Duration_EffectStat statEffect = new Duration_EffectStat(
                StatIdentifier.DMG_TAKEN, EffectAddMod.Mult, TypeEffect.Electrify, 0.1f, _duration);
            statEffect.name = "elecEffect";
            _liv.AddPassif(statEffect);

            return true;
        }
        return false;
    }
    /// <summary>
    /// Applique une nouvelle force a un Living
    /// </summary>
    /// <param name="_liv"></param>
    /// <param name="_force"></param>
    /// <param name="_direction"></param>
    /// <returns></returns>
    public static bool PushLiving(Living _liv, float _force, Vector3 _direction)
    {
        if (_liv != null)
        {
            // Because the direction is normalized, only the force sets the size of the impulse. A
            // zero direction gives no push.
            _liv.AddForce(_direction.normalized * _force, ForceMode.Impulse);
            return true;
        }

        return false;
    }
    #endregion
}
