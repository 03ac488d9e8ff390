using UnityEngine;

/// <summary>
/// The Base of all passif, from it u can derive all kind of passif using the suitable "hierarchie"
/// </summary>
public class PassifBase : ScriptableObject
{
    /// <summary>
    /// Returns whether the passif attached; the base type attaches nothing.
    /// </summary>
    public virtual bool AddToLiving(Living _liv)
    {
        return false;
    }
}
