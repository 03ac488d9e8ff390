/*
 * Launches a straight bullet toward the aim point, or, when the target's velocity is given, toward
 * a blend of the aim and a predicted interception. A direction containing NaN cancels the shot and
 * returns false.
 */
using UnityEngine;

public class ShootFoward : ShootData
{
    public override MonsterBullet instantiateBullet(Living laucher)
    {
        // Start fills spawnPos, so it runs here when a bullet is requested before Unity has called
        // Start.
        if (spawnPos == null) Start();
        return MonsterBulletManager.CreateBullet(MBulletType.Foward, spawnPos.position, null, Quaternion.identity, laucher);
    }

    public override bool LauchBullet(Living laucher, MonsterBullet bullet, Vector3 targetPos, Vector3? targetVelocity = null)
    {
        MFowardBullet fowardB = bullet as MFowardBullet;
        Vector3 dirInit = (targetPos - spawnPos.position).normalized;
        Vector3 dir;
        if (targetVelocity != null)
        {
            Vector3 targetVelocityV = (Vector3)targetVelocity;
            Vector3? dir2 = Ballistic.interceptionDir(target.position, targetVelocityV, spawnPos.position, speed);
            if (dir2 != null)
            {
                dir = (Vector3)dir2;
                // A random anticipation factor between anticipationMin and anticipationMax turns
                // the direct aim toward the interception: 0 keeps the direct aim, and 0.5 turns it
                // halfway.
                dir = Vector3.Slerp(dirInit, dir, Random.Range(anticipationMin, anticipationMax));
            }
            else
            {
                dir = dirInit;
            }
        }
        else
        {
            dir = dirInit;
        }
        if (float.IsNaN(dir.x)|| float.IsNaN(dir.y) || float.IsNaN(dir.z))
        {
            Debug.Log("Error with foward projectile");
            return false;
        }

        fowardB.Init(laucher, dir, speed, laucher.CurrentStat.FullComputeValue_DamagePrimary);
        return true;
    }
}
