/*
 * Walks a transform hierarchy recursively, depth-first, to find a named descendant or to gather
 * components.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Obtavik {
	public static class UnityUtil {
		public static Transform FindChildByName (string _name, Transform _tr) {
			Transform c = null;
			// The direct lookup runs before recursion, so a match among immediate children beats
			// any deeper one.
			if ((c = _tr.Find (_name)) != null) {
				return c;
			}
			for (int i = 0; i < _tr.childCount; i++) {
				c = FindChildByName (_name, _tr.GetChild (i));
				if (c != null) {
					return c;
				}
			}
			return null;
		}
		
		public static void GetComponentsInChildren<T>(List<T> results, Transform _root) {
			// The root's own components are included, and results are appended without clearing
			// the list.
			results.AddRange (_root.GetComponents<T> ());
			if (_root.childCount != 0) {
				for (int i=0; i<_root.childCount; i++) {
					GetComponentsInChildren (results, _root.GetChild (i));
				}
			}
		}
	}
}
