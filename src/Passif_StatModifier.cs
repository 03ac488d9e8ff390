/*
 * On a player, adds one continuous effect built from the inspector stat, combine mode and value,
 * then returns true; non-players return false.
 */
using UnityEngine;

public class Passif_StatModifier : Passif_Proactif {

    [SerializeField]
    private StatIdentifier          stat;

    [SerializeField]
    private EffectAddMod            mod;

    [SerializeField]
    private float                   value;

    Player_Move player;

    public override bool AddToLiving(Living _liv)
    {
        player = _liv as Player_Move;
        if (player != null)
        {
            PassifDelegateContainer container = PassifDelegateContainer.Instance;


            if (container != null)
            {

                // Effect type is left at the constructor default, None; this passive never records
                // itself or subscribes.
                Continue_EffectStat effect = new Continue_EffectStat(stat, mod, value);

                player.AddPassif(effect);

                return true;
            }
        }

        return false;
    }

}
