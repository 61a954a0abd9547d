// Stand-in for Unity's built-in primitives (UnityEngine): meshes, renderer and collider that GameObject.CreatePrimitive gives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    internal static class PrimitiveFactory
    {
        // Unity's sizes: cube and quad of 1, plane of 10 facing +Y, quad facing -Z, sphere of radius 0.5,
        // capsule and cylinder 2 high with radius 0.5 along Y.
        internal static GameObject Create(PrimitiveType type)
        {
            Builder b = new Builder();
            switch (type)
            {
                case PrimitiveType.Cube:
                    foreach (Vector3 n in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
                    {
                        Vector3 u = n.x != 0f ? Vector3.forward : Vector3.right;
                        b.Grid(n * 0.5f, n, u, Vector3.Cross(n, u), 1f, 1);
                    }
                    break;
                case PrimitiveType.Quad:
                    b.Grid(Vector3.zero, Vector3.back, Vector3.right, Vector3.up, 1f, 1);
                    break;
                case PrimitiveType.Plane:
                    b.Grid(Vector3.zero, Vector3.up, Vector3.right, Vector3.forward, 10f, 10);
                    break;
                case PrimitiveType.Cylinder:
                    Vector2 down = new Vector2(0f, -1f), side = new Vector2(1f, 0f), up = new Vector2(0f, 1f);
                    b.Lathe(new[] { new Vector2(0f, -1f), new Vector2(0.5f, -1f) }, new[] { down, down });
                    b.Lathe(new[] { new Vector2(0.5f, -1f), new Vector2(0.5f, 1f) }, new[] { side, side });
                    b.Lathe(new[] { new Vector2(0.5f, 1f), new Vector2(0f, 1f) }, new[] { up, up });
                    break;
                default:
                    b.Round(type == PrimitiveType.Capsule ? 0.5f : 0f);
                    break;
            }
            GameObject go = new GameObject(type.ToString());
            Mesh mesh = b.ToMesh(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Default-Material" };
            switch (type)
            {
                case PrimitiveType.Cube:
                    go.AddComponent<BoxCollider>();
                    break;
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Quad:
                case PrimitiveType.Plane:
                    go.AddComponent<MeshCollider>().sharedMesh = mesh;
                    break;
                default:
                    go.AddComponent<CapsuleCollider>();
                    break;
            }
            return go;
        }

        sealed class Builder
        {
            readonly List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
            readonly List<Vector2> uv = new List<Vector2>();
            readonly List<int> t = new List<int>();

            internal Mesh ToMesh(string name)
            {
                // The mesh gets no tangents, unlike Unity's built-in primitives, which carry them.
                Mesh mesh = new Mesh { name = name, vertices = v.ToArray(), normals = n.ToArray(), uv = uv.ToArray() };
                mesh.triangles = t.ToArray();
                return mesh;
            }

            // Cell with corners a, b (along u) and c, d (one step along w), front side towards normal.
            void Quad(int a, int b, int c, int d, bool flip)
            {
                t.AddRange(flip ? new[] { a, c, b, b, c, d } : new[] { a, b, c, b, d, c });
            }

            // A flat square of the given size, cut in cells, spanned by u and w around centre.
            internal void Grid(Vector3 centre, Vector3 normal, Vector3 u, Vector3 w, float size, int cells)
            {
                int first = v.Count;
                for (int j = 0; j <= cells; j++)
                {
                    for (int i = 0; i <= cells; i++)
                    {
                        v.Add(centre + (u * ((float)i / cells - 0.5f) + w * ((float)j / cells - 0.5f)) * size);
                        n.Add(normal);
                        uv.Add(new Vector2((float)i / cells, (float)j / cells));
                    }
                }
                bool flip = Vector3.Dot(Vector3.Cross(u, w), normal) < 0f;
                for (int j = 0; j < cells; j++)
                {
                    for (int i = 0; i < cells; i++)
                    {
                        int a = first + j * (cells + 1) + i;
                        Quad(a, a + 1, a + cells + 1, a + cells + 2, flip);
                    }
                }
            }

            // Turns a profile of (radius, y) points with their (radial, y) normals around the Y axis;
            // the outside is on the right when walking along the profile.
            internal void Lathe(Vector2[] profile, Vector2[] normals)
            {
                const int segments = 24;
                int first = v.Count;
                for (int k = 0; k < profile.Length; k++)
                {
                    for (int s = 0; s <= segments; s++)
                    {
                        double a = 2.0 * Math.PI * s / segments;
                        float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
                        v.Add(new Vector3(profile[k].x * cos, profile[k].y, profile[k].x * sin));
                        n.Add(new Vector3(normals[k].x * cos, normals[k].y, normals[k].x * sin));
                        uv.Add(new Vector2((float)s / segments, (float)k / (profile.Length - 1)));
                    }
                }
                for (int k = 0; k + 1 < profile.Length; k++)
                {
                    for (int s = 0; s < segments; s++)
                    {
                        int a = first + k * (segments + 1) + s;
                        Quad(a, a + 1, a + segments + 1, a + segments + 2, true);
                    }
                }
            }

            // A sphere of radius 0.5 whose halves are moved apart by stretch each (a capsule when stretch > 0).
            internal void Round(float stretch)
            {
                List<Vector2> profile = new List<Vector2>(), normals = new List<Vector2>();
                for (int i = 0; i <= 12; i++)
                {
                    double a = (i * 15 - 90) * Math.PI / 180.0;
                    Vector2 dir = new Vector2((float)Math.Cos(a), (float)Math.Sin(a));
                    if (i == 6 && stretch > 0f)
                    {
                        profile.Add(dir * 0.5f - new Vector2(0f, stretch));
                        normals.Add(dir);
                    }
                    profile.Add(dir * 0.5f + new Vector2(0f, i < 6 ? -stretch : stretch));
                    normals.Add(dir);
                }
                Lathe(profile.ToArray(), normals.ToArray());
            }
        }
    }
}
