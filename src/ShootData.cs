/*
 * Base shot settings attached to a monster. Start finds the bullet spawn child, falling back to
 * the object itself, and takes the monster's player as target. Shoot scatters the aim point,
 * passes it to the overridable LauchBullet and plays a launch sound. Subclasses choose which
 * bullet instantiateBullet creates and how LauchBullet sets its path.
 */
using UnityEngine;
using Obtavik;

public class ShootData : MonoBehaviour
{
    public float chargeTime;

    public float reloading = 0.75f;

    public float fireRate  = 0.75f;

    public int nbBullet    = 1;

    public float speed = 10.0f;

    public string sfxName;
    public int sfxNb;

    [HideInInspector]
    public Transform target;
    [HideInInspector]
    public Transform spawnPos;

    [Range(0,1)]
    public float anticipationMin;
    [Range(0, 1)]
    public float anticipationMax;

    [Range(0, 10)]
    public float distanceError;


    public virtual void Awake()
    {

    }
    public virtual void Start()
    {
        spawnPos = UnityUtil.FindChildByName("loc_bulletSpawn", transform);
        if (spawnPos == null)
        {
            Debug.Log("Missing Bullet Center on " + gameObject.name);
            spawnPos = transform;
        }

        Monster m = GetComponent<Monster>();
        target = m.playerTr;
    }

    public virtual void Shoot(Living laucher, MonsterBullet bullet, Vector3? targetVelocity = null)
    {
        if(target == null)
        {
            // Start sets target, so it can still be null if Shoot runs first; in that case it is
            // read from the launcher's Monster.
            target = laucher.GetComponent<Monster>().playerTr;
        }
        /** SET Direction **/
        if (bullet != null)
        {
            Vector3 newTarget = PositionError(target.position);
            LauchBullet(laucher, bullet, newTarget, targetVelocity);
            // With sfxNb above 1 a number from 1 to sfxNb is appended.
            if(sfxName != string.Empty)
            {
                string sfx = sfxName;
                if(sfxNb > 1)
                {
                    int randomId = Random.Range(1, sfxNb + 1);
                    sfx += randomId.ToString();
                }
                GameManager.gm.PlaySoundOnTarget(sfx, laucher.gameObject);
            }
        }
    }


    public virtual MonsterBullet instantiateBullet(Living laucher)
    {
        return MonsterBulletManager.CreateBullet(MBulletType.Foward, spawnPos.position, null, Quaternion.identity, laucher);
    }

    /// <returns>position of target with a defere in his surface</returns>
    public virtual Vector3 PositionError(Vector3 target)
    {
        // The error is a horizontal offset of exactly distanceError in a random whole-degree
        // direction: a distanceError of 2 at angle 90 moves the aim 2 units along negative z.
        Vector3 aleatoryError = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.right * distanceError;
        return target + aleatoryError;
    }
    public virtual bool LauchBullet(Living laucher, MonsterBullet bullet, Vector3 targetPos, Vector3? targetVelocity = null) { return true; }
}
