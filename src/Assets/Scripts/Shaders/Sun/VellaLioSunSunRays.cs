/*
 * Configures the sun-ray camera effect from one float, two ray colors and two speeds. updateShader
 * copies all five to the material. serialize writes them after the base state, and
 * _unSerializeImpl reads them back under the same keys before optionally calling onCreated.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioSunSunRays : BaseCameraEffect
{
    public float _X;
    /// <summary>
    /// The two ray colors are serialized as strings through SerializerHelper, while _X and both
    /// speeds are stored as floats.
    /// </summary>
    public Color _RayColor1;
    public Color _RayColor2;
    public float _Speed1 = 1.5f;
    public float _Speed2 = 1.1f;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Sun/SunRays");
    }

    public override void updateShader()
    {
        material.SetFloat("_X", _X);
        material.SetColor("_RayColor1", _RayColor1);
        material.SetColor("_RayColor2", _RayColor2);
        material.SetFloat("_Speed1", _Speed1);
        material.SetFloat("_Speed2", _Speed2);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_X", _X);
        serializer.add("_RayColor1", SerializerHelper.stringFromColor(_RayColor1));
        serializer.add("_RayColor2", SerializerHelper.stringFromColor(_RayColor2));
        serializer.add("_Speed1", _Speed1);
        serializer.add("_Speed2", _Speed2);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // False defers onCreated until both colors and all floats below are restored.
        base._unSerializeImpl(serializer, false);

        _X = serializer.getFloat("_X");
        _RayColor1 = SerializerHelper.colorFromString(serializer.getString("_RayColor1"));
        _RayColor2 = SerializerHelper.colorFromString(serializer.getString("_RayColor2"));
        _Speed1 = serializer.getFloat("_Speed1");
        _Speed2 = serializer.getFloat("_Speed2");

        if (callOnCreate) onCreated();
    }
}
