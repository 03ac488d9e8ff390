/*
 * Base for passives that react to events; OnActif does nothing unless overridden.
 */
using UnityEngine;

public class Passif_Proactif : PassifBase
{
	public virtual void OnActif()
    {
    }

}
