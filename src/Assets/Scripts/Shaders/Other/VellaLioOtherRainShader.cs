/*
 * Camera effect that only selects the VellaLio/Other/RainShader shader; it sets no material values
 * and saves nothing beyond the base state.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherRainShader : BaseCameraEffect
{
    public override void updateOnAwake()
    {
        shader = Shader.Find("VellaLio/Other/RainShader");
    }

    public override void updateShader()
    {
        
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // onCreated is called here, after the base restore, rather than by the base.
        base._unSerializeImpl(serializer, false);

        if (callOnCreate) onCreated();
    }
}
