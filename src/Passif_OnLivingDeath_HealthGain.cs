/*
 * On a player, adds a continuous damage-taken Add malus, records itself and hooks OnActif to
 * OnLivingDeath.
 */
using UnityEngine;

public class Passif_OnLivingDeath_HealthGain : Passif_Proactif {

	Player_Move player;

	[SerializeField]
	[Range(0, 50)]
	int value = 5;
	[SerializeField]
	[Range(0, 10)]
	int malusValue = 5;

	public override bool AddToLiving(Living _liv)
	{
		// The field keeps the most recent player passed in; OnActif heals that one.
		player = _liv as Player_Move;
		if(player != null)
		{
			
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			
			if (container != null)
			{
				Continue_EffectStat effect = new Continue_EffectStat(StatIdentifier.DMG_TAKEN, EffectAddMod.Add, malusValue);

                player.AddPassif(effect);

                player.AddPassif(this);
				container.OnLivingDeath += OnActif;
				
				return true;
			}
			
			
		}
		return false;
	}

	
	
	public override void OnActif()
	{
		// Heals only below max and clamps: life 98, max 100, value 5 gives 103, then 100; the
		// notification tells listeners the new life.
		if (player.life < player.CurrentStat.MaxLife.Value)
		{
			player.life += value;
			if (player.life > player.CurrentStat.MaxLife.Value)
				player.life = player.CurrentStat.MaxLife.Value;

			NotificationCenter.Instance.PostNotification (player, "OnLifeChanged", new object[] { player.life, true });
        }

	}
}
