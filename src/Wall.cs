using UnityEngine;

/// <summary>
/// Marker behaviour for wall objects.
/// </summary>
public class Wall : MonoBehaviour
{
    public Wall()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
