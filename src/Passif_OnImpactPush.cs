/*
 * With chanceToProc percent odds per impact, pushes the hit living along the impact direction with
 * force; it adds nothing to the shared effect array.
 */
using UnityEngine;

public class Passif_OnImpactPush : Passif_Proactif {

    [SerializeField]
    [Range(0F, 100F)]
    int chanceToProc = 25;
    [SerializeField]
    [Range(0F, 100F)]
    int force = 40;

    public override bool AddToLiving(Living _liv)
    {
        Player_Move p = _liv as Player_Move;
        if (p != null)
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
        // Integer roll of 0 to 99; the default 25 procs on 25% of impacts.
        if (Random.Range(0, 100) < chanceToProc)
        {
			Living _living = _info.impacted.GetComponent<Living> ();
			// Impacts on objects without a Living component do nothing.
			if (_living != null) {
				PassifUtility.PushLiving(_info.impacted.GetComponent<Living>(), force, _info.direction);
			}
        }
    }
}
