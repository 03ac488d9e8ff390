using UnityEngine;

/// <summary>
/// Camera effect: a ring of distortion that runs across the screen from its centre. Trigger
/// starts it: the ring grows from the centre to the edge over duration seconds, or closes from the
/// edge to the centre when reversed. Nothing is drawn; radius (0 at the centre, 1 at the edge) and
/// strength are handed to the effect's material when it has one.
/// </summary>
public class Shockwave : MonoBehaviour
{
    public float duration = 0.5f;
    public float maxStrength = 0.1f;
    public Material material;

    private float progress = 1f;
    private bool reversed;

    public bool IsPlaying { get { return progress < 1f; } }
    public float Radius { get { return reversed ? 1f - progress : progress; } }
    /// <summary>Strongest when the wave starts, gone when it ends.</summary>
    public float Strength { get { return IsPlaying ? maxStrength * (1f - progress) : 0f; } }

    public void Trigger(bool reverse)
    {
        reversed = reverse;
        progress = 0f;
        Apply();
    }

    void Update()
    {
        if (!IsPlaying)
            return;
        progress = duration > 0f ? Mathf.Min(progress + Time.deltaTime / duration, 1f) : 1f;
        Apply();
    }

    private void Apply()
    {
        if (material != null)
        {
            material.SetFloat("_Radius", Radius);
            material.SetFloat("_Strength", Strength);
        }
    }
}
