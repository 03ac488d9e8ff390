/*
 * With chanceToProc percent odds per impact, electrifies the hit living and adds Electrify to the
 * shared effect array that the impact caller gets back.
 */
using UnityEngine;

public class Passif_OnImpactElectri : Passif_Proactif
{
    [SerializeField]
    [Range(0, 100)]
    int chanceToProc = 25;

    TypeEffect typeEffect = TypeEffect.Electrify;

	public override bool AddToLiving(Living _liv)
	{
		Player_Move p = _liv as Player_Move;
		
		if(p != null)
		{
			PassifDelegateContainer container = PassifDelegateContainer.Instance;
			if (container != null)
			{
				p.AddPassif(this);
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
        // Integer Random.Range yields 0 to 99, so the default 25 procs 25% of the time.
        if (Random.Range(0, 100) < chanceToProc)
        {
			Living _living = _info.impacted.GetComponent<Living>();
			if (_living != null)
			{
				PassifUtility.ElectrifyLiving(_living, 2, 5);
			}

            // Skips duplicates, else fills the first None slot; four slots already used means
            // nothing is added.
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
