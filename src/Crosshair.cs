using UnityEngine;

/// <summary>
/// The HUD crosshair. Children 0 to 2 are the hit marker, the reload fill and the kill icon; the
/// children after them are the arms, each drawn at its rest position. UpdateSpread pushes every
/// arm outward from the centre by the spread, and the spread then closes back to nothing.
/// </summary>
public class Crosshair : MonoBehaviour
{
    /// <summary>Units per second at which an opened crosshair closes again.</summary>
    public float closeSpeed = 20f;

    private Transform[] arms;
    private Vector3[] restPositions;
    private float spread;

    public float Spread { get { return spread; } }

    void Awake()
    {
        int count = Mathf.Max(transform.childCount - 3, 0);
        arms = new Transform[count];
        restPositions = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            arms[i] = transform.GetChild(i + 3);
            restPositions[i] = arms[i].localPosition;
        }
    }

    /// <summary>Opens the crosshair so each arm stands size units beyond its rest position.</summary>
    public void UpdateSpread(float size)
    {
        spread = Mathf.Max(size, 0f);
        PlaceArms();
    }

    void Update()
    {
        if (spread > 0f)
        {
            spread = Mathf.Max(spread - closeSpeed * Time.deltaTime, 0f);
            PlaceArms();
        }
    }

    private void PlaceArms()
    {
        for (int i = 0; i < arms.Length; i++)
        {
            // Each arm moves along the line from the centre through its rest position.
            Vector3 outward = restPositions[i].normalized;
            arms[i].localPosition = restPositions[i] + outward * spread;
        }
    }
}
