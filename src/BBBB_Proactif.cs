/*
 * Records this passive on a player and hooks OnActif, which only writes a log line, to every
 * primary fire; non-players get nothing and false.
 */
using UnityEngine;

class BBBB_Proactif : Passif_Proactif
{
	public override bool AddToLiving(Living _liv)
	{
		Player_Move p = _liv as Player_Move;

		if(p != null)
		{
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			if (container != null)
			{
				p.AddPassif(this) ;
				container.OnFire_Primary += OnActif;
				return true;
			}
		
		}
		return false;
	}

	public override void OnActif()
	{
		Debug.Log("Salut ! BBBB_Proactif");
	}
}
