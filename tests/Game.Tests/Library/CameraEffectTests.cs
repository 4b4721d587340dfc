/*
 * Round-trips each listed camera effect through JSON. Every public float and Color field the type
 * itself declares gets a distinct value. The object is serialized to text, loaded into a fresh
 * instance, and compared field by field.
 */
using System;
using System.Reflection;
using ni.camera.effects;
using ni.game.based;
using ni.serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests.Library
{
    public class CameraEffectTests
    {
        [Fact]
        public void SavedCameraEffectsLoadTheirParametersBack()
        {
            Type[] effects =
            {
                typeof(VellaLioCloudsClouds), typeof(VellaLioDistortionSinCosDistortion), typeof(VellaLioOtherComplexTint),
                typeof(VellaLioOtherGhostShader), typeof(VellaLioOtherHSBA), typeof(VellaLioOtherTintShader),
                typeof(VellaLioOtherTintShader2), typeof(VellaLioSunSunRays), typeof(VellaLioWaterWaterShine),
                typeof(VellaLioWaterWaterSurface),
            };
            foreach (Type type in effects)
            {
                BaseObject saved = BaseObject.createObject<BaseObject>(type);
                // DeclaredOnly leaves out inherited fields, so only the effect's own parameters
                // are set and compared.
                FieldInfo[] parameters = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                for (int i = 0; i < parameters.Length; i++)
                {
                    // The field index keeps the values distinct: 1.25, 2.25 and so on, all exactly
                    // representable as floats.
                    if (parameters[i].FieldType == typeof(float)) parameters[i].SetValue(saved, 1.25f + i);
                    // Built from bytes, so each component is a multiple of 1/255; for example, 51
                    // becomes 0.2.
                    if (parameters[i].FieldType == typeof(Color)) parameters[i].SetValue(saved, (Color)new Color32(51, (byte)(10 * i), 153, 204));
                }
                JsonSerializer text = new JsonSerializer();
                saved.serialize(text);

                BaseObject loaded = BaseObject.createObject<BaseObject>(type);
                loaded.unSerialize(JsonSerializer.createFromText(text.serializeWithoutIndent()));
                foreach (FieldInfo parameter in parameters)
                {
                    string what = type.Name + "." + parameter.Name;
                    if (parameter.FieldType == typeof(float))
                    {
                        // The comparison is exact, so the text form must bring each float back
                        // unchanged.
                        Assert.True((float)parameter.GetValue(saved) == (float)parameter.GetValue(loaded), what);
                    }
                    if (parameter.FieldType == typeof(Color))
                    {
                        // Colors are compared as bytes, so tiny float differences that round to
                        // the same byte still pass.
                        Assert.True(((Color32)(Color)parameter.GetValue(saved)).Equals((Color32)(Color)parameter.GetValue(loaded)), what);
                    }
                }
            }
        }
    }
}
