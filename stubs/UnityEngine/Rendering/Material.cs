// Stand-in for Unity's Shader and Material: they hold the properties and keywords set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> ourShaders = new Dictionary<string, Shader>();

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        // Every name is found: the same Shader object for the same name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader res;
            // Unity gives null for a shader it cannot find; here an unknown name creates one and
            // caches it.
            if (!ourShaders.TryGetValue(name, out res))
            {
                res = new Shader(name);
                ourShaders[name] = res;
            }
            return res;
        }
    }

    public class Material : Object
    {
        private Shader myShader;
        private readonly Dictionary<string, float> myFloats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> myColors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> myVectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> myTextures = new Dictionary<string, Texture>();
        private readonly HashSet<string> myKeywords = new HashSet<string>();

        public Material(Shader shader)
        {
            myShader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            name = source.name;
            CopyPropertiesFromMaterial(source);
            myShader = source.myShader;
        }

        public Shader shader
        {
            get { return myShader; }
            set { myShader = value; }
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

        public void SetFloat(string name, float value) { myFloats[name] = value; }

        public void SetColor(string name, Color value) { myColors[name] = value; myVectors.Remove(name); }

        public Color GetColor(string name)
        {
            Color c;
            if (myColors.TryGetValue(name, out c)) return c;
            Vector4 v;
            if (myVectors.TryGetValue(name, out v)) return new Color(v.x, v.y, v.z, v.w);
            return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }

        // Colours and vectors share their storage as in Unity.
        public void SetVector(string name, Vector4 value) { myVectors[name] = value; myColors.Remove(name); }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            if (myVectors.TryGetValue(name, out v)) return v;
            Color c;
            if (myColors.TryGetValue(name, out c)) return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
        }

        public void SetTexture(string name, Texture value) { myTextures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture t;
            return myTextures.TryGetValue(name, out t) ? t : null;
        }

        public void EnableKeyword(string keyword) { myKeywords.Add(keyword); }
        public void DisableKeyword(string keyword) { myKeywords.Remove(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            foreach (KeyValuePair<string, float> p in mat.myFloats) myFloats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in mat.myColors) myColors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector4> p in mat.myVectors) myVectors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in mat.myTextures) myTextures[p.Key] = p.Value;
            foreach (string k in mat.myKeywords) myKeywords.Add(k);
        }
    }
}
