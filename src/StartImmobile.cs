/*
 * Keeps the monster idle with no attack state until it spots the living player within 60 degrees,
 * the player sees it within 60 degrees, or it takes damage. Each of these calls SpotPlayer(false).
 */
using UnityEngine;

public class StartImmobile : State
{
    Player_Move player;
    public StartImmobile(Monster m)
    {
        monster = m;
        monster.SetAttackState(null);
        player = monster.playerTr.GetComponent<Player_Move>();
        SetState(null, DoNothing);
    }

    public void DoNothing()
    {
        // When the player object lacks Player_Move, player is null and only damage can wake the
        // monster.
        if (player != null && player.life > 0) {
            if (MonsterPhysics.seePlayer(monster.playerRb.position, 60, monster.transform)) {
                monster.SpotPlayer(false);

            } else if (MonsterPhysics.PlayerSeeTarget( monster.center.position, 60, monster.playerTr, monster.gameObject)){
                monster.SpotPlayer(false);
            }

        }
            
    }

    public override void OnTakeDamage(float _fDamage, Living _calledBy = null, Impact_Info? impactInfo = null)
    {
		base.OnTakeDamage(_fDamage, _calledBy,impactInfo);
		monster.SpotPlayer(false);

	}

}
