/*
 * With chanceToProc percent odds per impact, freezes the hit living for duration seconds and adds
 * Fonzen to the shared impact effect array.
 */
using UnityEngine;

public class Passif_OnImpactFrozen : Passif_Proactif
{
    [SerializeField]
    [Range(0, 100)]
    int chanceToProc = 25;
    [SerializeField]
    [Range(0, 100)]
    int SlowFactor = 40;
    [SerializeField]
    float duration = 4.0f;

    TypeEffect typeEffect = TypeEffect.Fonzen;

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
        if(Random.Range(0,100) < chanceToProc)
        {
			Living _living = _info.impacted.GetComponent<Living>();
			if (_living != null)
			{
				// Dividing by 100f keeps the maths in float: SlowFactor 40 becomes -0.4, whereas
				// integer 40/100 would give 0.
				PassifUtility.FreezLiving(_living, -(SlowFactor / 100f), duration);
			}

            // Adds Fonzen at most once, into the first None slot, and does so even when the hit
            // has no Living.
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
