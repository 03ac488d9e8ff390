using UnityEngine;

public class ZombieWanderState : State
{
	Steering steering;
	public ZombieWanderState(Monster m)
	{
		/*
		 * part in the room, 
		 * after the position will be decided to follow the player
		 * and change the size of the navigation if needed.
		 *   */
		monster = m;
		SetState(null, WanderInRoom);

        steering = monster.GetComponent<Steering>();
	}

	public void WanderInRoom()
	{
		steering.Wander();

		// Pressing the P key forces the switch to seeking the player.
		if (Input.GetKeyDown(KeyCode.P)){
			SetState(null, FindPlayer);
		} 
	}
	//inutile, il cherche le joueur n'importe ou
	public void FindPlayer() {
		steering.Seek(monster.playerTr.position);
	}
}
