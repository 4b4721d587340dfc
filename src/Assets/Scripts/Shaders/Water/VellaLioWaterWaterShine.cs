/*
 * Configures the water shine camera effect. updateOnAwake picks the shader, and updateShader sends
 * a cell size plus ground and shine color channels to the material. serialize and _unSerializeImpl
 * save and restore the same eight floats under matching keys, with base state first and onCreated
 * last.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioWaterWaterShine : BaseCameraEffect
{
    /// <summary>
    /// These Range bounds apply only to the Inspector slider. Neither updateShader nor
    /// _unSerializeImpl clamps, so stored values outside them reach the material unchanged.
    /// </summary>
    [Range(0, 1000)]
    public float _CellSize = 8;

    /// <summary>
    /// The ground and shine colors are kept as separate 0-to-1 channel floats rather than Color
    /// fields. Each channel is sent with SetFloat and stored under its own float key, so no
    /// SerializerHelper conversion is involved.
    /// </summary>
    [Range(0, 1)]
    public float _RedGround = 0.6f;
    [Range(0, 1)]
    public float _GreenGround = 0.6f;
    [Range(0, 1)]
    public float _BlueGround = 0.8f;
    [Range(0, 1)]
    public float _RedShine = 0.85f;
    [Range(0, 1)]
    public float _GreenShine = 0.9f;
    [Range(0, 1)]
    public float _BlueShine = 1;
    /// <summary>
    /// Only the shine color has an alpha channel; the ground color is set from three channels.
    /// </summary>
    [Range(0, 1)]
    public float _AlphaShine = 0.1f;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Water/WaterShine");
    }

    public override void updateShader()
    {
        material.SetFloat("_CellSize", _CellSize);
        material.SetFloat("_RedGround", _RedGround);
        material.SetFloat("_GreenGround", _GreenGround);
        material.SetFloat("_BlueGround", _BlueGround);
        material.SetFloat("_RedShine", _RedShine);
        material.SetFloat("_GreenShine", _GreenShine);
        material.SetFloat("_BlueShine", _BlueShine);
        material.SetFloat("_AlphaShine", _AlphaShine);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_CellSize", _CellSize);
        serializer.add("_RedGround", _RedGround);
        serializer.add("_GreenGround", _GreenGround);
        serializer.add("_BlueGround", _BlueGround);
        serializer.add("_RedShine", _RedShine);
        serializer.add("_GreenShine", _GreenShine);
        serializer.add("_BlueShine", _BlueShine);
        serializer.add("_AlphaShine", _AlphaShine);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // The base is restored with callOnCreate false, so onCreated fires once, after all eight
        // channels are read.
        base._unSerializeImpl(serializer, false);

        _CellSize = serializer.getFloat("_CellSize");
        _RedGround = serializer.getFloat("_RedGround");
        _GreenGround = serializer.getFloat("_GreenGround");
        _BlueGround = serializer.getFloat("_BlueGround");
        _RedShine = serializer.getFloat("_RedShine");
        _GreenShine = serializer.getFloat("_GreenShine");
        _BlueShine = serializer.getFloat("_BlueShine");
        _AlphaShine = serializer.getFloat("_AlphaShine");

        if (callOnCreate) onCreated();
    }
}
