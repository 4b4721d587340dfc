// Stand-in for Unity's Shader and Material: they hold the properties and keywords set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> ourShaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> ourPropertyIds = new Dictionary<string, int>();
        private static readonly List<string> ourPropertyNames = new List<string>();

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        // Every name is found: the same Shader object for the same name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader res;
            if (!ourShaders.TryGetValue(name, out res))
            {
                res = new Shader(name);
                ourShaders[name] = res;
            }
            return res;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ourPropertyIds.TryGetValue(name, out id))
            {
                id = ourPropertyNames.Count;
                ourPropertyNames.Add(name);
                ourPropertyIds[name] = id;
            }
            return id;
        }

        internal static string StandInPropertyName(int id)
        {
            return id >= 0 && id < ourPropertyNames.Count ? ourPropertyNames[id] : "#" + id;
        }

        public bool isSupported { get { return true; } }

        public int renderQueue { get { return 2000; } }
    }

    public class Material : Object
    {
        private static readonly HashSet<string> ourCommonProperties = new HashSet<string> { "_Color", "_MainTex" };

        private Shader myShader;
        private readonly Dictionary<string, float> myFloats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> myColors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> myVectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> myTextures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> myTextureOffsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> myTextureScales = new Dictionary<string, Vector2>();
        private readonly HashSet<string> myKeywords = new HashSet<string>();
        private int myRenderQueue = -1;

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

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int renderQueue
        {
            get { return myRenderQueue >= 0 ? myRenderQueue : (myShader != null ? myShader.renderQueue : 2000); }
            set { myRenderQueue = value; }
        }

        public int passCount { get { return 1; } }

        public string[] shaderKeywords
        {
            get { string[] res = new string[myKeywords.Count]; myKeywords.CopyTo(res); return res; }
            set { myKeywords.Clear(); if (value != null) foreach (string k in value) myKeywords.Add(k); }
        }

        public bool SetPass(int pass) { return true; }

        // The shader source isn't known: a property is there once set, and _Color/_MainTex always.
        public bool HasProperty(string name)
        {
            return ourCommonProperties.Contains(name) || myFloats.ContainsKey(name) || myColors.ContainsKey(name)
                || myVectors.ContainsKey(name) || myTextures.ContainsKey(name);
        }

        public bool HasProperty(int nameID) { return HasProperty(Shader.StandInPropertyName(nameID)); }

        public void SetFloat(string name, float value) { myFloats[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.StandInPropertyName(nameID), value); }

        public float GetFloat(string name)
        {
            float f;
            if (myFloats.TryGetValue(name, out f)) return f;
            return 0f;
        }

        public float GetFloat(int nameID) { return GetFloat(Shader.StandInPropertyName(nameID)); }

        // Unity keeps integers as floats.
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetColor(string name, Color value) { myColors[name] = value; myVectors.Remove(name); }
        public void SetColor(int nameID, Color value) { SetColor(Shader.StandInPropertyName(nameID), value); }

        public Color GetColor(string name)
        {
            Color c;
            if (myColors.TryGetValue(name, out c)) return c;
            Vector4 v;
            if (myVectors.TryGetValue(name, out v)) return new Color(v.x, v.y, v.z, v.w);
            return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }

        public Color GetColor(int nameID) { return GetColor(Shader.StandInPropertyName(nameID)); }

        // Colours and vectors share their storage as in Unity.
        public void SetVector(string name, Vector4 value) { myVectors[name] = value; myColors.Remove(name); }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.StandInPropertyName(nameID), value); }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            if (myVectors.TryGetValue(name, out v)) return v;
            Color c;
            if (myColors.TryGetValue(name, out c)) return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
        }

        public Vector4 GetVector(int nameID) { return GetVector(Shader.StandInPropertyName(nameID)); }

        public void SetTexture(string name, Texture value) { myTextures[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.StandInPropertyName(nameID), value); }

        public Texture GetTexture(string name)
        {
            Texture t;
            return myTextures.TryGetValue(name, out t) ? t : null;
        }

        public Texture GetTexture(int nameID) { return GetTexture(Shader.StandInPropertyName(nameID)); }

        public void SetTextureOffset(string name, Vector2 value) { myTextureOffsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return myTextureOffsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }

        public void SetTextureScale(string name, Vector2 value) { myTextureScales[name] = value; }

        public Vector2 GetTextureScale(string name)
        {
            Vector2 v;
            return myTextureScales.TryGetValue(name, out v) ? v : Vector2.one;
        }

        public void EnableKeyword(string keyword) { myKeywords.Add(keyword); }
        public void DisableKeyword(string keyword) { myKeywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return myKeywords.Contains(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            foreach (KeyValuePair<string, float> p in mat.myFloats) myFloats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in mat.myColors) myColors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector4> p in mat.myVectors) myVectors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in mat.myTextures) myTextures[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in mat.myTextureOffsets) myTextureOffsets[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in mat.myTextureScales) myTextureScales[p.Key] = p.Value;
            foreach (string k in mat.myKeywords) myKeywords.Add(k);
            myRenderQueue = mat.myRenderQueue;
        }
    }
}
