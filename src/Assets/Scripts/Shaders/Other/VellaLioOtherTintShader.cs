/*
 * Camera effect for the VellaLio/Other/TintShader shader: updateShader sends a tint colour and an
 * intensity to the material, and the JSON methods save and restore both, with the colour kept as a
 * string.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherTintShader : BaseCameraEffect
{
    public Color _Tint;
    /// <summary>
    /// New components start at 0.1, and a restore replaces it with the stored value.
    /// </summary>
    public float _Intensity = 0.1f;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Other/TintShader");
    }

    public override void updateShader()
    {
        material.SetColor("_Tint", _Tint);
        material.SetFloat("_Intensity", _Intensity);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_Tint", SerializerHelper.stringFromColor(_Tint));
        serializer.add("_Intensity", _Intensity);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        base._unSerializeImpl(serializer, false);

        _Tint = SerializerHelper.colorFromString(serializer.getString("_Tint"));
        _Intensity = serializer.getFloat("_Intensity");

        if (callOnCreate) onCreated();
    }
}
