/*
 * Drives the cloud camera effect. updateOnAwake picks the shader by its path, and updateShader
 * copies each public field onto the material under a property of the same name. serialize and
 * _unSerializeImpl save and restore those same fields through the JSON serializer. The string keys
 * are shared by all three methods, so renaming a field means changing its key in updateShader,
 * serialize and _unSerializeImpl together.
 */
using ni.camera.effects;
using ni.serialization;
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioCloudsClouds : BaseCameraEffect
{
    /// <summary>
    /// The initializers are only defaults for a new component, and _unSerializeImpl overwrites
    /// every field from stored data.
    /// </summary>
    public float _Amount = 0.9f;
    public float _Cloudiness = 1;
    public float _Direction;
    public float _Transparancy = 0.25f;
    public float _Switch0;
    public float _Switch1;
    public float _Switch2;
    public float _SwitchColor;
    public Color _Color;
    public float _Speed = 0.001f;

    public override void updateOnAwake()
    {
        // Shader.Find returns null if no shader with this path is included in the build.
        shader = Shader.Find("VellaLio/Clouds/Clouds");
    }

    public override void updateShader()
    {
        material.SetFloat("_Amount", _Amount);
        material.SetFloat("_Cloudiness", _Cloudiness);
        material.SetFloat("_Direction", _Direction);
        material.SetFloat("_Transparancy", _Transparancy);
        material.SetFloat("_Switch0", _Switch0);
        material.SetFloat("_Switch1", _Switch1);
        material.SetFloat("_Switch2", _Switch2);
        material.SetFloat("_SwitchColor", _SwitchColor);
        material.SetColor("_Color", _Color);
        material.SetFloat("_Speed", _Speed);
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        serializer.add("_Amount", _Amount);
        serializer.add("_Cloudiness", _Cloudiness);
        serializer.add("_Direction", _Direction);
        serializer.add("_Transparancy", _Transparancy);
        serializer.add("_Switch0", _Switch0);
        serializer.add("_Switch1", _Switch1);
        serializer.add("_Switch2", _Switch2);
        serializer.add("_SwitchColor", _SwitchColor);
        // The color is stored as a string from stringFromColor and read back with colorFromString,
        // so the two helpers must stay paired.
        serializer.add("_Color", SerializerHelper.stringFromColor(_Color));
        serializer.add("_Speed", _Speed);
    }

    protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = true)
    {
        // False is passed down so the creation callback does not fire during the base call; it
        // runs below only after every field has been read.
        base._unSerializeImpl(serializer, false);

        _Amount = serializer.getFloat("_Amount");
        _Cloudiness = serializer.getFloat("_Cloudiness");
        _Direction = serializer.getFloat("_Direction");
        _Transparancy = serializer.getFloat("_Transparancy");
        _Switch0 = serializer.getFloat("_Switch0");
        _Switch1 = serializer.getFloat("_Switch1");
        _Switch2 = serializer.getFloat("_Switch2");
        _SwitchColor = serializer.getFloat("_SwitchColor");
        _Color = SerializerHelper.colorFromString(serializer.getString("_Color"));
        _Speed = serializer.getFloat("_Speed");

        if(callOnCreate) onCreated();
    }
}
