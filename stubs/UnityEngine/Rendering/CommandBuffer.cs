// Stand-in for Unity's UnityEngine.Rendering command buffers: a CommandBuffer keeps the list of commands recorded into it (by name) and runs nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType
    {
        PropertyName = -4,
        BufferPtr = -3,
        RenderTexture = -2,
        BindableTexture = -1,
        None = 0,
        CurrentActive = 1,
        CameraTarget = 2,
        Depth = 3,
        DepthNormals = 4,
        ResolvedDepth = 5,
        PrepassNormalsSpec = 7,
        PrepassLight = 8,
        PrepassLightSpec = 9,
        GBuffer0 = 10,
        GBuffer1 = 11,
        GBuffer2 = 12,
        GBuffer3 = 13,
        Reflections = 14,
        MotionVectors = 15,
        GBuffer4 = 16,
        GBuffer5 = 17,
        GBuffer6 = 18,
        GBuffer7 = 19
    }

    public enum CameraEvent
    {
        BeforeDepthTexture = 0,
        AfterDepthTexture = 1,
        BeforeDepthNormalsTexture = 2,
        AfterDepthNormalsTexture = 3,
        BeforeGBuffer = 4,
        AfterGBuffer = 5,
        BeforeLighting = 6,
        AfterLighting = 7,
        BeforeFinalPass = 8,
        AfterFinalPass = 9,
        BeforeForwardOpaque = 10,
        AfterForwardOpaque = 11,
        BeforeImageEffectsOpaque = 12,
        AfterImageEffectsOpaque = 13,
        BeforeSkybox = 14,
        AfterSkybox = 15,
        BeforeForwardAlpha = 16,
        AfterForwardAlpha = 17,
        BeforeImageEffects = 18,
        AfterImageEffects = 19,
        AfterEverything = 20,
        BeforeReflections = 21,
        AfterReflections = 22,
        BeforeHaloAndLensFlares = 23,
        AfterHaloAndLensFlares = 24
    }

    public struct RenderTargetIdentifier : IEquatable<RenderTargetIdentifier>
    {
        private readonly BuiltinRenderTextureType myType;
        private readonly int myNameID;
        private readonly Texture myTexture;

        public RenderTargetIdentifier(BuiltinRenderTextureType type)
        {
            myType = type;
            myNameID = -1;
            myTexture = null;
        }

        public RenderTargetIdentifier(string name)
        {
            myType = BuiltinRenderTextureType.PropertyName;
            myNameID = Shader.PropertyToID(name);
            myTexture = null;
        }

        public RenderTargetIdentifier(int nameID)
        {
            myType = BuiltinRenderTextureType.PropertyName;
            myNameID = nameID;
            myTexture = null;
        }

        public RenderTargetIdentifier(Texture tex)
        {
            myType = tex is RenderTexture ? BuiltinRenderTextureType.RenderTexture : BuiltinRenderTextureType.BindableTexture;
            myNameID = -1;
            myTexture = tex;
        }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
        public static implicit operator RenderTargetIdentifier(string name) { return new RenderTargetIdentifier(name); }
        public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }

        public bool Equals(RenderTargetIdentifier other)
        {
            return myType == other.myType && myNameID == other.myNameID && ReferenceEquals(myTexture, other.myTexture);
        }

        public override bool Equals(object obj) { return obj is RenderTargetIdentifier && Equals((RenderTargetIdentifier)obj); }

        public override int GetHashCode() { return ((int)myType * 397) ^ myNameID ^ (myTexture != null ? myTexture.GetHashCode() : 0); }

        public static bool operator ==(RenderTargetIdentifier a, RenderTargetIdentifier b) { return a.Equals(b); }
        public static bool operator !=(RenderTargetIdentifier a, RenderTargetIdentifier b) { return !a.Equals(b); }

        public override string ToString()
        {
            if (myTexture != null) return "Texture " + myTexture.name;
            if (myType == BuiltinRenderTextureType.PropertyName) return "NameID " + myNameID;
            return "Type " + myType;
        }
    }

    public class CommandBuffer : IDisposable
    {
        private readonly List<string> myCommands = new List<string>();

        public string name { get; set; }

        public int sizeInBytes { get { return myCommands.Count * 16; } }

        // What has been recorded, one line a command (for the player and tests to look at).
        public IList<string> standInCommands { get { return myCommands.AsReadOnly(); } }

        public void Clear() { myCommands.Clear(); }

        public void Release() { myCommands.Clear(); }

        public void Dispose() { Release(); }

        public void SetRenderTarget(RenderTargetIdentifier rt) { myCommands.Add("SetRenderTarget " + rt); }

        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            myCommands.Add("ClearRenderTarget " + clearDepth + " " + clearColor + " " + backgroundColor);
        }

        public void DrawRenderer(Renderer renderer, Material material)
        {
            DrawRenderer(renderer, material, 0, -1);
        }

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex)
        {
            DrawRenderer(renderer, material, submeshIndex, -1);
        }

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass)
        {
            myCommands.Add("DrawRenderer " + (renderer != null ? renderer.name : "null") + " " + (material != null ? material.name : "null"));
        }

        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material)
        {
            myCommands.Add("DrawMesh " + (mesh != null ? mesh.name : "null") + " " + (material != null ? material.name : "null"));
        }

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest)
        {
            myCommands.Add("Blit " + source + " -> " + dest);
        }

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat)
        {
            myCommands.Add("Blit " + source + " -> " + dest + " " + (mat != null ? mat.name : "null"));
        }

        public void GetTemporaryRT(int nameID, int width, int height)
        {
            myCommands.Add("GetTemporaryRT " + nameID + " " + width + "x" + height);
        }

        public void ReleaseTemporaryRT(int nameID)
        {
            myCommands.Add("ReleaseTemporaryRT " + nameID);
        }
    }
}
