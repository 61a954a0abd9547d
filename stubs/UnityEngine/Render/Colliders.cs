// Stand-in for Unity's colliders (UnityEngine): box, sphere, capsule and mesh shapes in world space, for ray casts.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The shapes below compute these bounds even for a disabled collider or an inactive
        /// object, unlike Unity, which then gives an empty box.
        /// </summary>
        public abstract Bounds bounds { get; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            Vector3 d = ray.direction.normalized;
            float t = Intersect(ray.origin, d, transform.localToWorldMatrix, out Vector3 normal);
            hitInfo = default(RaycastHit);
            if (t < 0f || t > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.origin + d * t, normal = normal.normalized, distance = t, collider = this };
            return true;
        }

        // Distance along the unit direction d to where the ray enters the shape; negative when it misses
        // or, as in Unity, when o is inside a solid shape. m is the local-to-world matrix.
        internal abstract float Intersect(Vector3 o, Vector3 d, Matrix4x4 m, out Vector3 normal);

        internal static Vector3 Axis(int i)
        {
            return i % 3 == 0 ? Vector3.right : i % 3 == 1 ? Vector3.up : Vector3.forward;
        }

        internal static float Get(Vector3 v, int i)
        {
            return i % 3 == 0 ? v.x : i % 3 == 1 ? v.y : v.z;
        }

        internal static float Scale(Matrix4x4 m, int i)
        {
            return m.MultiplyVector(Axis(i)).magnitude;
        }

        internal static Bounds WorldBounds(Matrix4x4 m, Bounds local)
        {
            Vector3 e = local.extents;
            Bounds b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }
            return b;
        }

        internal static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 w = o - c;
            float b = Vector3.Dot(w, d), q = w.sqrMagnitude - r * r, disc = b * b - q;
            return q <= 0f || disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBounds(transform.localToWorldMatrix, new Bounds(center, size)); }
        }

        internal override float Intersect(Vector3 o, Vector3 d, Matrix4x4 m, out Vector3 normal)
        {
            // Slab test in local space; the ray parameter stays the world distance.
            normal = Vector3.zero;
            Matrix4x4 inv = m.inverse;
            Vector3 lo = inv.MultiplyPoint3x4(o), ld = inv.MultiplyVector(d);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float p = Get(lo, i), v = Get(ld, i), c = Get(center, i), h = Math.Abs(Get(size, i)) * 0.5f;
                if (Math.Abs(v) < 1e-12f)
                {
                    if (p < c - h || p > c + h)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (c - h - p) / v, t2 = (c + h - p) / v;
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Math.Min(tMax, t2);
            }
            // The face normal maps to world space as the cross product of the two other world axes.
            normal = Vector3.Cross(m.MultiplyVector(Axis(axis + 1)), m.MultiplyVector(Axis(axis + 2)));
            if (Vector3.Dot(normal, d) > 0f)
            {
                normal = -normal;
            }
            return tMin >= 0f && tMin <= tMax ? tMin : -1f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius(Matrix4x4 m)
        {
            return radius * Math.Max(Scale(m, 0), Math.Max(Scale(m, 1), Scale(m, 2)));
        }

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                return new Bounds(m.MultiplyPoint3x4(center), Vector3.one * 2f * WorldRadius(m));
            }
        }

        internal override float Intersect(Vector3 o, Vector3 d, Matrix4x4 m, out Vector3 normal)
        {
            Vector3 c = m.MultiplyPoint3x4(center);
            float t = RaySphere(o, d, c, WorldRadius(m));
            normal = o + d * t - c;
            return t;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        // The world segment between the centres of the two end spheres, and the world radius.
        void Segment(Matrix4x4 m, out Vector3 a, out Vector3 b, out float r)
        {
            r = radius * Math.Max(Scale(m, direction + 1), Scale(m, direction + 2));
            Vector3 axis = m.MultiplyVector(Axis(direction));
            Vector3 half = axis.normalized * Math.Max(height * 0.5f * axis.magnitude - r, 0f);
            a = m.MultiplyPoint3x4(center) - half;
            b = m.MultiplyPoint3x4(center) + half;
        }

        public override Bounds bounds
        {
            get
            {
                Segment(transform.localToWorldMatrix, out Vector3 a, out Vector3 b, out float r);
                Bounds bounds = new Bounds(a, Vector3.one * 2f * r);
                bounds.Encapsulate(new Bounds(b, Vector3.one * 2f * r));
                return bounds;
            }
        }

        internal override float Intersect(Vector3 o, Vector3 d, Matrix4x4 m, out Vector3 normal)
        {
            Segment(m, out Vector3 a, out Vector3 b, out float r);
            float length = (b - a).magnitude;
            Vector3 u = (b - a).normalized, w = o - a;
            normal = Vector3.zero;
            if ((o - (a + u * Mathf.Clamp(Vector3.Dot(w, u), 0f, length))).sqrMagnitude <= r * r)
            {
                return -1f;
            }
            float best = -1f;
            // Side: the infinite cylinder around the segment, kept between its ends.
            Vector3 dp = d - u * Vector3.Dot(d, u), wp = w - u * Vector3.Dot(w, u);
            float qa = dp.sqrMagnitude, qb = Vector3.Dot(dp, wp), disc = qb * qb - qa * (wp.sqrMagnitude - r * r);
            if (qa > 1e-12f && disc >= 0f)
            {
                float t = (-qb - (float)Math.Sqrt(disc)) / qa, s = Vector3.Dot(w + d * t, u);
                if (t >= 0f && s >= 0f && s <= length)
                {
                    best = t;
                    normal = wp + dp * t;
                }
            }
            foreach (Vector3 end in new[] { a, b })
            {
                float t = RaySphere(o, d, end, r);
                if (t >= 0f && (best < 0f || t < best))
                {
                    best = t;
                    normal = o + d * t - end;
                }
            }
            return best;
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] Mesh mesh;

        // Unset, it is the mesh of the object's MeshFilter.
        public Mesh sharedMesh
        {
            get
            {
                MeshFilter filter = mesh != null ? null : GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : mesh;
            }
            set { mesh = value; }
        }

        public override Bounds bounds
        {
            get { return sharedMesh != null ? WorldBounds(transform.localToWorldMatrix, sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero); }
        }

        internal override float Intersect(Vector3 o, Vector3 d, Matrix4x4 m, out Vector3 normal)
        {
            normal = Vector3.zero;
            Mesh shape = sharedMesh;
            if (shape == null)
            {
                return -1f;
            }
            Vector3[] w = new Vector3[shape.verts.Length];
            for (int i = 0; i < w.Length; i++)
            {
                w[i] = m.MultiplyPoint3x4(shape.verts[i]);
            }
            bool mirrored = Vector3.Dot(Vector3.Cross(m.MultiplyVector(Vector3.right), m.MultiplyVector(Vector3.up)), m.MultiplyVector(Vector3.forward)) < 0f;
            int[] tris = shape.tris;
            float best = -1f;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = w[tris[i]], e1 = w[tris[i + 1]] - a, e2 = w[tris[i + 2]] - a;
                Vector3 n = mirrored ? Vector3.Cross(e2, e1) : Vector3.Cross(e1, e2);
                // Front faces only (clockwise seen from the front), like Unity's queries by default.
                if (Vector3.Dot(n, d) >= 0f)
                {
                    continue;
                }
                Vector3 p = Vector3.Cross(d, e2), s = o - a, q = Vector3.Cross(s, e1);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f)
                {
                    continue;
                }
                float bu = Vector3.Dot(s, p) / det, bv = Vector3.Dot(d, q) / det, t = Vector3.Dot(e2, q) / det;
                if (bu >= 0f && bv >= 0f && bu + bv <= 1f && t >= 0f && (best < 0f || t < best))
                {
                    best = t;
                    normal = n;
                }
            }
            return best;
        }
    }
}
