/*
 * Copies each rendered camera image into weaponAlphaText and also passes it on unchanged.
 */
using UnityEngine;

public class RenderWeaponAlpha : MonoBehaviour
{
    public RenderTexture weaponAlphaText;
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, weaponAlphaText);
        Graphics.Blit(source, destination);
    }
}
