/*
 * Draws a Mesh asset as a UI graphic inside its RectTransform. On each vertex rebuild,
 * OnPopulateMesh copies the source mesh into reused lists and gives every vertex the graphic's
 * color. Each vertex is rotated by eulers, shifted by offSet and stretched in x and y so the mesh
 * bounds match the rect, and the result is written to the target mesh. The setters mark vertices
 * or the material dirty so Graphic reruns the rebuild, and mainTexture picks the texture drawn.
 */
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace DALVERO.Core.UI
{
    [ExecuteInEditMode]
    public class UIMeshGraphic : MaskableGraphic
    {
        /// <summary>
        /// Source mesh. It is read rather than drawn directly, though each rebuild calls
        /// RecalculateBounds on it.
        /// </summary>
        [SerializeField] private Mesh _mesh;
        [SerializeField] private Texture _texture;
        [SerializeField] private Vector3 _eulers = Vector3.zero;
        /// <summary>
        /// Added after rotation and before the x/y stretch, so it is in mesh units.
        /// </summary>
        [SerializeField] private Vector3 _offSet = Vector3.zero;
        
        private const string texturePropertyName = "_MainTex";
        
        /// <summary>
        /// Buffers reused and cleared on every rebuild.
        /// </summary>
        private List<Color32> color32s = new List<Color32>();
        private List<Vector3> normals = new List<Vector3>();
        private List<Vector4> tangents = new List<Vector4>();
        private List<int> triangles = new List<int>();
        private List<Vector2> uvs = new List<Vector2>();
        private List<Vector3> vertices = new List<Vector3>();

        public Mesh mesh
        {
            get { return _mesh; }
            set {
                _mesh = value;
                SetVerticesDirty();
            }
        }
        public Texture texture
        {
            get
            {
                return _texture;
            }
            set
            {
                _texture = value;
                SetMaterialDirty();
            }
        }

        public Vector3 eulers
        {
            get {
                return _eulers;
            }
            set {
                _eulers = value;
                SetVerticesDirty();
            }
        }
        public Vector3 offSet
        {
            get {
                return _offSet;
            }
            set {
                _offSet = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get
            {
                // Order of preference: the texture field, then the material's main texture when it
                // has _MainTex, else the built-in white texture.
                if (texture != null)
                {
                    return texture;
                }
                else if (material != null && material.HasProperty(texturePropertyName))
                {
                    return material.mainTexture;
                }
                else
                {
                    return s_WhiteTexture;
                }
            }
        }

        protected override void OnPopulateMesh(Mesh targetMesh)
        {
            targetMesh.Clear();

            // With no mesh, the cleared target stays empty.
            if (mesh == null)
            {
                return;
            }

            // Set colors based on component color
            color32s.Clear();
            // Either branch yields one entry per vertex, each set to the graphic's color; the
            // mesh's own vertex colors are not kept.
            if (mesh.colors32.Length > 0 && mesh.colors32.Length == mesh.vertexCount)
            {
                color32s.AddRange(mesh.colors32);
                for (int i = 0; i < color32s.Count; i++)
                {
                    color32s[i] = color;
                }
            }
            else
            {
                for (int i = 0; i < mesh.vertexCount; i++)
                {
                    color32s.Add(color);
                }
            }

            // Just grab the rest of the data
            normals.Clear(); normals.AddRange(mesh.normals);
            tangents.Clear(); tangents.AddRange(mesh.tangents);
            triangles.Clear(); triangles.AddRange(mesh.triangles);
            uvs.Clear(); uvs.AddRange(mesh.uv);
            vertices.Clear(); vertices.AddRange(mesh.vertices);
            // Bounds come from the unrotated source mesh, so the stretch below fits its original
            // extents rather than the rotated shape.
            mesh.RecalculateBounds();

            // Resize the mesh to fit the rect transform, but keep original proportions
            float scaleX = 1;
            float scaleY = 1;
            Quaternion rot = Quaternion.Euler(eulers);
            
            // Each axis scales on its own: a 200x100 rect on 2x2 bounds gives scaleX 100 and
            // scaleY 50. If either bound is zero, both scales stay 1 and vertices stay in mesh
            // units; z is never scaled.
            if (mesh.bounds.size.y > 0 && mesh.bounds.size.x > 0)
            {
                RectTransform rt = transform as RectTransform;
                scaleX = rt.rect.width / mesh.bounds.size.x;
                scaleY = rt.rect.height / mesh.bounds.size.y;
            }
            for (int i = 0; i < vertices.Count; i++)
            {
                vertices[i] = RotateOffsetAndScale(vertices[i], rot, scaleX, scaleY);
            }
            for (int i = 0; i < normals.Count; i++)
            {
                // Normals and tangents are directions: rotated, not offset, and kept unit length. A
                // normal takes the inverse stretch, times scaleX * scaleY so that a zero-size rect
                // divides by nothing; normalizing drops that factor.
                Vector3 n = rot * normals[i];
                normals[i] = new Vector3(n.x * scaleY, n.y * scaleX, n.z * scaleX * scaleY).normalized;
            }
            for (int i = 0; i < tangents.Count; i++)
            {
                // Tangents take the forward stretch, are normalized, and keep w, the handedness
                // sign.
                Vector3 t = rot * new Vector3(tangents[i].x, tangents[i].y, tangents[i].z);
                t = new Vector3(t.x * scaleX, t.y * scaleY, t.z).normalized;
                tangents[i] = new Vector4(t.x, t.y, t.z, tangents[i].w);
            }
            // Vertices are set before triangles because Unity rejects triangle indices beyond the
            // current vertex count.
            targetMesh.vertices = vertices.ToArray();
            targetMesh.colors32 = color32s.ToArray();
            targetMesh.normals = normals.ToArray();
            targetMesh.tangents = tangents.ToArray();
            targetMesh.triangles = triangles.ToArray();
            targetMesh.uv = uvs.ToArray();
        }

        private Vector3 RotateOffsetAndScale(Vector3 v, Quaternion rot, float scaleX, float scaleY)
        {
            // Example: v = (1, 0, 0) with eulers (0, 0, 90) rotates to (0, 1, 0), offSet (0.5, 0,
            // 0) gives (0.5, 1, 0), and scales of 100 give (50, 100, 0).
            v = (rot * v) + offSet;
            v.x = v.x * scaleX;
            v.y = v.y * scaleY;
            return v;
        }
    }

}
