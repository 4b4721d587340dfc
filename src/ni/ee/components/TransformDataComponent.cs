/*
 * Keeps an entity's position, scale and two rotation angles as floats and writes them to a Unity
 * Transform. Every setter marks the data as changed and pushes it at once, but the write happens
 * only while AutoUpdate is on and a transform can be found. Otherwise the change flag stays set,
 * so a later update writes it. A static registry maps names to default scales and angles; it is
 * read from a JSON config and saved back, sorted and without default values.
 */
using System.Collections.Generic;
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.ee.components
{
    public class TransformDataComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TransformDataComponent)).getIndex();

        public Vector3 pivot = Vector3.zero;
        /// <summary>
        /// While false, changes are only flagged, and they are written by the first update after it
        /// is turned back on.
        /// </summary>
        public bool AutoUpdate = true;

        private float myX;
        private float myY;
        private float myZ;
        private float myScaleX = 1.0f;
        private float myScaleY = 1.0f;
        private float myXYAngle;
        private float myXZAngle;
        private bool myLocalPosition = true;
        /// <summary>
        /// Set by every setter and cleared only after the data was actually written to a transform.
        /// </summary>
        private bool myChanged;
        private Transform myUpdateTransform;

        private static readonly Str strConfigTransformDataRegistry = Str.create("Config/transformDataRegistry");
        private static readonly string transformDataRegistryPath = "Assets/Resources/Common/Config/transformDataRegistry.txt";

        private static Dictionary<Str, TransformDataRegistryItem> TransformDataRegistry = new Dictionary<Str, TransformDataRegistryItem>();

        public TransformDataComponent()
        {
        }

        /// <summary>
        /// Restores the defaults without touching any transform; because the flag is cleared,
        /// nothing is written until the next setter or _system_setUpdateTransform.
        /// </summary>
        public override void _sys_reset()
        {
            myX = 0;
            myY = 0;
            myZ = 0;
            myScaleX = 1.0f;
            myScaleY = 1.0f;
            myXYAngle = 0;
            myXZAngle = 0;
            pivot = Vector3.zero;
            AutoUpdate = true;
            myLocalPosition = true;
            myChanged = false;
            myUpdateTransform = null;
        }

        /// <summary>
        /// Each coordinate setter writes all the data, not only this coordinate, to the transform
        /// at once.
        /// </summary>
        public float x
        {
            get { return myX; }
            set
            {
                myX = value;
                onChanged();
            }
        }

        public float y
        {
            get { return myY; }
            set
            {
                myY = value;
                onChanged();
            }
        }

        public float z
        {
            get { return myZ; }
            set
            {
                myZ = value;
                onChanged();
            }
        }

        // true: x, y, z are the local position of the transform (in its parent), false: the world position
        public bool LocalPosition
        {
            get { return myLocalPosition; }
            set
            {
                myLocalPosition = value;
                onChanged();
            }
        }

        public Vector3 positionAsVector3()
        {
            return new Vector3(myX, myY, myZ);
        }

        public Vector2 positionAsVector2()
        {
            return new Vector2(myX, myY);
        }

        /// <summary>
        /// Sets all three coordinates before a single write, where x, y and z one by one would
        /// write three times.
        /// </summary>
        public void setPosition(Vector3 position)
        {
            myX = position.x;
            myY = position.y;
            myZ = position.z;
            onChanged();
        }

        public float getScaleX()
        {
            return myScaleX;
        }

        public float getScaleY()
        {
            return myScaleY;
        }

        public void setScaleX(float scaleX)
        {
            myScaleX = scaleX;
            onChanged();
        }

        public void setScaleY(float scaleY)
        {
            myScaleY = scaleY;
            onChanged();
        }

        /// <summary>
        /// Both scales change before one write.
        /// </summary>
        public void setScale(float scaleX, float scaleY)
        {
            myScaleX = scaleX;
            myScaleY = scaleY;
            onChanged();
        }

        // angle in the XY plane (rotation around Z), degrees
        public float getXYAngle()
        {
            return myXYAngle;
        }

        public void setXYAngle(float angle)
        {
            myXYAngle = angle;
            onChanged();
        }

        // angle in the XZ plane (rotation around Y), degrees
        public float getXZAngle()
        {
            return myXZAngle;
        }

        public void setXZAngle(float angle)
        {
            myXZAngle = angle;
            onChanged();
        }

        /// <summary>
        /// Maps an angle into 0 to 360: C#'s % keeps the dividend's sign, so -90 stays -90 and 360
        /// is added to give 270, while 720 gives 0.
        /// </summary>
        public static float normalizeAngle(float angle)
        {
            angle = angle % 360.0f;
            if (angle < 0)
            {
                angle += 360.0f;
            }

            return angle;
        }

        // the transform the data is written to: the one set by _system_setUpdateTransform, else the entity's TransformComponent
        private Transform getTransform()
        {
            if (myUpdateTransform != null)
            {
                return myUpdateTransform;
            }

            Entity entity = getEntity();
            if (entity != null)
            {
                TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
                if (transformComponent != null)
                {
                    return transformComponent.myTransform;
                }
            }

            return null;
        }

        /// <summary>
        /// Forces a write to the new transform even when nothing changed; passing null goes back to
        /// the TransformComponent's transform.
        /// </summary>
        public void _system_setUpdateTransform(Transform transform)
        {
            myUpdateTransform = transform;
            myChanged = true;
            _system_updateTransform();
        }

        // writes the data to the transform when it changed; TransformSystem calls it every frame
        public void _system_updateTransform()
        {
            if (!myChanged || !AutoUpdate)
            {
                return;
            }

            Transform transform = getTransform();
            if (transform == null)
            {
                return;
            }

            // Cleared only here, after a transform was found, so a change made before the entity
            // has one is not lost.
            myChanged = false;

            Vector3 position = new Vector3(myX, myY, myZ);
            if (myLocalPosition)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }

            // The transform's own z scale is kept; only x and y come from the data.
            transform.localScale = new Vector3(myScaleX, myScaleY, transform.localScale.z);
            // The XZ angle becomes the Y rotation and the XY angle the Z rotation; the X rotation
            // is always set to 0.
            transform.localEulerAngles = new Vector3(0, myXZAngle, myXYAngle);
        }

        private void onChanged()
        {
            myChanged = true;
            _system_updateTransform();
        }

        /// <summary>
        /// Clears the registry, then reads the objectsGlobalTransformData array. Items without a
        /// name are skipped, missing fields take their defaults of scale 1 and angle 0, and a
        /// repeated name overwrites the earlier values. If the file yields nothing, the registry
        /// stays empty.
        /// </summary>
        public static void loadRegistry()
        {
            TransformDataRegistry.Clear();

            JsonSerializer json = JsonSerializer.createFromTextFile(strConfigTransformDataRegistry, false);
            if (json != null)
            {
                JsonSerializer.Array items = json.getArray("objectsGlobalTransformData");

                for (int i = 0; i < items.size(); ++i)
                {
                    JsonSerializer item = items.getItem(i);
                    Str name = item.getStr("name");

                    if (!Str.isNullOrEmpty(name))
                    {
                        TransformDataRegistryItem registryItem = getTransformDataRegistryItem(name);
                        registryItem.ScaleX = item.getFloat("scaleX", 1.0f);
                        registryItem.ScaleY = item.getFloat("scaleY", 1.0f);
                        registryItem.XYAngle = item.getFloat("xyAngle", 0.0f);
                        registryItem.XZAngle = item.getFloat("xzAngle", 0.0f);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the registry sorted by name, leaving out items at their defaults and, within an
        /// item, each field equal to its default; loadRegistry fills those back with the same
        /// defaults.
        /// </summary>
        public static void saveRegistry()
        {
            JsonSerializer json = new JsonSerializer();

            JsonSerializer.Array items = json.addArray("objectsGlobalTransformData");

            List<Str> keys = new List<Str>(TransformDataRegistry.Keys);
            keys.Sort();

            foreach (Str name in keys)
            {
                TransformDataRegistryItem registryItem = getTransformDataRegistryItem(name);

                if (registryItem.isDefault())
                {
                    continue;
                }

                JsonSerializer item = items.addItem();
                item.add("name", name);

                if (registryItem.ScaleX != 1.0f)
                {
                    item.add("scaleX", registryItem.ScaleX);
                }
                if (registryItem.ScaleY != 1.0f)
                {
                    item.add("scaleY", registryItem.ScaleY);
                }
                if (registryItem.XYAngle != 0.0f)
                {
                    item.add("xyAngle", registryItem.XYAngle);
                }
                if (registryItem.XZAngle != 0.0f)
                {
                    item.add("xzAngle", registryItem.XZAngle);
                }
            }

            TextFile configFile = new TextFile(transformDataRegistryPath);
            configFile.write(json.serialize());
        }

        /// <summary>
        /// A null name is stored under the empty name. A name not yet present gets a new default
        /// item, so lookups also grow the registry; saveRegistry skips those default items.
        /// </summary>
        public static TransformDataRegistryItem getTransformDataRegistryItem(Str name)
        {
            if (name == null)
            {
                name = Str.Empty;
            }

            TransformDataRegistryItem registryItem;
            TransformDataRegistry.TryGetValue(name, out registryItem);
            if (registryItem == null)
            {
                registryItem = new TransformDataRegistryItem();
                TransformDataRegistry.Add(name, registryItem);
            }

            return registryItem;
        }
    }
}
