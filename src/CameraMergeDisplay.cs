/*
 * Composites the world and weapon render textures through a shader. Start builds a material from
 * the merge shader, each OnRenderImage binds the three textures and blits the camera image through
 * it, and OnDestroy frees the material.
 */
using UnityEngine;

public class CameraMergeDisplay : MonoBehaviour
{
    private Material mergeMat;

    [SerializeField]
    private Shader shaderMerge;

    [SerializeField]
    private RenderTexture worldRt;
    [SerializeField]
    private RenderTexture weaponRt;
    [SerializeField]
    private RenderTexture weaponAlphaRt;


    void Start()
    {
        mergeMat = new Material(shaderMerge);
        // HideAndDontSave keeps Unity from saving or unloading this runtime material, so it lives
        // until OnDestroy destroys it.
        mergeMat.hideFlags = HideFlags.HideAndDontSave;
        mergeMat.SetTexture("_WorldTex", worldRt);
        mergeMat.SetTexture("_WeaponTex", weaponRt);
        mergeMat.SetTexture("_WeaponAphaTex", weaponAlphaRt);
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        mergeMat.SetTexture("_WorldTex", worldRt);
        mergeMat.SetTexture("_WeaponTex", weaponRt);
        mergeMat.SetTexture("_WeaponAlphaTex", weaponAlphaRt);
        
        Graphics.Blit(source, destination, mergeMat);
    }

    void OnDestroy()
    {
        Destroy(mergeMat);
    }
}
