/*
 * Keeps one lazily created, process-wide store of named values of several types. Any setter can
 * overwrite a key regardless of the type stored there before. Each getter returns a default (0,
 * empty string or false) when the key is missing. Callers can also walk every entry by index using
 * the count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DorviLix
{
	public class StatsTracker
	{
		private static StatsTracker _st;
		private Dictionary<string, object> values;

		private StatsTracker () {
			values = new Dictionary<string, object>();
		}

		public static StatsTracker st { get {
				if (_st == null) {
					_st = new StatsTracker ();
				}
				return _st;
			}
		}
		public int GetInt (string key) {
			if (values.ContainsKey(key)) {
				// Unboxing requires the stored value to be exactly an int, so a key last set with
				// SetFloat makes this cast throw.
				return (int)values[key];
			}
			return 0;
		}

		public string GetString (string key) {
			if (values.ContainsKey(key)) {
				return (string)values[key];
			}
			return string.Empty;
		}

		public bool GetBool (string key) {
			if (values.ContainsKey(key)) {
				return (bool)values[key];
			}
			return false;
		}

		public float GetFloat (string key) {
			if (values.ContainsKey(key)) {
				return (float)values[key];
			}
			return 0;
		}

		/// <summary>
		/// Indexes follow the dictionary's enumeration order, and an index at or past the count
		/// yields null.
		/// </summary>
		public object GetValueAtIndex(int index) {
			if (index < values.Count) {
				return values.ElementAt (index).Value;
			}
			return null;
		}

		public object GetKeyAtIndex(int index) {
			if (index < values.Count) {
				return values.ElementAt (index).Key;
			}
			return null;
		}

		public int getCount() {
			return values.Count;
		}

		public void SetInt (string key, int value) {
			values[key] = value;
		}
		public void SetString (string key, string value) {
			values[key] = value;
		}
		public void SetBool (string key, bool value) {
			values[key] = value;
		}
		public void SetFloat (string key, float value) {
			values[key] = value;
		}

	}
}
