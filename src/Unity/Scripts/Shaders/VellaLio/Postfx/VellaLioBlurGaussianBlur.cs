/*
 * Drives a camera blur post-effect: on awake it looks up the blur shader by path, and each
 * updateShader call copies the five public float settings into the effect's material under
 * matching property names. serialize writes the same five keys after the base fields, and
 * _unSerializeImpl reads them back in that order before optionally running onCreated.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioBlurGaussianBlur : BaseCameraEffect
{
    /// <summary>
    /// Range only limits the Inspector slider; values set in code or read back by _unSerializeImpl
    /// are not clamped.
    /// </summary>
    [Range(0.0f, 30.0f)]
    public float _Radius = 15.0f;
    public float _Resolution = 800.0f;
    [Range(0.000f, 100.0f)]
    public float _HorizontalStep = 0.500f;
    [Range(0.000f, 100.0f)]
    public float _VerticalStep = 0.500f;
    [Range(0.0f, 2.0f)]
    public float _Brightness = 1.0f;

    public override void updateOnAwake()
    {
        // Set 'shader'
        shader = Shader.Find("VellaLio/Blur/GaussianBlur");
    }

    public override void updateShader()
    {
        // This is a required step

        material.SetFloat("_Radius", _Radius);
        material.SetFloat("_Resolution", _Resolution);
        material.SetFloat("_HorizontalStep", _HorizontalStep);
        material.SetFloat("_VerticalStep", _VerticalStep);
        material.SetFloat("_Brightness", _Brightness);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_Radius", _Radius);
        serializer.add("_Resolution", _Resolution);
        serializer.add("_HorizontalStep", _HorizontalStep);
        serializer.add("_VerticalStep", _VerticalStep);
        serializer.add("_Brightness", _Brightness);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
    {
        // The base is always called with false so that onCreated, if requested, runs once and only
        // after this class's five fields have been restored.
        base._unSerializeImpl(serializer, false);

        _Radius = serializer.getFloat("_Radius");
        _Resolution = serializer.getFloat("_Resolution");
        _HorizontalStep = serializer.getFloat("_HorizontalStep");
        _VerticalStep = serializer.getFloat("_VerticalStep");
        _Brightness = serializer.getFloat("_Brightness");

        if (callOnCreate)
        {
            onCreated();
        }
    }
}
