// Stand-in for the Unity engine's rendering parts: renderers, materials and their property blocks, shader property
// names and globals, lens flares, 3D text and lights. Nothing is drawn; each keeps what the code sets on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        [SerializeField]
        Material materialField;
        bool ownMaterial;

        [field: SerializeField]
        public bool enabled { get; set; } = true;

        /// <summary>The material shared with other renderers, as the asset holds it.</summary>
        public Material sharedMaterial
        {
            get { return materialField; }
            set
            {
                materialField = value;
                ownMaterial = false;
            }
        }

        /// <summary>This renderer's own material: the shared one is copied on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    materialField = materialField != null
                        ? Instantiate(materialField)
                        : new Material(null) { name = name + " (Instance)" };
                    ownMaterial = true;
                }
                return materialField;
            }
            set
            {
                materialField = value;
                ownMaterial = true;
            }
        }

        /// <summary>Copies the values set on this renderer into the given block.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(block);
        }

        /// <summary>Keeps a copy of the block's values, drawn over the material's.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>Per-renderer values of shader properties, by property id.</summary>
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetFloat(string name, float value)
        {
            values[Shader.PropertyToID(name)] = value;
        }

        public void SetColor(string name, Color value)
        {
            values[Shader.PropertyToID(name)] = value;
        }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            values.Clear();
            foreach (var pair in other.values)
                values[pair.Key] = pair.Value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        /// <summary>The same number for the same property name, for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
                ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(int nameID, float value)
        {
            globals[nameID] = value;
        }

        public static void SetGlobalVector(int nameID, Vector4 value)
        {
            globals[nameID] = value;
        }
    }

    /// <summary>A shader's settings: its property values and enabled keywords.</summary>
    public class Material : Object
    {
        [System.Serializable]
        class Property
        {
            public int id;
            public object value;
        }

        static readonly int mainTexId = Shader.PropertyToID("_MainTex");
        static readonly int colorId = Shader.PropertyToID("_Color");

        [SerializeField]
        List<Property> properties = new List<Property>();
        [SerializeField]
        List<string> keywords = new List<string>();

        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        [field: SerializeField]
        public Shader shader { get; set; }

        /// <summary>Every material has its main colour and texture; other properties once they are set.</summary>
        public bool HasProperty(string name)
        {
            var id = Shader.PropertyToID(name);
            return id == mainTexId || id == colorId || properties.Exists(p => p.id == id);
        }

        void Set(int nameID, object value)
        {
            var property = properties.Find(p => p.id == nameID);
            if (property == null)
                properties.Add(property = new Property { id = nameID });
            property.value = value;
        }

        public void SetFloat(int nameID, float value)
        {
            Set(nameID, value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            Set(nameID, value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            Set(nameID, value);
        }

        /// <summary>The texture of its _MainTex property.</summary>
        public Texture mainTexture
        {
            get
            {
                var property = properties.Find(p => p.id == mainTexId);
                return property == null ? null : property.value as Texture;
            }
            set { Set(mainTexId, value); }
        }

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword))
                keywords.Add(keyword);
        }
    }

    /// <summary>A flare asset: the look of a lens flare.</summary>
    public sealed class Flare : Object
    {
    }

    public sealed class LensFlare : Behaviour
    {
        [field: SerializeField]
        public Flare flare { get; set; }
        [field: SerializeField]
        public float brightness { get; set; } = 1f;
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Text shown as a mesh in the 3D world.</summary>
    public sealed class TextMesh : Component
    {
        [field: SerializeField]
        public string text { get; set; } = "";
    }

    public sealed class Light : Behaviour
    {
    }
}
