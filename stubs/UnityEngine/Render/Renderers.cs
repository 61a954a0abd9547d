// Stand-in for Unity's renderers and MeshFilter (UnityEngine): they hold their mesh, materials and settings and draw nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];
        Material[] ownMaterials;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // As in Unity, the first read gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!ReferenceEquals(ownMaterials, sharedMaterials))
                {
                    ownMaterials = new Material[Math.Max(1, sharedMaterials.Length)];
                    for (int i = 0; i < ownMaterials.Length; i++)
                    {
                        Material shared = i < sharedMaterials.Length ? sharedMaterials[i] : null;
                        // Copies keep the shared material's name, while Unity adds " (Instance)"
                        // to the name of each copy it makes.
                        ownMaterials[i] = shared != null ? new Material(shared) : new Material();
                    }
                    sharedMaterials = ownMaterials;
                }
                return (Material[])ownMaterials.Clone();
            }
            set { sharedMaterials = ownMaterials = (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return materials[0]; }
            set { sharedMaterials = ownMaterials = new[] { value }; }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return mesh != null ? Collider.WorldBounds(transform.localToWorldMatrix, mesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// It holds no mesh, and its bounds come from a MeshFilter, unlike Unity's SkinnedMeshRenderer,
    /// which keeps its own sharedMesh.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = { Vector3.zero, Vector3.forward };
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh ownMesh;

        // As in Unity, the first read gives this filter its own copy of the shared mesh (a new one if none).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = ownMesh = new Mesh();
                }
                else if (!ReferenceEquals(ownMesh, sharedMesh))
                {
                    // The copy keeps the shared mesh's name, while Unity adds " Instance" to it.
                    sharedMesh = ownMesh = sharedMesh.Copy();
                }
                return sharedMesh;
            }
            set { sharedMesh = ownMesh = value; }
        }
    }
}
