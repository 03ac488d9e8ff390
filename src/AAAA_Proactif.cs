/*
 * Grants a player a serialized continuous stat effect, records this passive on them, and hooks
 * OnActif to primary fire and EffectDash to dash; non-player livings get nothing and false.
 */
using UnityEngine;

class AAAA_Proactif : Passif_Proactif
{
	[SerializeField]
	Continue_EffectStat effectContinue;

	public override bool AddToLiving(Living _liv)
	{
		Player_Move p = _liv as Player_Move;

		if(p != null)
		{
			effectContinue.AddToLiving(_liv);
			
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			if (container != null)
			{
				p.AddPassif(this) ;
				container.OnFire_Primary += OnActif;
				container.OnDash += EffectDash;
				return true;
			}	
		}
		return false;
	}

	public void EffectDash()
	{

	}

	public override void OnActif()
	{
		Debug.Log("Coucou ! AAAA_Proactif");
	}
}
