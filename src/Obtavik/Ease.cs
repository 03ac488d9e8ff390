/*
 * Easing curves. Evaluate picks a curve from the enum, and each curve clamps t to 0..1 first, so
 * input beyond the range returns 0 or 1. Each Out curve mirrors its In curve by working on 1 - t.
 * Each InOut curve runs the In shape on the first half and the mirrored shape on the second,
 * meeting at 0.5.
 */
using UnityEngine;

namespace Obtavik
{
	/// <summary>
	/// Easing curves: each maps t in 0..1 (clamped) to 0..1, with f(0) = 0 and f(1) = 1.
	/// </summary>
	public static class Ease
	{
		public enum EASE_TYPE
		{
			LINEAR,
			SINE_IN, SINE_OUT, SINE_INOUT,
			QUAD_IN, QUAD_OUT, QUAD_INOUT,
			CUBE_IN, CUBE_OUT, CUBE_INOUT,
			CIRC_IN, CIRC_OUT, CIRC_INOUT
		}

		public static float Evaluate (EASE_TYPE type, float t)
		{
			// LINEAR, and any integer cast outside the enum, fall to the default and use linear.
			switch (type) {
			case EASE_TYPE.SINE_IN: return sineIn (t);
			case EASE_TYPE.SINE_OUT: return sineOut (t);
			case EASE_TYPE.SINE_INOUT: return sineInOut (t);
			case EASE_TYPE.QUAD_IN: return quadIn (t);
			case EASE_TYPE.QUAD_OUT: return quadOut (t);
			case EASE_TYPE.QUAD_INOUT: return quadInOut (t);
			case EASE_TYPE.CUBE_IN: return cubeIn (t);
			case EASE_TYPE.CUBE_OUT: return cubeOut (t);
			case EASE_TYPE.CUBE_INOUT: return cubeInOut (t);
			case EASE_TYPE.CIRC_IN: return circIn (t);
			case EASE_TYPE.CIRC_OUT: return circOut (t);
			case EASE_TYPE.CIRC_INOUT: return circInOut (t);
			default: return linear (t);
			}
		}

		public static float linear (float t) { return Mathf.Clamp01 (t); }

		public static float sineIn (float t) { return 1f - Mathf.Cos (Mathf.Clamp01 (t) * Mathf.PI / 2f); }
		public static float sineOut (float t) { return Mathf.Sin (Mathf.Clamp01 (t) * Mathf.PI / 2f); }
		/// <summary>
		/// sineInOut(0.5) = (1 - cos(π/2)) / 2 = 0.5.
		/// </summary>
		public static float sineInOut (float t) { return (1f - Mathf.Cos (Mathf.Clamp01 (t) * Mathf.PI)) / 2f; }

		public static float quadIn (float t) { t = Mathf.Clamp01 (t); return t * t; }
		/// <summary>
		/// quadOut(0.25): t becomes 0.75, giving 1 - 0.5625 = 0.4375.
		/// </summary>
		public static float quadOut (float t) { t = 1f - Mathf.Clamp01 (t); return 1f - t * t; }
		public static float quadInOut (float t)
		{
			t = Mathf.Clamp01 (t);
			// Both halves give 0.5 at t = 0.5: 2 × 0.25 = 0.5.
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		}

		public static float cubeIn (float t) { t = Mathf.Clamp01 (t); return t * t * t; }
		public static float cubeOut (float t) { t = 1f - Mathf.Clamp01 (t); return 1f - t * t * t; }
		public static float cubeInOut (float t)
		{
			t = Mathf.Clamp01 (t);
			// Both halves meet at t = 0.5: 4 × 0.125 = 0.5.
			return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
		}

		public static float circIn (float t) { t = Mathf.Clamp01 (t); return 1f - Mathf.Sqrt (1f - t * t); }
		public static float circOut (float t) { t = 1f - Mathf.Clamp01 (t); return Mathf.Sqrt (1f - t * t); }
		public static float circInOut (float t)
		{
			// Scaled to 0..2; t = 0.5 becomes 1, takes the second branch, and t = 2 - 1 = 1 gives
			// (1 + 0) / 2 = 0.5.
			t = Mathf.Clamp01 (t) * 2f;
			if (t < 1f)
				return (1f - Mathf.Sqrt (1f - t * t)) / 2f;
			t = 2f - t;
			return (1f + Mathf.Sqrt (1f - t * t)) / 2f;
		}
	}
}
