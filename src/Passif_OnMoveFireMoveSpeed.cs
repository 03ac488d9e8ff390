/*
 * On a player, hooks OnActif to primary fire; every shot adds a new timed move-speed Mult effect
 * of value (default 0.2) with a timer of 0.1.
 */
using UnityEngine;

public class Passif_OnMoveFireMoveSpeed : Passif_Proactif
{

	Player_Move player;

    
    [SerializeField]
    [Range(0, 100)]
    int chanceToProc = 25;

    
    [SerializeField]
    [Range(0f, 2f)]
    float value = 0.2f;

	public override bool AddToLiving(Living _liv)
	{
		player = _liv as Player_Move;
		if(player != null)
		{
			
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			
			if (container != null)
			{
				player.AddPassif(this) ;
				container.OnFire_Primary += OnActif;
				return true;
			}
			
			
		}
		return false;
	}

	
	

	public override void OnActif()
	{
        // Each call adds a separate effect object rather than refreshing an earlier one.
        Duration_EffectStat dur = new Duration_EffectStat(StatIdentifier.MOVE_SPEED, EffectAddMod.Mult, TypeEffect.None, value, 0.1f);
       
        player.AddPassif(dur);
    }
}
