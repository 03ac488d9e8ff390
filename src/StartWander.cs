using UnityEngine;

public class StartWander : State {

    Steering steering;
    Player_Move player;
    /// <summary>
    /// No attack state is active while wandering.
    /// </summary>
    public StartWander(Monster m) {
        monster = m;
        SetState(null, Wander);
        monster.SetAttackState(null);
        steering = monster.GetComponent<Steering>();
        player = monster.playerTr.GetComponent<Player_Move>();
    }

    public void Wander() {
        steering.Wander();
        FlyingMonster fm = monster as FlyingMonster;
        if (fm != null) {
            fm.GoBackToHeight();
        }


        // Spotting requires the player to be alive and visible within a 60-degree half-angle.
        if (MonsterPhysics.seePlayer(monster.playerRb.position, 60, monster.transform) && player.life > 0) {
            monster.SpotPlayer(false);
        }
    }

	public override void OnTakeDamage(float _fDamage,Living _calledBy = null, Impact_Info? impactInfo = null)
	{
		base.OnTakeDamage(_fDamage, _calledBy,impactInfo);
		//attention, le prefab cancer change plus souvent que l'etat .
		//pour alleger le code, j'utilise le state cause seul cet etat la aura potentiellement besoin de cette condition
		if (monster is Cancer2) {
			Obtavik.GameManager.gm.PlaySoundOnTarget("CrabosTaunted", monster.gameObject);
		}
		if (player.life > 0) {
			monster.SpotPlayer(false);
		}
	}
}
