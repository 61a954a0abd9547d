// Stand-in for the EarcutNet library (EarcutNet.Earcut): polygon triangulation by ear clipping, the holes joined to
// the outline by bridges. Triangles index the input vertices.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarcutNet
{
    public static class Earcut
    {
        // data: x0, y0, x1, y1, ...; holeIndices: the first vertex of each hole ring.
        public static List<int> Tessellate(double[] data, int[] holeIndices)
        {
            int n = data.Length / 2, start = 0;
            List<List<int>> rings = new List<List<int>>();
            // A null holeIndices throws here, whereas EarcutNet takes null as a polygon without
            // holes.
            foreach (int end in holeIndices.Concat(new[] { n }))
            {
                rings.Add(Enumerable.Range(start, end - start).ToList());
                start = end;
            }
            List<int> poly = Oriented(data, rings[0], true);
            // Holes of fewer than three vertices are dropped here, whereas earcut keeps a
            // one-vertex hole as a Steiner point of the triangulation.
            foreach (List<int> hole in rings.Skip(1).Where(r => r.Count > 2).OrderByDescending(r => r.Max(i => data[2 * i])))
            {
                poly = Bridge(data, poly, Oriented(data, hole, false));
            }
            return Clip(data, poly);
        }

        static double Cross(double[] d, int a, int b, int c)
        {
            return (d[2 * b] - d[2 * a]) * (d[2 * c + 1] - d[2 * a + 1]) - (d[2 * b + 1] - d[2 * a + 1]) * (d[2 * c] - d[2 * a]);
        }

        static bool Same(double[] d, int a, int b)
        {
            return d[2 * a] == d[2 * b] && d[2 * a + 1] == d[2 * b + 1];
        }

        // Counter-clockwise for the outline, clockwise for a hole.
        static List<int> Oriented(double[] d, List<int> ring, bool ccw)
        {
            double area = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                int a = ring[i], b = ring[(i + 1) % ring.Count];
                area += d[2 * a] * d[2 * b + 1] - d[2 * b] * d[2 * a + 1];
            }
            return (area > 0) == ccw ? ring : Enumerable.Reverse(ring).ToList();
        }

        static bool Crosses(double[] d, int p, int q, int a, int b)
        {
            if (Same(d, p, a) || Same(d, p, b) || Same(d, q, a) || Same(d, q, b))
            {
                return false;
            }
            return Math.Sign(Cross(d, p, q, a)) * Math.Sign(Cross(d, p, q, b)) < 0 && Math.Sign(Cross(d, a, b, p)) * Math.Sign(Cross(d, a, b, q)) < 0;
        }

        // Joins the hole to the nearest outline vertex that its rightmost vertex sees.
        static List<int> Bridge(double[] d, List<int> poly, List<int> hole)
        {
            int h = hole.IndexOf(hole.OrderByDescending(i => d[2 * i]).First());
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < poly.Count; i++)
            {
                double dx = d[2 * poly[i]] - d[2 * hole[h]], dy = d[2 * poly[i] + 1] - d[2 * hole[h] + 1], distance = dx * dx + dy * dy;
                if (distance < bestDistance && !Edges(poly).Concat(Edges(hole)).Any(e => Crosses(d, hole[h], poly[i], e.Item1, e.Item2)))
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            if (best < 0)
            {
                return poly;
            }
            List<int> joined = poly.Take(best + 1).ToList();
            joined.AddRange(hole.Skip(h).Concat(hole.Take(h + 1)));
            joined.Add(poly[best]);
            joined.AddRange(poly.Skip(best + 1));
            return joined;
        }

        static IEnumerable<Tuple<int, int>> Edges(List<int> ring)
        {
            return ring.Select((v, i) => Tuple.Create(v, ring[(i + 1) % ring.Count]));
        }

        static bool Inside(double[] d, int p, int a, int b, int c)
        {
            if (Same(d, p, a) || Same(d, p, b) || Same(d, p, c))
            {
                return false;
            }
            return Cross(d, a, b, p) >= 0 && Cross(d, b, c, p) >= 0 && Cross(d, c, a, p) >= 0;
        }

        static List<int> Clip(double[] d, List<int> poly)
        {
            List<int> triangles = new List<int>();
            List<int> left = new List<int>(poly);
            while (left.Count >= 3)
            {
                int count = left.Count, ear = 0;
                // When no corner is an ear, this stub just cuts the first corner; earcut first
                // drops duplicate and collinear points, cures local self-intersections and splits
                // the polygon before it gives up.
                for (int i = 0; i < count; i++)
                {
                    int a = left[(i + count - 1) % count], b = left[i], c = left[(i + 1) % count];
                    if (Cross(d, a, b, c) > 0 && !left.Any(p => Inside(d, p, a, b, c)))
                    {
                        ear = i;
                        break;
                    }
                }
                // With no ear left (a degenerate ring), the first corner goes anyway.
                triangles.AddRange(new[] { left[(ear + count - 1) % count], left[ear], left[(ear + 1) % count] });
                left.RemoveAt(ear);
            }
            return triangles;
        }
    }
}
