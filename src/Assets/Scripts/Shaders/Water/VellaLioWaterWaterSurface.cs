/*
 * Configures the water surface camera effect from a scroll amount, a wave speed, and a frequency
 * and amplitude. updateShader pushes all four to the material, and serialization writes and reads
 * them under the same keys after handling base state.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioWaterWaterSurface : BaseCameraEffect
{
    /// <summary>
    /// _ScrollX is the only field whose Inspector range allows negative values, from -10 to 10; the
    /// others run from 0 to 100.
    /// </summary>
    [Range(-10, 10)]
    public float _ScrollX = 0;
    [Range(0, 100)]
    public float _WaveSpeed = 10f;
    [Range(0, 100)]
    public float _FrequencyX = 34f;
    [Range(0, 100)]
    public float _AmplitudeX = 0.005f;

    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Water/WaterSurface");
    }

    public override void updateShader()
    {
        material.SetFloat("_ScrollX", _ScrollX);
        material.SetFloat("_WaveSpeed", _WaveSpeed);
        material.SetFloat("_FrequencyX", _FrequencyX);
        material.SetFloat("_AmplitudeX", _AmplitudeX);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_ScrollX", _ScrollX);

        serializer.add("_WaveSpeed", _WaveSpeed);
        serializer.add("_FrequencyX", _FrequencyX);
        serializer.add("_AmplitudeX", _AmplitudeX);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // onCreated is held back during the base call and fires only after the four fields are
        // restored.
        base._unSerializeImpl(serializer, false);

        _ScrollX = serializer.getFloat("_ScrollX");
        _WaveSpeed = serializer.getFloat("_WaveSpeed");
        _FrequencyX = serializer.getFloat("_FrequencyX");
        _AmplitudeX = serializer.getFloat("_AmplitudeX");

        if (callOnCreate) onCreated();
    }
}
