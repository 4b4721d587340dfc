// Stand-in for Unity's UnityEngine.Rendering command buffers: a CommandBuffer takes commands and runs nothing.
using System;

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        public RenderTargetIdentifier(Texture tex)
        {
        }
    }

    public class CommandBuffer : IDisposable
    {
        public void Release() { }

        public void Dispose() { Release(); }

        public void SetRenderTarget(RenderTargetIdentifier rt) { }
    }
}
