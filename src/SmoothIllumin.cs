/*
 * Pulses a renderer's emission: intensity ping-pongs between min and max each frame, is shaped by
 * an easing curve, converted to gamma space and applied to the material color and to realtime
 * global illumination.
 */
using UnityEngine;
using Obtavik;

public class SmoothIllumin : MonoBehaviour {

	SkinnedMeshRenderer smr;
	MeshRenderer mr;

	[SerializeField]
	public Color illuminColor = Color.white;

	[SerializeField]
	bool randomColor;

	[SerializeField]
	float ratioIncrease = 1f;
	[SerializeField]
	float ratioDecrease = 1f;
	[SerializeField]
	float min = 1f;
	[SerializeField]
	float max = 2f;
	[SerializeField]
	bool inIncrease;
	float intensity;

	// Use this for initialization
	void Start () {
		smr = GetComponent<SkinnedMeshRenderer>();
		mr = GetComponent<MeshRenderer>();
        intensity = inIncrease ? min : max;

		if (randomColor)
		{
			illuminColor = new Color(Random.value, Random.value, Random.value, 1.0f);
		}
		// When a skinned or plain mesh renderer exists, its material's current emission color
		// replaces the inspector or random color, the plain mesh one last.
		if (smr != null)
			illuminColor = smr.material.GetColor("_EmissionColor");
		
		if (mr != null)
			illuminColor = mr.material.GetColor("_EmissionColor");
	}
	
	// Update is called once per frame
	void Update () {
		EmissionGlobalIllumine();
	}

    void EmissionGlobalIllumine()
    {
        float value;

        if (inIncrease)
        {
            // Intensity moves by rate times frame time and flips direction only after passing a
            // bound, so it can exceed max or drop below min by one frame's step.
            if (intensity < max)
                intensity += ratioIncrease * Time.deltaTime;
            else
                inIncrease = false;
        }
        else
        {
            if (intensity > min)
                intensity -= ratioDecrease * Time.deltaTime;
            else
                inIncrease = true;
        }

		value = intensity * Ease.circInOut(Mathf.InverseLerp(min, max, intensity)) + min;
		value = Mathf.LinearToGammaSpace(value);

        Color c = illuminColor * value;

        if (smr != null)
        {
            smr.material.SetColor("_EmissionColor", c);
            DynamicGI.SetEmissive(smr, c);
        }

        if (mr != null)
        {
            mr.material.SetColor("_EmissionColor", c);
            DynamicGI.SetEmissive(mr, c);
        }
    }
}
