/*
 * Camera effect for the VellaLio/Other/HSBA shader: updateShader copies a hue range and a
 * four-part adjust vector into the material, and the JSON methods save and restore the two range
 * bounds.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherHSBA : BaseCameraEffect
{
    /// <summary>
    /// Range limits only the Inspector slider, so values set from code or read from JSON are not
    /// clamped to 0–1.
    /// </summary>
    [Range(0, 1)]
    public float _HSLRangeMin;
    [Range(0, 1)]
    public float _HSLRangeMax = 1;
    public Vector4 _HSLAAdjust = new Vector4(0, 0, 0, 1);

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Other/HSBA");
    }

    public override void updateShader()
    {
        material.SetFloat("_HSLRangeMin", _HSLRangeMin);
        material.SetFloat("_HSLRangeMax", _HSLRangeMax);
        material.SetVector("_HSLAAdjust", _HSLAAdjust);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_HSLRangeMin", _HSLRangeMin);
        serializer.add("_HSLRangeMax", _HSLRangeMax);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // The base gets false so that onCreated, when requested, runs only after both bounds are
        // read.
        base._unSerializeImpl(serializer, false);

        _HSLRangeMin = serializer.getFloat("_HSLRangeMin");
        _HSLRangeMax = serializer.getFloat("_HSLRangeMax");

        if (callOnCreate) onCreated();
    }
}
