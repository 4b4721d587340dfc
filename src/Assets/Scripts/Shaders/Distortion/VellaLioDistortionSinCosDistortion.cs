/*
 * Sets up the distortion camera effect. It selects its shader on awake, pushes the five float
 * fields to the material in updateShader, and writes and reads the same five values under
 * identical keys when serialized.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioDistortionSinCosDistortion : BaseCameraEffect
{
    public float _AX = 25;
    public float _AY = 25;
    public float _BX = 0.01f;
    public float _BY = 0.01f;
    public float _TimeScale = 1;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Distortion/SinCosDistortion");
    }

    public override void updateShader()
    {
        material.SetFloat("_AX", _AX);
        material.SetFloat("_AY", _AY);
        material.SetFloat("_BX", _BX);
        material.SetFloat("_BY", _BY);
        material.SetFloat("_TimeScale", _TimeScale);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_AX", _AX);
        serializer.add("_AY", _AY);
        serializer.add("_BX", _BX);
        serializer.add("_BY", _BY);
        serializer.add("_TimeScale", _TimeScale);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // The base is restored with callOnCreate false, so onCreated runs at most once, and only
        // after the five fields below hold their stored values.
        base._unSerializeImpl(serializer, false);

        _AX = serializer.getFloat("_AX");
        _AY = serializer.getFloat("_AY");
        _BX = serializer.getFloat("_BX");
        _BY = serializer.getFloat("_BY");
        _TimeScale = serializer.getFloat("_TimeScale");

        if (callOnCreate) onCreated();
    }
}
