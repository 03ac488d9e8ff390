/*
 * Flying steering behaviour whose FollowPlayer seeks the player's current position.
 */
using UnityEngine;

public class FlyingState : FlyingSteering
{
    float heightNavigation;

    public FlyingState() : base()
    {

    }
    public override void Start()
    {
        base.Start();
    }
    public void FollowPlayer()
    {
            Seek(monster.playerTr.position);
    }
}
