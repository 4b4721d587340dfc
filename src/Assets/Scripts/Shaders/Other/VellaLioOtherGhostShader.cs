/*
 * Configures the ghost camera effect. updateOnAwake picks the shader, and updateShader sends the
 * five float fields to the material. serialize and _unSerializeImpl round-trip the same five
 * fields under matching keys, with base state handled before the effect's own fields.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherGhostShader : BaseCameraEffect
{
    /// <summary>
    /// _Iterations is sent with SetFloat and stored as a float, so a fractional value survives
    /// saving and loading unchanged.
    /// </summary>
    public float _Iterations = 10;
    public float _Radius = 0.01f;
    public float _TimeScale = 0.1f;
    public float _ShadowBrightness = 500;
    public float _Brightness = 0.5f;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Other/GhostShader");
    }

    public override void updateShader()
    {
        material.SetFloat("_Iterations", _Iterations);
        material.SetFloat("_Radius", _Radius);
        material.SetFloat("_TimeScale", _TimeScale);
        material.SetFloat("_ShadowBrightness", _ShadowBrightness);
        material.SetFloat("_Brightness", _Brightness);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_Iterations", _Iterations);
        serializer.add("_Radius", _Radius);
        serializer.add("_TimeScale", _TimeScale);
        serializer.add("_ShadowBrightness", _ShadowBrightness);
        serializer.add("_Brightness", _Brightness);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // The base is read first with onCreated held back, and the callback fires here only once
        // the five fields are restored.
        base._unSerializeImpl(serializer, false);

        _Iterations = serializer.getFloat("_Iterations");
        _Radius = serializer.getFloat("_Radius");
        _TimeScale = serializer.getFloat("_TimeScale");
        _ShadowBrightness = serializer.getFloat("_ShadowBrightness");
        _Brightness = serializer.getFloat("_Brightness");
        if (callOnCreate) onCreated();
    }
}
