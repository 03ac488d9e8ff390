/*
 * On each impact, with chanceToProc percent odds, triggers PassifUtility.Explosion at the impact's
 * world position; unlike the other impact passives it adds nothing to the shared effect array.
 */
using UnityEngine;

public class Passif_OnImpactExplosion : Passif_Proactif {

    [SerializeField]
    [Range(0F, 100F)]
    int chanceToProc = 25;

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
        // Rolls 0 to 99, so 25 gives a 25% chance.
        if (Random.Range(0, 100) < chanceToProc)
        {
            PassifUtility.Explosion(_info.posInWorld, 5, 10, 10);
        }
    }
}
