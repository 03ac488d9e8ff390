using UnityEngine;

/// <summary>
/// Camera effect switched on when the player dies: the picture drains of its colour and darkens
/// over fadeDuration seconds. Nothing is drawn; the amount (0 to 1) is handed to the effect's
/// material when it has one.
/// </summary>
public class DeathScreenShader : MonoBehaviour
{
    public float fadeDuration = 2f;
    public Material material;

    private float amount;

    public float Amount { get { return amount; } }

    void OnEnable()
    {
        amount = 0f;
        Apply();
    }

    void Update()
    {
        if (amount < 1f)
        {
            amount = fadeDuration > 0f ? Mathf.Min(amount + Time.deltaTime / fadeDuration, 1f) : 1f;
            Apply();
        }
    }

    private void Apply()
    {
        if (material != null)
            material.SetFloat("_Amount", amount);
    }
}
