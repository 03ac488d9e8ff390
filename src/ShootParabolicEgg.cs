/*
 * Same arcing shot as its parent, but instantiateBullet creates the egg bullet that hatches a
 * monster on landing. LauchBullet repeats the parent's solve for a velocity and gravity that reach
 * the aim point with a peak 4.1 above the higher endpoint. It returns false when no arc exists.
 */
using UnityEngine;

public class ShootParabolicEgg : ShootParabolic
{
    public override MonsterBullet instantiateBullet(Living laucher)
    {
        return MonsterBulletManager.CreateBullet(MBulletType.Egg, spawnPos.position, null, Quaternion.identity, laucher);
    }


    #region PARABOLIC

    public override bool LauchBullet(Living laucher, MonsterBullet bullet, Vector3 targetPos, Vector3? targetVelocity = null)
    {
        Vector3 outgoingDir = Vector3.zero;
        float gravity;


        Vector3 sp = spawnPos.position;

        Vector3 posFoward = targetPos - sp;
        posFoward.y = 0;

        float heightInterval = (targetPos.y > sp.y) ? targetPos.y : sp.y; //Use the hihgest height
        heightInterval += 0.1f;

        float maxHeight = heightInterval + 4;

        float dist = posFoward.magnitude;
        dist = Mathf.Clamp(dist, heightInterval, maxHeight);


        if (Ballistic.solve_ballistic_arc_lateral(sp, this.speed, targetPos, maxHeight, out outgoingDir, out gravity))
        {
            MParabolicBullet currentBullet = bullet as MParabolicBullet;
            // The egg bullet derives from the parabolic bullet, so this cast and its Init apply to
            // it.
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
