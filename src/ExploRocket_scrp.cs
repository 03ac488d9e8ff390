/*
 * Rocket projectile. initRocket sets its damage, owner weapon and forward velocity. Its first
 * collision with an impactable layer sets off an area explosion, which records on the owner
 * whether anything was hit and then destroys the rocket.
 */
using UnityEngine;

public class ExploRocket_scrp : MonoBehaviour
{
    [SerializeField]
    private float fForceExplode;
    [SerializeField]
    private float fRangeExplode;
    [SerializeField]
    private float fDamage;
    
    //particule d'explosion
    public GameObject particlExplo;
    public RocketLauncher_scrp weaponMother;
    //Proprietes
    private float MoveSpeed;

    /// <summary>
    /// Must be called right after spawning, because weaponMother is read on every collision; the
    /// inspector fDamage is replaced here.
    /// </summary>
    public void initRocket(float _fSpeed, float _fDamage, RocketLauncher_scrp _weaponMother)
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        fDamage = _fDamage;
        weaponMother = _weaponMother;
        rb.velocity = transform.forward * _fSpeed;
    }


    //Explode on impact
    void OnCollisionEnter(Collision col)
    {
        // GetMask of the layer's name yields that layer's single bit, which is tested against the
        // owner's mask.
        if ((LayerMask.GetMask(LayerMask.LayerToName(col.gameObject.layer)) & weaponMother.wp_base.maskImpactable) != 0)
        {
            Explosion();
        }
    }

    void Explosion()
    {
        weaponMother.wp_base.isHitShoot = PassifUtility.Explosion(transform.position, fRangeExplode, fForceExplode, fDamage);
        if (weaponMother.wp_base.isHitShoot)
        {
            NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", false);
        }
        Destroy(this.gameObject);
    }
    void Update()
    {
    }
}
