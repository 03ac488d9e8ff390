/*
 * Once a Player_Move exists in the scene, this object moves to the player's position and creates
 * three shotgun trail emitters (default, burn, frozen) as children, placed 4 units apart along
 * local X. About once per second, it makes every particle system under each emitter emit one
 * particle.
 */
using UnityEngine;

public class testEmit : MonoBehaviour
{
    GameObject emitDefault;
    GameObject emitFeu;
    GameObject emitFrost;

    float fTimer;

    Player_Move player;
    
    void Init()
    {
        transform.position = player.transform.position;

        GFXManager gfx = GFXManager.Instance;
        emitDefault = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_DEFAULT, transform);
        emitFeu = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_BURN, transform);
        emitFrost = gfx.InitParticleObject(Assets.ItemDictionary.TypePrimary_Weapon.Shotgun, GFXManager.EmiterType.CANON_TRAIL_FROZEN, transform);

        emitDefault.transform.localPosition = new Vector3(0, 0, 0);
        emitFeu.transform.localPosition = new Vector3(4, 0, 0);
        emitFrost.transform.localPosition = new Vector3(8, 0, 0);
    }

    void Update()
    {
        if (player == null)
        {
            // The search repeats every frame while no player is found, so the emitters stay null
            // and emission is skipped.
            player = FindObjectOfType<Player_Move>();
            if (player != null)
            {
                Init();
            }
        }

        fTimer += Time.deltaTime;
        // fTimer also grows before Init, so emission can start on the first frame after the player
        // is found.
        if (fTimer > 1.0f && emitDefault != null)
        {
            ParticleSystem[] ps = emitDefault.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < ps.Length; i++)
            {
                ps[i].Emit(1);
            }

            ps = emitFeu.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < ps.Length; i++)
            {
                ps[i].Emit(1);
            }

            ps = emitFrost.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < ps.Length; i++)
            {
                ps[i].Emit(1);
            }
            // Resetting to zero drops the time past one second, so each period is slightly longer
            // than a second.
            fTimer = 0;
        }
    }
}
