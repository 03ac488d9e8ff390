/*
 * Holds a passive item's data: icon, description, corrupted flag and a list of passives, which
 * GivePassif hands to a living one by one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The base data of passif
/// </summary>
public class PassifContainer : ScriptableObject {
    [HideInInspector]
    public List<PassifBase>     passifs;

	[HideInInspector]
	public Texture2D			graph;

	public string				description = string.Empty;

	[HideInInspector]
	public bool					isCorrupted = false;

    public void Init(Texture2D _g, List<PassifBase> _p, bool _c, string d)
    {
		graph = _g;
		description = d;

        // Builds a fresh list rather than keeping _p, and drops null entries, so GivePassif can
        // call into every element.
        passifs = new List<PassifBase>();

		foreach (PassifBase _passif in _p) 
		{
			if (_passif != null)
				passifs.Add(_passif);
		}

		isCorrupted = _c;
    }

    public void GivePassif(Living _liv)
    {
        if (passifs != null)
        {
            foreach (PassifBase _passif in passifs)
            {
                _passif.AddToLiving(_liv);
            }
        }
    }
}
