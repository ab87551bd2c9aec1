// Stand-in for the Unity engine's Mesh: vertex data kept as given, and the box around the vertices.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField]
        Vector3[] verticesField = new Vector3[0];

        /// <summary>Setting the vertices works out the bounds again, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])verticesField.Clone(); }
            set
            {
                verticesField = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount
        {
            get { return verticesField.Length; }
        }

        /// <summary>
        /// Unlike Unity, which hands out copies of a mesh's arrays, these properties give and keep
        /// the array itself, so editing an element edits the mesh.
        /// </summary>
        [field: SerializeField]
        public Vector3[] normals { get; set; } = new Vector3[0];
        [field: SerializeField]
        public Vector4[] tangents { get; set; } = new Vector4[0];
        [field: SerializeField]
        public Vector2[] uv { get; set; } = new Vector2[0];
        [field: SerializeField]
        public int[] triangles { get; set; } = new int[0];
        [field: SerializeField]
        public Color32[] colors32 { get; set; } = new Color32[0];

        [field: SerializeField]
        public Bounds bounds { get; set; }

        public void Clear()
        {
            verticesField = new Vector3[0];
            normals = new Vector3[0];
            tangents = new Vector4[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors32 = new Color32[0];
            bounds = default(Bounds);
        }

        public void RecalculateBounds()
        {
            if (verticesField.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            Vector3 min = verticesField[0], max = verticesField[0];
            foreach (var v in verticesField)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
