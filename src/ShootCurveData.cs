/*
 * Fires a pair of curving bullets that mirror each other about the line to the target. LauchBullet
 * aims at the target, or, when its velocity is given, partway toward a predicted interception
 * point. It builds a deviation axis perpendicular to the aim, sends the passed-in bullet along one
 * side and creates a second bullet for the other.
 */
using UnityEngine;

public class ShootCurveData : ShootData
{
    public AnimationCurve curve;
    public override void Awake()
    {
        base.Awake();
        // The bullet samples the curve with distance covered over total distance, which goes above
        // 1 past the target. PingPong then mirrors the curve back instead of clamping it, so the
        // bullet keeps weaving.
        curve.postWrapMode = WrapMode.PingPong;
    }
    public override MonsterBullet instantiateBullet(Living laucher)
    {
        return MonsterBulletManager.CreateBullet(MBulletType.Curve, spawnPos.position, null, Quaternion.identity, laucher);
    }
    public override bool LauchBullet(Living laucher, MonsterBullet bullet, Vector3 targetPos, Vector3? targetVelocity = null)
    {
        MCurveBullet curveB = bullet as MCurveBullet;
        Vector3 dirInit = targetPos - spawnPos.position;
        Vector3 dir;
        if (targetVelocity != null)
        {
            Vector3 targetVelocityV = (Vector3)targetVelocity;
            Vector3? impactPoint = Ballistic.impactInterception(targetPos, targetVelocityV, spawnPos.position, speed);
            if (impactPoint!=null)
            {
                dir = (Vector3)impactPoint - spawnPos.position;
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
        // Crossing the aim with spawnPos.right, then crossing the aim with that result, gives the
        // negative of the part of spawnPos.right perpendicular to the aim. The two curves
        // therefore bend sideways.
        Vector3 deviation_orthogo = Vector3.Cross(dir.normalized, spawnPos.right);
        Vector3 deviation_orthogo2 = Vector3.Cross(dir.normalized, deviation_orthogo);

        curveB.Init(laucher,curve, dir, spawnPos,deviation_orthogo2, speed, laucher.CurrentStat.FullComputeValue_DamagePrimary);

        MCurveBullet curveB2 = MonsterBulletManager.CreateBullet(MBulletType.Curve, spawnPos.position, null, Quaternion.identity, laucher)as MCurveBullet;
        curveB2.Init(laucher, curve, dir, spawnPos, -deviation_orthogo2, speed, laucher.CurrentStat.FullComputeValue_DamagePrimary);


        return true;
    }
}
