/*
 * Draws a progress bar as a four-corner mesh that is cut to the current value rather than scaled.
 * On creation it records the full-size UV edge vectors and the bar's width and height, and every
 * later redraw works from those stored sizes by moving two corners. setValue clamps the value into
 * the min/max range and redraws through cropBar, while the range setters only store their value.
 * The range, value and orientation go to and from JSON, and reading them back can call onCreated
 * once the fields are set.
 */
namespace ni.game.based.ui {
    using UnityEngine;
    using ni.ui;
    using ni.algo.data;
    using ni.utils.str;
    using ni.resources;
    using ni.io.file;
    using ni.serialization;

    using System;
    using ni.@async;
    using ni;
    using ni.game.based.ui;
	using ni.algo.collection;

    [Serializable]
    public class NIProgressbarMesh : MeshAnimatorObject {
        [SerializeField]
        private float myMinValue;
        [SerializeField]
        private float myMaxValue;
        [SerializeField]
        private float myCurrentValue;
        [SerializeField]
        private bool isVertical = false;

        /// <summary>
        /// Full-size UV edges from corner 0 to corners 1 and 3, taken before any crop so each crop
        /// scales from the uncropped bar instead of from already-cut UVs.
        /// </summary>
        private Vector2 myUV01;
        private Vector2 myUV03;
        /// <summary>
        /// Full bar extent in mesh units: vertex 1 to 2 on x, vertex 0 to 1 on y.
        /// </summary>
        private float myBarWidth;
        private float myBarHeight;

        protected override void onCreated() {
            base.onCreated();

            Vector2[] uv = myMeshAnimator.getMesh().uv;
            // A mesh without UVs is left untouched and the stored sizes stay at zero.
            if (uv.Length == 0) {
                return;
            }

            myUV01 = uv[1] - uv[0];
            myUV03 = uv[3] - uv[0];
            myBarWidth = myMeshAnimator.getMesh().vertices[2].x - myMeshAnimator.getMesh().vertices[1].x;
            myBarHeight = myMeshAnimator.getMesh().vertices[1].y - myMeshAnimator.getMesh().vertices[0].y;

            // Maps the value into 0..1; with min 0, max 100 and value 25 the bar is cropped to
            // 0.25.
            cropBar((myCurrentValue - myMinValue) / (myMaxValue - myMinValue));
        }

        public float getValue() {
            return myCurrentValue;
        }

        public void setValue(float value, bool forceUpdateMesh = false) {
            value = Mathf.Clamp(value, myMinValue, myMaxValue);
            // An unchanged value skips the mesh rebuild unless forceUpdateMesh asks for it.
            if (myCurrentValue != value) {
                myCurrentValue = value;
            } else if (!forceUpdateMesh) {
                return;
            }
            cropBar((myCurrentValue - myMinValue) / (myMaxValue - myMinValue));
        }

        public float getMinValue() {
            return myMinValue;
        }

        /// <summary>
        /// Neither range setter clamps the current value or redraws; a new range shows on the next
        /// setValue call.
        /// </summary>
        public void setMinValue(float value) {
            myMinValue = value;
        }

        public float getMaxValue() {
            return myMaxValue;
        }

        public void setMaxValue(float value) {
            myMaxValue = value;
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);

            serializer.add("minValue", myMinValue);
            serializer.add("maxValue", myMaxValue);
            serializer.add("currentValue", myCurrentValue);
            serializer.add("isVertical", isVertical);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = false) {
            myMinValue = serializer.getFloat("minValue", 0.0f);
            myMaxValue = serializer.getFloat("maxValue", 1.0f);
            myCurrentValue = serializer.getFloat("currentValue", 0.0f);
            isVertical = serializer.getBool("isVertical", false);
            // The base is told not to run onCreated so that it runs here, once, after this class's
            // fields are read.
            base._unSerializeImpl(serializer, false);

            if (callOnCreate) {
                onCreated();
            }
        }

        private void cropBar(float value) {
            Vector2[] uv = myMeshAnimator.getMesh().uv;
            if (uv.Length == 0) {
                return;
            }

            // Vertical bars move corners 1 and 2 along the 0-to-1 edge; horizontal bars move
            // corners 2 and 3 along the 0-to-3 edge, so the other two corners stay fixed as the
            // bar's start.
            if (isVertical) {
                uv[1] = new Vector2(uv[0].x + myUV01.x * value, uv[0].y + myUV01.y * value);
                uv[2] = new Vector2(uv[3].x + myUV01.x * value, uv[3].y + myUV01.y * value);
            } else {
                uv[2] = new Vector2(uv[1].x + myUV03.x * value, uv[1].y + myUV03.y * value);
                uv[3] = new Vector2(uv[0].x + myUV03.x * value, uv[0].y + myUV03.y * value);
            }
            // Mesh.uv hands out a copy, so the edited array has to be assigned back for the change
            // to take effect.
            myMeshAnimator.getMesh().uv = uv;

            Vector3[] vertices = myMeshAnimator.getMesh().vertices;
            if (isVertical) {
                vertices[1] = new Vector3(vertices[1].x, vertices[0].y + myBarHeight * value, vertices[1].z);
                vertices[2] = new Vector3(vertices[2].x, vertices[3].y + myBarHeight * value, vertices[2].z);
            } else {
                // With myBarWidth 4 and value 0.25 the moving edge sits 1 unit from the fixed
                // edge.
                vertices[2] = new Vector3(vertices[1].x + myBarWidth * value, vertices[2].y, vertices[2].z);
                vertices[3] = new Vector3(vertices[0].x + myBarWidth * value, vertices[3].y, vertices[3].z);
            }
            myMeshAnimator.getMesh().vertices = vertices;
        }
    }
}
