using UnityEngine;
/// <summary>
/// Player consommables.
/// </summary>
public class PlayerConsommables : MonoBehaviour
{
    /// <summary>
    /// Public fields set in the Inspector; they are separate from PlayerPickUps' own counts.
    /// </summary>
    public int life, gold, armor, key;

    /// <summary>
    /// initialize. For the moment useless. 
    /// </summary>
    void Start()
    {

    }
    // Update is called once per frame

    void Update()
    {
    }
}
