/*
 * Camera effect for the VellaLio/Other/ComplexTint shader: updateShader copies a stencil ID and a
 * colour into the material, and the JSON methods save and restore both, with the colour kept as a
 * string.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherComplexTint : BaseCameraEffect
{
    public float _StencilID;
    public Color _Color;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Other/ComplexTint");
    }

    public override void updateShader()
    {
        material.SetFloat("_StencilID", _StencilID);
        material.SetColor("_Color", _Color);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_StencilID", _StencilID);
        serializer.add("_Color", SerializerHelper.stringFromColor(_Color));
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // The base gets false and onCreated is called at the end, so it comes after both fields
        // are read back.
        base._unSerializeImpl(serializer, false);

        _StencilID = serializer.getFloat("_StencilID");
        _Color = SerializerHelper.colorFromString(serializer.getString("_Color"));

        if (callOnCreate) onCreated();
    }
}
