/*
 * Camera image effect that blurs each rendered frame. Shader pass 0 shrinks the source into a
 * temporary texture. BlurIterations rounds of vertical (pass 1) and horizontal (pass 2) blur then
 * pass the image between fresh temporary textures, and the result is copied to the destination.
 * The material is built lazily on the first render and is destroyed in OnDestroy.
 */
using UnityEngine;

namespace ni.ui
{
    //! Быстрое размытие изображения камеры: уменьшение, затем проходы размытия по вертикали и горизонтали
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class RapidBlurEffect : MonoBehaviour
    {
        private static readonly string strShaderName = "VellaLio/Blur/RapidBlur";
        private static readonly string strDownSampleValue = "_DownSampleValue";

        //! Степень уменьшения картинки: сторона делится на 2^DownSampleNum
        [Range(0, 6)]
        public int DownSampleNum = 2;
        //! Шаг выборки при размытии
        [Range(0.0f, 20.0f)]
        public float BlurSpreadSize = 3.0f;
        //! Число проходов размытия
        [Range(0, 8)]
        public int BlurIterations = 3;

        private Material myMaterial;

        private Material getMaterial()
        {
            if (myMaterial == null)
            {
                myMaterial = new Material(Shader.Find(strShaderName));
                // HideAndDontSave keeps the material out of the hierarchy and out of saved scenes,
                // so nothing frees it except OnDestroy.
                myMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return myMaterial;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Material material = getMaterial();
            // Scales the spread to the smaller texture: DownSampleNum 2 gives 1/4, so the default
            // spread of 3 becomes 0.75.
            float widthMod = 1.0f / (1 << DownSampleNum);
            material.SetFloat(strDownSampleValue, BlurSpreadSize * widthMod);

            // Shifting divides by 2^DownSampleNum, e.g. 1920 >> 2 = 480; DownSampleNum 0 keeps
            // full size.
            int renderWidth = source.width >> DownSampleNum;
            int renderHeight = source.height >> DownSampleNum;

            // pass 0: downsample
            RenderTexture renderBuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0);
            renderBuffer.filterMode = FilterMode.Bilinear;
            Graphics.Blit(source, renderBuffer, material, 0);

            for (int i = 0; i < BlurIterations; ++i)
            {
                // The spread grows by one per round: with the defaults it is 0.75, then 1.75, then
                // 2.75.
                material.SetFloat(strDownSampleValue, BlurSpreadSize * widthMod + i);

                // pass 1: vertical blur
                RenderTexture tempBuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0);
                Graphics.Blit(renderBuffer, tempBuffer, material, 1);
                // Each blit's input is released as soon as it has been read, so only one temporary
                // texture stays alive between passes.
                RenderTexture.ReleaseTemporary(renderBuffer);
                renderBuffer = tempBuffer;

                // pass 2: horizontal blur
                tempBuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0);
                Graphics.Blit(renderBuffer, tempBuffer, material, 2);
                RenderTexture.ReleaseTemporary(renderBuffer);
                renderBuffer = tempBuffer;
            }

            // A blit with no material is a plain copy; with BlurIterations 0 the output is only
            // the downsampled image.
            Graphics.Blit(renderBuffer, destination);
            RenderTexture.ReleaseTemporary(renderBuffer);
        }

        void OnDestroy()
        {
            if (myMaterial != null)
            {
                // DestroyImmediate is used because Destroy is not allowed in edit mode, where this
                // component also runs.
                DestroyImmediate(myMaterial);
                myMaterial = null;
            }
        }
    }
}
