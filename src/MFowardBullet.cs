/*
 * Monster bullet that flies in a straight line at constant speed along the direction given to
 * Init. It is moved each frame by the base Update.
 */
using UnityEngine;

public class MFowardBullet : MonsterBullet
{
    Vector3 direction;
    #region FORWARD BULLET BEHAVIOR

    public override void Start()
    {
        base.Start();
    }

    public void Init(Living m, Vector3 direction, float speed, float damage)
    {
        Init(speed, damage, m);
        this.direction = direction;
    }

    public override void Move()
    {
        base.Move();
        transform.position += direction * Time.deltaTime * speed;
    }

    public override Vector3 LastPosition => transform.position - direction * speed;


    #endregion

}
