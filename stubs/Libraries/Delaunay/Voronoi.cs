// Replacement of an outside library, written for this program: the "Delaunay" / "Delaunay.Geo"
// Voronoi package (Voronoi, Site, Edge, LineSegment, KruskalType), only what the game's level
// generator calls: the Delaunay triangulation of the sites (Bowyer-Watson), its edges, and the
// minimum or maximum spanning tree of the triangulation (Kruskal with union-find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Delaunay.Geo;

namespace Delaunay.Geo
{
	/// <summary>A segment between two points; either end may be missing (null).</summary>
	public sealed class LineSegment
	{
		public Vector2? p0;
		public Vector2? p1;

		public LineSegment (Vector2? p0, Vector2? p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
	}
}

namespace Delaunay
{
	public enum KruskalType { MIN, MAX }

	/// <summary>One input point of the diagram.</summary>
	public sealed class Site
	{
		public readonly Vector2 Coord;
		internal readonly int index;

		internal Site (Vector2 coord, int index)
		{
			Coord = coord;
			this.index = index;
		}
	}

	/// <summary>An edge of the Delaunay triangulation, between two sites.</summary>
	public sealed class Edge
	{
		public readonly Site leftSite;
		public readonly Site rightSite;

		internal Edge (Site left, Site right)
		{
			leftSite = left;
			rightSite = right;
		}

		public LineSegment DelaunayLine () { return new LineSegment (leftSite.Coord, rightSite.Coord); }
	}

	public sealed class Voronoi
	{
		readonly List<Site> sites = new List<Site> ();
		readonly List<Edge> edges = new List<Edge> ();

		public Voronoi (List<Vector2> points, List<uint> colors, Rect plotBounds)
		{
			// Equal points make one site.
			foreach (Vector2 p in points) {
				if (sites.Any (s => s.Coord.x == p.x && s.Coord.y == p.y))
					continue;
				sites.Add (new Site (p, sites.Count));
			}
			Triangulate ();
		}

		public List<Edge> Edges () { return new List<Edge> (edges); }

		public List<LineSegment> DelaunayTriangulation ()
		{
			return edges.Select (e => e.DelaunayLine ()).ToList ();
		}

		/// <summary>
		/// Kruskal over the triangulation edges, shortest first for MIN (longest first for MAX),
		/// joining two parts only when the edge links different parts (union-find).
		/// </summary>
		public List<LineSegment> SpanningTree (KruskalType type = KruskalType.MIN)
		{
			IEnumerable<Edge> sorted = type == KruskalType.MAX
				? edges.OrderByDescending (Length)
				: edges.OrderBy (Length);

			int[] parent = Enumerable.Range (0, sites.Count).ToArray ();
			int[] rank = new int[sites.Count];
			List<LineSegment> tree = new List<LineSegment> ();

			foreach (Edge e in sorted) {
				int a = FindRoot (parent, e.leftSite.index);
				int b = FindRoot (parent, e.rightSite.index);
				if (a == b)
					continue;
				if (rank [a] < rank [b]) {
					int t = a; a = b; b = t;
				}
				parent [b] = a;
				if (rank [a] == rank [b])
					rank [a]++;
				tree.Add (e.DelaunayLine ());
			}
			return tree;
		}

		static double Length (Edge e)
		{
			double dx = (double)e.leftSite.Coord.x - e.rightSite.Coord.x;
			double dy = (double)e.leftSite.Coord.y - e.rightSite.Coord.y;
			return Math.Sqrt (dx * dx + dy * dy);
		}

		static int FindRoot (int[] parent, int i)
		{
			while (parent [i] != i) {
				parent [i] = parent [parent [i]];
				i = parent [i];
			}
			return i;
		}

		#region Bowyer-Watson

		sealed class Tri
		{
			public int a, b, c;
			public Tri (int a, int b, int c) { this.a = a; this.b = b; this.c = c; }
			public bool Has (int v) { return a == v || b == v || c == v; }
		}

		double[] xs, ys;

		// Positive when d lies strictly inside the circle through a, b, c (any orientation).
		double InCircle (Tri t, int d)
		{
			double adx = xs [t.a] - xs [d], ady = ys [t.a] - ys [d];
			double bdx = xs [t.b] - xs [d], bdy = ys [t.b] - ys [d];
			double cdx = xs [t.c] - xs [d], cdy = ys [t.c] - ys [d];
			double det = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
			           - (bdx * bdx + bdy * bdy) * (adx * cdy - cdx * ady)
			           + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
			return Orient (t.a, t.b, t.c) > 0 ? det : -det;
		}

		double Orient (int a, int b, int c)
		{
			return (xs [b] - xs [a]) * (ys [c] - ys [a]) - (ys [b] - ys [a]) * (xs [c] - xs [a]);
		}

		void Triangulate ()
		{
			int n = sites.Count;
			if (n < 2)
				return;

			// Site coordinates, then three far corners of a triangle holding them all.
			xs = new double[n + 3];
			ys = new double[n + 3];
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			for (int i = 0; i < n; i++) {
				xs [i] = sites [i].Coord.x;
				ys [i] = sites [i].Coord.y;
				minX = Math.Min (minX, xs [i]); maxX = Math.Max (maxX, xs [i]);
				minY = Math.Min (minY, ys [i]); maxY = Math.Max (maxY, ys [i]);
			}
			double span = Math.Max (Math.Max (maxX - minX, maxY - minY), 1.0) * 1000.0;
			double midX = (minX + maxX) / 2, midY = (minY + maxY) / 2;
			xs [n] = midX - 2 * span; ys [n] = midY - span;
			xs [n + 1] = midX + 2 * span; ys [n + 1] = midY - span;
			xs [n + 2] = midX; ys [n + 2] = midY + 2 * span;

			List<Tri> tris = new List<Tri> { new Tri (n, n + 1, n + 2) };

			for (int p = 0; p < n; p++) {
				// The triangles whose circumcircle holds the new point make a hole around it.
				List<Tri> bad = tris.Where (t => InCircle (t, p) > 0).ToList ();

				// The border of the hole: edges that belong to exactly one bad triangle.
				List<int[]> border = new List<int[]> ();
				foreach (Tri t in bad) {
					foreach (int[] e in new[] { new[] { t.a, t.b }, new[] { t.b, t.c }, new[] { t.c, t.a } }) {
						int shared = bad.Count (o => o != t && o.Has (e [0]) && o.Has (e [1]));
						if (shared == 0)
							border.Add (e);
					}
				}
				tris.RemoveAll (bad.Contains);
				foreach (int[] e in border) {
					if (Orient (e [0], e [1], p) != 0)
						tris.Add (new Tri (e [0], e [1], p));
				}
			}

			// Edges between sites, each once, in the order met.
			HashSet<long> seen = new HashSet<long> ();
			foreach (Tri t in tris) {
				foreach (int[] e in new[] { new[] { t.a, t.b }, new[] { t.b, t.c }, new[] { t.c, t.a } }) {
					if (e [0] >= n || e [1] >= n)
						continue;
					int lo = Math.Min (e [0], e [1]), hi = Math.Max (e [0], e [1]);
					long key = (long)lo * (n + 3) + hi;
					if (seen.Add (key))
						edges.Add (new Edge (sites [lo], sites [hi]));
				}
			}
		}

		#endregion
	}
}
