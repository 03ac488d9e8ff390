/*
 * With chanceToProc percent odds per impact, burns the hit living and adds Burning to the shared
 * impact effect array.
 */
using UnityEngine;

public class Passif_OnImpactBurn : Passif_Proactif
{
    [SerializeField]
    [Range(0F, 100F)]
    int chanceToProc = 25;

    TypeEffect typeEffect = TypeEffect.Burning;

	public override bool AddToLiving(Living _liv)
	{
		Player_Move p = _liv as Player_Move;
		
		if(p != null)
		{
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			if (container != null)
			{
				p.AddPassif(this) ;
				container.OnImpacte += OnActif_Impact;
				return true;
			}
		}
		
		return false;
	}

	public override void OnActif()
	{
	}

    public void OnActif_Impact(Impact_Info _info, TypeEffect[] _tabEffect)
    {
        // Integer Random.Range gives 0 to 99, so 25 means 25 in 100.
        if (Random.Range(0, 100) < chanceToProc)
        {
			Living _living = _info.impacted.GetComponent<Living>();
			if (_living != null)
			{
				PassifUtility.BurnLiving(_living, 5, 5);
			}

            // Stops if Burning is already listed, else writes it into the first None slot; the tag
            // is written even when the target has no Living.
            for (int i = 0; i < _tabEffect.Length; ++i)
            {
                if (_tabEffect[i] == typeEffect)
                    break;
                if (_tabEffect[i] == TypeEffect.None)
                {
                    _tabEffect[i] = typeEffect;
                    break;
                }
            }
        }
    }
}
