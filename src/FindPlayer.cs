using UnityEngine;

/// <summary>
/// Not used by any AI.
/// </summary>
public class FindPlayer : State {


	//NE PLUS UTILISER DANS AUCUN IA
	private Steering steering;
	public FindPlayer(Monster m, float maxForceFactor) {
	}

	void SeekPlayer() {
	}
	public override void DrawGizmos() {
	}

}
