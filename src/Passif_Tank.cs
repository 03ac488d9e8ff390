/*
 * On a player, adds two continuous Mult effects, damage taken valueLowerDmgTaken (default -0.4)
 * and move speed valueMalusMoveSpeed (default -0.2); nothing is subscribed, and the class keeps
 * the base no-op OnActif.
 */
using UnityEngine;

public class Passif_Tank : Passif_Proactif
{
	Player_Move player;

	[SerializeField]
	[Range(-1f, 0f)]
	float valueLowerDmgTaken = -0.4f;
	
	[SerializeField]
	[Range(-1f, 0f)]
	float valueMalusMoveSpeed = -0.2f;

	public override bool AddToLiving(Living _liv)
	{
		player = _liv as Player_Move;
		if(player != null)
		{

			PassifDelegateContainer container = PassifDelegateContainer.Instance;

			if (container != null)
			{
				Continue_EffectStat effect1 = new Continue_EffectStat(StatIdentifier.DMG_TAKEN, EffectAddMod.Mult, valueLowerDmgTaken);
				Continue_EffectStat effect2 = new Continue_EffectStat(StatIdentifier.MOVE_SPEED, EffectAddMod.Mult, valueMalusMoveSpeed);

				player.AddPassif(effect1);
				player.AddPassif(effect2);

				return true;
			}

		}
		return false;
	}
}
