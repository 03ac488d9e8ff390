/*
 * Makes the renderer's emission flicker on and off a fixed number of times after the level loads.
 * Start saves the material's emission colour and blacks it out. Update then alternates a rise
 * phase of timeDown seconds with a fall phase of timeUp seconds, scaling the saved colour by an
 * ease curve and pushing it to both the material and the global illumination. Each finished fall
 * counts as one glitch.
 */
using UnityEngine;
using Obtavik;

public class ControlScreenFade : MonoBehaviour
{
    MeshRenderer     meshrenderer;
    float            timer = 0;
    int              nbGlitch = 0;
    Color            emissionColor;

    Ease.EASE_TYPE   lightUpEase;
    Ease.EASE_TYPE   lightDownEase;

    float            timeUp = 0.25f;
    float            timeDown = 0.15f;
    int              maxNbGlitch = 2;

    bool             isDown = true;
    // Start is called before the first frame update
    void Start()
    {
        meshrenderer = GetComponent<MeshRenderer>();
        emissionColor = meshrenderer.material.GetColor("_EmissionColor");
        meshrenderer.material.SetColor("_EmissionColor", Color.black);
        DynamicGI.SetEmissive(meshrenderer, Color.black);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer advances only after the level has run 0.7 seconds, so the sequence holds at
        // its start until then.
        if(Time.timeSinceLevelLoad > 0.7)
        {
            timer += Time.deltaTime;
        }
        if (nbGlitch < maxNbGlitch)
        {
            if (isDown)
            {
                if (timer > timeDown)
                {
                    isDown = false;
                    timer = 0;
                }

                Color newColor = emissionColor * Ease.Evaluate(lightUpEase, timer / timeDown);
                meshrenderer.material.SetColor("_EmissionColor", newColor);
                DynamicGI.SetEmissive(meshrenderer, newColor);
            }
            else
            {
                if (timer > timeUp)
                {
                    isDown = true;
                    timer = 0;
                    // With maxNbGlitch at 2 the light rises and falls twice, and after that Update
                    // stops changing the emission.
                    nbGlitch++;
                }

                Color newColor = emissionColor * Ease.Evaluate(lightDownEase, 1 - (timer / timeUp));
                meshrenderer.material.SetColor("_EmissionColor", newColor);
                DynamicGI.SetEmissive(meshrenderer, newColor);
            }

        }
    }
}
