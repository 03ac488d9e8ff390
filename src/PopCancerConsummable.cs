/*
 * An egg that, the first time it is activated, spawns a cancer with a cancerPopChances percent
 * chance and otherwise rolls for a consumable, then destroys itself and spawns a death particle
 * effect.
 */
using UnityEngine;

public class PopCancerConsummable : Pop
{
    public float cancerPopChances;
    public override void Activate()
    {
        if (isActivated)
        {
            return;
        }
        
        float chances = Random.Range(0, 100);

        if(chances < cancerPopChances)
        {
            PopCancer();
        }
        else
        {
            PopRandomConsumable();
        }
        Destroy(gameObject);

        // Destroy is deferred until the end of the frame in Unity, so the egg's transform can
        // still be read here.
        GFXManager.Instance.SpawnParticleEmitter(GFXManager.EmiterType.DEATH, transform.position, transform.rotation, null);
        base.Activate();
    }
}
