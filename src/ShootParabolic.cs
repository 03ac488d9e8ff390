/*
 * Launches an arcing bullet. LauchBullet asks the ballistic solver for a launch velocity and
 * gravity that carry the bullet from the spawn point to the aim point, with its peak at maxHeight.
 * These go to the parabolic bullet's Init. If the solver finds no arc, the shot is refused with
 * false.
 */
using UnityEngine;

public class ShootParabolic : ShootData
{
    [SerializeField]
    float angleShoot;
    [SerializeField]
    float angleVariation;

    float shootAngle = 45.0f;

    #region PARABOLIC

    public override MonsterBullet instantiateBullet(Living laucher)
    {
        return MonsterBulletManager.CreateBullet(MBulletType.Parabolic, spawnPos.position, null, Quaternion.identity, laucher);
    }

    public override bool LauchBullet(Living laucher, MonsterBullet bullet, Vector3 targetPos, Vector3? targetVelocity = null)
    {
        Vector3 outgoingDir = Vector3.zero;
        float gravity;


        Vector3 sp = spawnPos.position;

        Vector3 posFoward = targetPos - sp;
        posFoward.y = 0;

        // maxHeight is the higher endpoint's y plus 4.1: a spawn at y 1 and a target at y 3 give
        // 7.1.
        float heightInterval = (targetPos.y > sp.y) ? targetPos.y : sp.y; //Use the hihgest height
        heightInterval += 0.1f;

        float maxHeight = heightInterval + 4;

        float dist = posFoward.magnitude;
        dist = Mathf.Clamp(dist, heightInterval, maxHeight);


        if (Ballistic.solve_ballistic_arc_lateral(sp, this.speed, targetPos, maxHeight, out outgoingDir, out gravity))
        {
            MParabolicBullet currentBullet = bullet as MParabolicBullet;
            currentBullet.Init(laucher, outgoingDir, gravity, laucher.CurrentStat.FullComputeValue_DamagePrimary, targetPos);
            return true;
        }
        else
        {
            Debug.Log("can't shoot bullet");
            return false;
        }

    }

    #endregion

}
