/*
 * Bouncing grenade. Hitting a Living on an impactable layer explodes it at once. Hitting any other
 * impactable surface starts a fuse that explodes it after fLifeDuration seconds. The explosion
 * records on the owner weapon whether anything was hit, posts OnEnnemyHit when it did, and
 * destroys the grenade.
 */
using UnityEngine;

public class bounce_Bullet : MonoBehaviour
{
    [SerializeField]
    private float fLifeDuration;
    [SerializeField]
    private float fDamage;
    private float fLifeTimer;
    private bool bStartTimer;

    [SerializeField]
    private float fForceExplode = 100f;
    [SerializeField]
    private float fRangeExplode = 8f;

    //particule d'explosion
    public GameObject particlExplo;
    public GrenadeLauncher_scrp weaponMother;

    public void initBullet(float _fDamage, GrenadeLauncher_scrp _weaponMother)
    {
        fDamage = _fDamage;
        weaponMother = _weaponMother;
    }
    void Start()
    {
        bStartTimer = false;
        fLifeTimer = 0;
    }

    void Update()
    {
        if (bStartTimer)
        {
            fLifeTimer += Time.deltaTime;
        }
        // The fuse is checked every frame, even before it starts, so an fLifeDuration of 0 or less
        // explodes the grenade on its first Update.
        if (fLifeTimer >= fLifeDuration)
        {
            Explosion();
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if ((LayerMask.GetMask(LayerMask.LayerToName(col.gameObject.layer)) & weaponMother.wp_base.maskImpactable) != 0)
        {
            Living liv = col.gameObject.GetComponent(typeof(Living)) as Living;

            if (liv != null)
            {
                Explosion();
            }
            else
            {
                // Later bounces only set the flag again; the fuse keeps counting from its first
                // start.
                bStartTimer = true;
            }
        }
    }

    void Explosion()
    {
        weaponMother.wp_base.isHitShoot = PassifUtility.Explosion(transform.position, fRangeExplode, fForceExplode, fDamage);
        if(weaponMother.wp_base.isHitShoot)
        {
            NotificationCenter.Instance.PostNotification(this, "OnEnnemyHit", false);
        }
        Destroy(this.gameObject);
    }
}
