// Stand-in for Unity's Mesh (UnityEngine): vertex data, bounds, normals and combining, headless.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        internal Vector3[] verts = new Vector3[0];
        internal int[] tris = new int[0];
        Vector3[] norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uv0 = new Vector2[0];
        Vector2[] uv1 = new Vector2[0];
        Color[] cols = new Color[0];
        public Rendering.IndexFormat indexFormat;
        public Bounds bounds;

        // Like Unity, the array properties hand out and take copies.
        static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }

        public Vector3[] vertices
        {
            get { return Copy(verts); }
            set { verts = Copy(value); }
        }

        // Setting the triangles recalculates the bounds, as in Unity.
        public int[] triangles
        {
            get { return Copy(tris); }
            // No check is made on the indices here, unlike Unity, which refuses triangles whose
            // count is not a multiple of three or that point past the vertices.
            set
            {
                tris = Copy(value);
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return Copy(norms); }
            set { norms = Copy(value); }
        }

        public Vector4[] tangents
        {
            get { return Copy(tans); }
            set { tans = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return Copy(uv0); }
            set { uv0 = Copy(value); }
        }

        public Vector2[] uv2
        {
            get { return Copy(uv1); }
            set { uv1 = Copy(value); }
        }

        public Color[] colors
        {
            get { return Copy(cols); }
            set { cols = Copy(value); }
        }

        public int subMeshCount
        {
            get { return 1; }
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name, verts = verts, tris = tris, norms = norms, tans = tans, uv0 = uv0, uv1 = uv1, cols = cols, indexFormat = indexFormat, bounds = bounds };
        }

        public void Clear()
        {
            verts = new Vector3[0];
            tris = new int[0];
            norms = new Vector3[0];
            tans = new Vector4[0];
            uv0 = new Vector2[0];
            uv1 = new Vector2[0];
            cols = new Color[0];
        }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in verts)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        // Area-weighted face normals summed at each vertex; front faces are clockwise.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                for (int k = 0; k < 3; k++)
                {
                    n[tris[i + k]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            norms = n;
        }

        // One triangle list in the end (sub-meshes are not kept apart); vertices, normals and uv are combined.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> t = new List<int>();
            bool hasNormals = false, hasUv = false;
            foreach (CombineInstance c in combine)
            {
                Mesh m = c.mesh;
                if (m == null)
                {
                    continue;
                }
                Matrix4x4 x = useMatrices ? c.transform : Matrix4x4.identity;
                foreach (int i in m.tris)
                {
                    t.Add(v.Count + i);
                }
                for (int i = 0; i < m.verts.Length; i++)
                {
                    v.Add(x.MultiplyPoint3x4(m.verts[i]));
                    n.Add(i < m.norms.Length ? x.MultiplyVector(m.norms[i]).normalized : Vector3.zero);
                    uvs.Add(i < m.uv0.Length ? m.uv0[i] : Vector2.zero);
                }
                hasNormals |= m.norms.Length > 0;
                hasUv |= m.uv0.Length > 0;
            }
            Clear();
            verts = v.ToArray();
            tris = t.ToArray();
            norms = hasNormals ? n.ToArray() : norms;
            uv0 = hasUv ? uvs.ToArray() : uv0;
            RecalculateBounds();
        }

        /// <summary>
        /// Empty, so the data stays readable even when markNoLongerReadable is true, unlike Unity,
        /// where reading the mesh from script then stops working.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
        }

        public void MarkDynamic()
        {
        }
    }
}
