// Stand-in for Unity's Material and Shader (UnityEngine): shader names and named properties kept in a dictionary, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        Shader()
        {
        }

        /// <summary>
        /// Any name gives a new Shader here, never null, unlike Unity, whose Shader.Find gives null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        // Unity has no such constructor: it makes the blank material that Resources.Load hands out.
        public Material() : this(Shader.Find("Standard"))
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        T Get<T>(string name)
        {
            return properties.TryGetValue(name, out object value) && value is T t ? t : default(T);
        }

        /// <summary>
        /// True only for properties set on this material, unlike Unity, which answers from the
        /// shader's declared properties whether or not they were set.
        /// </summary>
        public bool HasProperty(string name)
        {
            return properties.ContainsKey(name);
        }

        // Colours are stored as vectors and ints as floats, as Unity does.
        public void SetColor(string name, Color value)
        {
            properties[name] = (Vector4)value;
        }

        public Color GetColor(string name)
        {
            return Get<Vector4>(name);
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return Get<Vector4>(name);
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInt(string name, int value)
        {
            properties[name] = (float)value;
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name);
        }
    }
}
