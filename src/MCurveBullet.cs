/*
 * Moves a monster bullet in a straight line from its spawn point toward a target. It also offsets
 * the bullet sideways by an animation curve, sampled on the fraction of the distance covered.
 */
using UnityEngine;

public class MCurveBullet : MonsterBullet
{
    [SerializeField]
    private AnimationCurve curve;
    Vector3 direction;
    Vector3 basePosition;
    Vector3 vecDeviation;
    float distance;
    float distanceDone;
    public void Init(Living m, AnimationCurve curve, Vector3 VectToTarget, Transform spawnTr, Vector3 vecDeviation, float speed, float damage)
    {
        Init(speed, damage, m);
        this.direction = VectToTarget.normalized;
        this.distance = VectToTarget.magnitude;
        this.basePosition = spawnTr.position;
        this.vecDeviation = vecDeviation.normalized;
        this.curve = curve;
    }

    public override void Move()
    {
        base.Move();
        distanceDone += speed * Time.deltaTime;
        // The sideways offset is the curve value times half the total distance: on a 10-unit shot
        // with a curve value of 0.5, the bullet sits 2.5 units off the line.
        transform.position = basePosition + direction * distanceDone + vecDeviation * curve.Evaluate(distanceDone / distance) * distance / 2f;
    }


    public override Vector3 LastPosition => transform.position - direction * speed;
}
