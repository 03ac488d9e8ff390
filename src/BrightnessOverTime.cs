/*
 * Makes a LensFlare on the same object flicker by easing its brightness each frame toward a random
 * target drawn from the serialized range; Start must find that LensFlare before Update runs.
 */
using UnityEngine;


public class BrightnessOverTime : MonoBehaviour
{

    private LensFlare    flare;
    private float        currentBrightness;

    [SerializeField]
    private Vector2 range;
    private float      choice;
    private bool       shouldCHangeChoice = true;

    
    void Start()
    {
        flare =  GetComponent<LensFlare>();
        currentBrightness = flare.brightness;   
    }


    void Update()
    {
        if(shouldCHangeChoice)
        {
            choice = Random.Range(range.x, range.y);
            currentBrightness = flare.brightness;

        }

        // The lerp factor is Time.deltaTime*2, so at 60 fps (about 0.0167 s) the brightness covers
        // about 3.3% of the gap to the target per frame.
        flare.brightness = Mathf.Lerp(currentBrightness, choice, Time.deltaTime*2);

    }
}
