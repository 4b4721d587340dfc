/*
 * Creates a new mesh animator entity from a named source in a single execute call and configures
 * it with values read from the script's JSON. The settings cover name, sequence, camera, colour,
 * position, rotation, scale, optional tiling and optional binding to the game object descriptor
 * manager. serialize writes only values that differ from the defaults unSerialize falls back to,
 * so omitted keys come back as those defaults.
 */
using ni.animation.mesh;
using ni.editors;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class CreateMeshAnimatorExpression : BaseFunctionExpression
    {
        public CreateMeshAnimatorExpression() : base("createMeshAnimator")
        {

        }

        /// <summary>
        /// Source name passed to MeshAnimatorSerializer to create the entity; unlike the other
        /// settings, it is always written.
        /// </summary>
        Str myName;

        Str mySequence;

        /// <summary>
        /// Optional name set on the new entity's NameComponent, which findByObjName can later
        /// search for.
        /// </summary>
        Str myObjName;

        /// <summary>
        /// Integer value of a Cameras member. Cameras.MAIN_BACKGROUND is the default and is not
        /// written.
        /// </summary>
        int myCamera;

        float myX;
        float myY;
        float myZ;

        float myScaleX;
        float myScaleY;

        /// <summary>
        /// myAngle is applied through setXYAngle and myXZAngle through setXZAngle on the transform.
        /// </summary>
        float myAngle;
        float myXZAngle;

        bool myBind;

        /// <summary>
        /// Holds hue in x, saturation in y, lightness in z and alpha in w, in the units setHSBA
        /// takes. The JSON stores these values in editor units through the conversion extensions.
        /// </summary>
        Vector4 myHSBA;

        /// <summary>
        /// Tiling scales are always read, but they are written and applied only when this flag is
        /// set.
        /// </summary>
        bool myUseTiling;

        float myTilingScaleX;
        float myTilingScaleY;

        public override IManuscriptExpression create()
        {
            return new CreateMeshAnimatorExpression();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("name", myName.String);

            if (!Str.isNullOrEmpty(mySequence))
            {
                serializer.add("sequence", mySequence.String);
            }

            if (!Str.isNullOrEmpty(myObjName))
            {
                serializer.add("objName", myObjName.String);
            }

            // Colour channels are skipped when they are zero, and alpha is skipped when it is 1 or
            // above. unSerialize reads missing keys as editor values 0, and 100 for alpha.
            if (myHSBA.x != 0f)
            {
                serializer.add("hue", myHSBA.x.unityHueToEditorHue());
            }

            if (myHSBA.y != 0f)
            {
                serializer.add("saturation", myHSBA.y.unitySaturationToEditorSaturation());
            }

            if (myHSBA.z != 0f)
            {
                serializer.add("lightness", myHSBA.z.unityLightnessToEditorLightness());
            }

            if (myHSBA.w < 1f)
            {
                serializer.add("alpha", myHSBA.w.unityAlphaToEditorAlpha());
            }

            if (myCamera!=(int)Cameras.MAIN_BACKGROUND)
            {
                serializer.add("camera", myCamera);
            }

            if (myX!=0)
            {
                serializer.add("x", myX);
            }

            if (myY!=0)
            {
                serializer.add("y", myY);
            }

            if (myZ!=0)
            {
                serializer.add("z", myZ);
            }

            if (myScaleX!=1)
            {
                serializer.add("scaleX", myScaleX);
            }

            if (myScaleY!=1)
            {
                serializer.add("scaleY", myScaleY);
            }

            if (myAngle!=0)
            {
                serializer.add("angle", myAngle);
            }

            if (myXZAngle!=0)
            {
                serializer.add("xzAngle", myXZAngle);
            }


            if (myUseTiling)
            {
                serializer.add("useTiling", myUseTiling);

                if (myTilingScaleX != 1)
                {
                    serializer.add("tilingScaleX", myTilingScaleX);
                }

                if (myTilingScaleY != 1)
                {
                    serializer.add("tilingScaleY", myTilingScaleY);
                }
            }

            if(myBind)
            {
                serializer.add("bind", myBind);
            }

        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myName = serializer.getStr("name");
            mySequence = serializer.getStr("sequence");

            myObjName = serializer.getStr("objName");

            myCamera = serializer.getInt("camera", (int)Cameras.MAIN_BACKGROUND);

            myX = serializer.getFloat("x", 0f);
            myY = serializer.getFloat("y", 0f);
            myZ = serializer.getFloat("z", 0f);

            myScaleX = serializer.getFloat("scaleX", 1f);
            myScaleY = serializer.getFloat("scaleY", 1f);

            myAngle = serializer.getFloat("angle", 0f);
            myXZAngle = serializer.getFloat("xzAngle", 0f);

            myBind = serializer.getBool("bind", false);

            // Editor colour values are read as integers and then converted to the units myHSBA
            // holds.
            float h = serializer.getInt("hue", 0).editorHueToUnityHue();
            float s = serializer.getInt("saturation", 0).editorSaturationToUnitySaturation();
            float l = serializer.getInt("lightness", 0).editorLightnessToUnityLightness();
            float a = serializer.getInt("alpha", 100).editorAlphaToUnityAlpha();

            myHSBA = new Vector4(h, s, l, a);

            myUseTiling = serializer.getBool("useTiling", false);

            myTilingScaleX = serializer.getFloat("tilingScaleX", 1f);
            myTilingScaleY = serializer.getFloat("tilingScaleY", 1f);


            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // Each call creates a fresh entity; this step never reuses an existing one.
            VersionedEntity entity = new MeshAnimatorSerializer(myName).createEntity();

            NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);

            // Without objName, the NameComponent is left as createEntity set it.
            if (!Str.isNullOrEmpty(myObjName))
            {                
                nameComponent.setName(entity, myObjName);
            }

            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            var meshAnimator = meshAnimatorComponent.meshAnimator;
            meshAnimator.setCameraIndex(myCamera);

            if (!Str.isNullOrEmpty(mySequence))
            {
                meshAnimator.setSequence(mySequence);
            }

            // HSBA is applied even when every channel is at its default.
            meshAnimator.setHSBA(myHSBA);

            TransformDataComponent transform = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            transform.x = myX;
            transform.y = myY;
            transform.z = myZ;
            transform.setXYAngle(myAngle);
            transform.setXZAngle(myXZAngle);
            transform.setScale(myScaleX, myScaleY);

            // Tiling needs the MeshAnimatorImpl type, so the animator is cast before tiling is
            // called with the two scale factors.
            if (myUseTiling)
            {
                (meshAnimatorComponent.meshAnimator as MeshAnimatorImpl).tiling(myTilingScaleX, myTilingScaleY);
            }

            // The entity is registered with the game object descriptor manager only when bind was
            // stored as true.
            if (myBind)
            {
                Core.gameObjectDescriptorManager.bindEntity(entity);
            }

            return true;
        }
    }

}
