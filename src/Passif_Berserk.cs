/*
 * On a player, adds three continuous stat effects built from the inspector values (defaults:
 * damage given Add 5, fire rate Mult -0.2, damage taken Add 5) and returns true. It neither
 * records itself on the player nor subscribes to an event, so its empty OnActif is never hooked
 * here.
 */
using UnityEngine;

public class Passif_Berserk : Passif_Proactif
{
	
	Player_Move player;

	[SerializeField]
	[Range(0, 10)]
	int valueDmgGiven = 5;

	[SerializeField]
	[Range(-1f, 0f)]
	float valueLowerFireRate = -0.2f;
	
	[SerializeField]
	[Range(0, 10)]
	int valueMalusDmgTaken = 5;

	public override bool AddToLiving(Living _liv)
	{
		player = _liv as Player_Move;
		if(player != null)
		{

			PassifDelegateContainer container = PassifDelegateContainer.Instance;

			if (container != null)
			{
				Continue_EffectStat effect1 = new Continue_EffectStat(StatIdentifier.DMG_GIVEN, EffectAddMod.Add, valueDmgGiven);
				Continue_EffectStat effect2 = new Continue_EffectStat(StatIdentifier.FIRE_RATE, EffectAddMod.Mult, valueLowerFireRate);
				Continue_EffectStat effect3 = new Continue_EffectStat(StatIdentifier.DMG_TAKEN, EffectAddMod.Add, valueMalusDmgTaken);

				player.AddPassif(effect1);
				player.AddPassif(effect2);
				player.AddPassif(effect3);

				return true;
			}
		}
		return false;
	}


	public override void OnActif()
	{
	}
}
