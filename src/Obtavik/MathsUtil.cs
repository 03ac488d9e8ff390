/*
 * Supplies static helpers for random shuffling, range overlap, random points in an ellipse,
 * Gaussian samples, bit-twiddled integer arithmetic, and mapping from grid coordinates to the
 * world X/Z plane.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Obtavik
{
	public static class MathsUtil
	{
		private static System.Random rng = new System.Random ();

		public static void Shuffle<T> (List<T> ts) {
			var count = ts.Count;
			var last = count - 1;
			for (var i = 0; i < last; ++i) {
				var r = UnityEngine.Random.Range (i, count);
				var tmp = ts [i];
				ts [i] = ts [r];
				ts [r] = tmp;
			}
		}

		/// <summary>
		/// Both ranges are normalised first, so endpoints may be given in either order. With 0..10
		/// against 5..20, l1 is 20 and l2 is 5, so the result is -5. With 5..20 against 0..10, it
		/// returns 5. Disjoint ranges return 0.
		/// </summary>
		public static int rangeIntersect(int low1, int high1, int low2, int high2) {
			var min1 = Mathf.Min (low1, high1);
			var max1 = Mathf.Max (low1, high1);
			var min2 = Mathf.Min (low2, high2);
			var max2 = Mathf.Max (low2, high2);
			
			if (max1 >= min2 && min1 <= max2) {
				int l1 = max2 - min1;
				int l2 = max1 - min2;
				if(l2 < l1) {
					return l2 * -1;
				}
				else {
					return l1;
				}
			} else {
				return 0;
			}
		}

		public static Vector2 GetRandomPointInCircle(int radius, int tileSize){
			return GetRandomPointInEllipse(radius, radius, tileSize);
		}

		public static Vector2 GetRandomPointInEllipse(int ellipse_Width, int ellipse_Height, int tileSize, int thresholdW = 0, int thresholdH = 0)
		{
			float t = 2*Mathf.PI * UnityEngine.Random.value;
			// Folding the sum of two uniform values gives r a density that rises linearly toward
			// 1, which spreads points evenly over the ellipse's area instead of bunching them at
			// the centre.
			float u = UnityEngine.Random.value + UnityEngine.Random.value;
			float r;
			if(u > 1)
				r = 2 - u;
			else
				r = u;

			return new Vector2(roundm((thresholdW + ellipse_Width*r) * Mathf.Cos(t), 1), roundm((thresholdH + ellipse_Height*r) * Mathf.Sin(t), 1));
		}
		public static float roundm(float n, float m) {
			// Rounds up to a multiple of m when n is an integer, so n=7 and m=4 gives 8. With m=1
			// this reduces to Floor(n).
			return Mathf.Floor((n + m - 1) / m) * m;
		}


		public static int getAbsOpti (int x) {
			// x>>31 is 0 for non-negative x and -1 otherwise. For x=-5 this gives (4) - (-1) = 5.
			return (x ^ (x >> 31)) - (x >> 31);
		}
		
		public static int getInvertOpti (int x) {
			return (x ^ -1) + 1; //(~x+1)
		}

		public static bool getIsEvenOpti (int x) {
			return (x & 1) == 0;
		}

		public static float StandardNormalDistribution(float mean, float sigma) {
			float u, v, S;
			do
			{
				u = 2.0f * UnityEngine.Random.value - 1.0f;
				v = 2.0f * UnityEngine.Random.value - 1.0f;
				S = u * u + v * v;
			}
			while (S >= 1.0);
			// This is the Marsaglia polar method: points outside the unit circle are rejected, and
			// the kept point is scaled to a normal sample.
			float fac = Mathf.Sqrt(-2.0f * Mathf.Log(S) / S);
			return u * fac * sigma + mean;
		}

		public static float StandardRange (float _minValue, float _maxValue) {
			float minValue = Mathf.Min (_minValue, _maxValue);
			float maxValue = Mathf.Max (_minValue, _maxValue);
			
			float mean = (minValue + maxValue) / 2;
			// Sigma is a quarter of the range, so the bounds sit two sigma from the mean. For
			// 0..10 that means mean 5 and sigma 2.5, and samples can fall outside the bounds.
			float sigma = (maxValue - mean) / 2;
			
			return StandardNormalDistribution(mean, sigma);
		}

		public static Vector3 gridToWorld (Vector2 v) {
			return new Vector3(v.x, 0, -v.y);
		}

		public static Vector3 sizeToWorld(Vector2 v) {
			return new Vector3(v.x, 0, v.y);
		}
	}
}
