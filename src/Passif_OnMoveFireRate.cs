/*
 * On a player, hooks OnActif to OnMove; each move event adds a new timed fire-rate Mult effect of
 * value (default -0.2) with a timer of 0.1.
 */
using UnityEngine;

public class Passif_OnMoveFireRate : Passif_Proactif {

	Player_Move player;

    
    [SerializeField]
    [Range(0, 100)]
    int chanceToProc = 25;

    
    [SerializeField]
    [Range(-1f, 0f)]
    float value = -0.2f;

	public override bool AddToLiving(Living _liv)
	{
		player = _liv as Player_Move;
		if(player != null)
		{
			
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			
			if (container != null)
			{
				player.AddPassif(this) ;
				container.OnMove += OnActif;
				return true;
			}
			
			
		}
		return false;
	}

	
	

	public override void OnActif()
	{
		// Each call creates a separate effect; none is reused.
		Duration_EffectStat dur = new Duration_EffectStat(StatIdentifier.FIRE_RATE, EffectAddMod.Mult, TypeEffect.None, value, 0.1f);

        player.AddPassif(dur);
	}
}
