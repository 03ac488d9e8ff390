/*
 * Each Living entering the cone's trigger gets a new Burning Duration_EffectStat added as a
 * passive.
 */
using UnityEngine;

public class rTrap_FlameThrower_Cone : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if(gameObject.activeInHierarchy && collider.GetComponent<Living>() != null)
        {
            Duration_EffectStat burning = new Duration_EffectStat(StatIdentifier.DOT, EffectAddMod.Add, TypeEffect.Burning, 4, 5.0f);
            collider.GetComponent<Living>().AddPassif(burning);
        }
    }
}
