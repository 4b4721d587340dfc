/*
 * Draws a glow outline as an image effect: a highlight texture is rendered, blurred, turned into
 * an outline mask and composited over the camera image. updateOnAwake loads the shaders and
 * creates the render texture and command buffer once; OnRenderImage then runs the blit chain each
 * frame and releases its temporary textures.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace ni.camera.effects {

    /// <summary>
    /// Runs in the editor as well as in play mode, so the effect is visible without entering play
    /// mode.
    /// </summary>
    [ExecuteInEditMode]
    public class GlowPostEffect : BaseCameraEffect {

        RenderTexture m_highlightRT;
        RenderTargetIdentifier m_rtID;
        CommandBuffer m_renderBuffer;

        Material m_highlightMaterial;


        public override void updateOnAwake() {
            base.updateOnAwake();

            m_highlightMaterial = new Material(Shader.Find("VellaLio/Other/highlightobject"));
            shader = Shader.Find("VellaLio/Blur/GaussianBlur");

            CreateBuffers();

            Debug.LogError(m_highlightMaterial);
        }


        public override void updateShader() {
        }


        /// <summary>
        /// The highlight texture is blurred through the inherited material into a temporary, pass 0
        /// compares the blur against the unblurred highlight to form the outline, and pass 1
        /// composites that outline over the source image into the destination.
        /// </summary>
        public override void OnRenderImage(RenderTexture src, RenderTexture dst) {
            RenderHighlights();

            RenderTexture temporaryRt = RenderTexture.GetTemporary(Screen.width, Screen.height);

            Graphics.Blit(m_highlightRT, temporaryRt, material);

            m_highlightMaterial.SetTexture("_OccludeMap", m_highlightRT);
            RenderTexture occludeRt = RenderTexture.GetTemporary(Screen.width, Screen.height);
            Graphics.Blit(temporaryRt, occludeRt, m_highlightMaterial, 0);

            m_highlightMaterial.SetTexture("_OccludeMap", occludeRt);
            Graphics.Blit(src, dst, m_highlightMaterial, 1);

            // Temporaries are taken every frame and must be released here, or the pool keeps
            // growing.
            RenderTexture.ReleaseTemporary(temporaryRt);
            RenderTexture.ReleaseTemporary(occludeRt);
        }

        private void CreateBuffers() {
            // Sized to the screen when the component wakes, with no depth buffer; resizing the
            // window later does not resize it.
            m_highlightRT = new RenderTexture(Screen.width, Screen.height, 0);
            m_rtID = new RenderTargetIdentifier(m_highlightRT);
            m_renderBuffer = new CommandBuffer();
        }

        private void RenderHighlights() {
            m_renderBuffer.SetRenderTarget(m_rtID);

            // The highlight texture is made active only while the buffer executes and reset to
            // null afterward so later rendering is not redirected into it.
            RenderTexture.active = m_highlightRT;
            Graphics.ExecuteCommandBuffer(m_renderBuffer);
            RenderTexture.active = null;
        }

    }

}
