/*
 * Configures the cartoon water camera effect. It selects its shader on awake and pushes five
 * floats, two colors and a final alpha to the material whenever updateShader runs. Unlike the
 * other effects, it overrides neither serialize nor _unSerializeImpl.
 */
using ni.camera.effects;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioWaterCartoonWater : BaseCameraEffect
{
    /// <summary>
    /// Range only limits the Inspector slider, so values assigned from code are not clamped.
    /// </summary>
    [Range(0, 1000)]
    public float _WaveSpeed = 0.85f;
    [Range(0, 1000)]
    public float _Scale = 256;
    [Range(0, 1000)]
    public float _Fallof = 64;
    [Range(0, 1000)]
    public float _Spread = 10;
    [Range(0, 1000)]
    public float _TTT = 512;
    public Color _GroundColor;
    public Color _ShineColor;
    [Range(0, 1)]
    public float _FinalAlpha = 0.2f;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Water/CartoonWater");
    }

    public override void updateShader()
    {
        material.SetFloat("_WaveSpeed", _WaveSpeed);
        material.SetFloat("_Scale", _Scale);
        material.SetFloat("_Fallof", _Fallof);
        material.SetFloat("_Spread", _Spread);
        material.SetFloat("_TTT", _TTT);
        material.SetColor("_GroundColor", _GroundColor);
        material.SetColor("_ShineColor", _ShineColor);
        material.SetFloat("_FinalAlpha", _FinalAlpha);
    }
}
