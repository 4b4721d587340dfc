/*
 * Static helpers for orthographic cameras: fitting the view across aspect ratios, editing culling
 * masks by layer, and reading or clamping against the world-space screen edges of the main camera.
 * Aspect fitting sets orthographicSize and, when SystemConstants.CameraStretch is on, scales the
 * projection matrix. The edge queries go through Core.mainCamera, so they reflect whatever size
 * was last set on it.
 */
using System;
using UnityEngine;

namespace ni.camera {

    public static class CameraUtils {

        public static readonly float ASPECT_4_BY_3 = 4f / 3f;
        public static readonly float ASPECT_16_BY_9 = 16f / 9f;
        public static readonly float ASPECT_21_BY_9 = 21f / 9f;


        /// <summary>
        /// halfHeight is the orthographic size used at 4:3 or wider; narrower screens get a larger
        /// size so the visible width stays that of 4:3.
        /// </summary>
        public static void adjustBetween_21x9_And_4x3(Camera camera, float halfHeight) {
            float aspect = getAspect();
            if (aspect < ASPECT_4_BY_3) {
                // Example: halfHeight 5.4 at aspect 1.25 gives 5.4 * 1.333 / 1.25 = 5.76, keeping
                // the half width at 7.2; the optional stretch then scales vertical projection by
                // 1.0667 so the same 5.4 fills the height.
                camera.orthographicSize = halfHeight * ASPECT_4_BY_3 / aspect;
                if (SystemConstants.CameraStretch) {
                    stretch(camera, ASPECT_4_BY_3 / aspect, 1f);
                }
            } else {
                camera.orthographicSize = halfHeight;
                if (SystemConstants.CameraStretch) {
                    if (aspect > ASPECT_21_BY_9) {
                        // Wider than 21:9, horizontal projection is scaled by aspect / (21/9),
                        // e.g. 1.29 at aspect 3, so at most a 21:9 width is shown.
                        stretch(camera, 1f, aspect / ASPECT_21_BY_9);
                    } else {
                        stretch(camera, 1f, 1f);
                    }
                }
            }
        }

		public static float getAspect() {
            return ((float) UnityEngine.Screen.width) / ((float) UnityEngine.Screen.height);
        }

        private static void stretch(Camera camera, float height, float width) {
            // Resetting first makes the scale apply to Unity's default projection, so repeated
            // calls don't compound.
            camera.ResetProjectionMatrix();
            Matrix4x4 perspective = camera.projectionMatrix;
            perspective.m11 *= height;
            perspective.m00 *= width;
            camera.projectionMatrix = perspective;
        }


        //layers

        public static void includeLayer(Camera camera, String layerName) {
            includeLayer(camera, LayerMask.NameToLayer(layerName));
        }

        public static void includeLayer(Camera camera, int layer) {
            // NameToLayer returns -1 for an unknown name; C# masks the shift count, so 1 << -1
            // sets bit 31.
            camera.cullingMask |= 1 << layer;
        }

        public static void excludeLayer(Camera camera, String layerName) {
            excludeLayer(camera, LayerMask.NameToLayer(layerName));
        }

        public static void excludeLayer(Camera camera, int layer) {
            camera.cullingMask &= ~(1 << layer);
        }

        public static void toggleLayer(Camera camera, String layerName) {
            toggleLayer(camera, LayerMask.NameToLayer(layerName));
        }

        public static void toggleLayer(Camera camera, int layer) {
            camera.cullingMask ^= 1 << layer;
        }


        //screen points:

        public static Vector3 getLeftTopPoint() {
            return Core.mainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height));
        }

        public static Vector3 getLeftBottomPoint() {
            return Core.mainCamera.ScreenToWorldPoint(new Vector3(0, 0));
        }


        public static Vector3 getRightTopPoint() {
            return Core.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        }


        /// <summary>
        /// 9.6 by 5.4 is a 16:9 half extent; the result is the screen edge limited to that area.
        /// </summary>
        public static float getMinX16x9() {
            return Mathf.Max(getLeftBottomPoint().x, -9.6f);
        }


        public static float getMaxX16x9() {
            return Mathf.Min(getRightTopPoint().x, 9.6f);
        }


        public static float getMinX21x9() {
            return Mathf.Max(getLeftBottomPoint().x, -12.8f);
        }


        public static float getMaxX21x9() {
            return Mathf.Min(getRightTopPoint().x, 12.8f);
        }

        public static float getMaxY() {
            return Mathf.Min(getRightTopPoint().y, 5.4f);
        }


        public static float getMinY() {
            return Mathf.Max(getLeftBottomPoint().y, -5.4f);
        }

        /// <summary>
        /// Keeps a window of width windowWidth centred at centerX inside the screen; if the window
        /// is wider than the screen, the left-edge limit is applied last and wins.
        /// </summary>
        public static float getClampedX(float centerX, float windowWidth) {
            float x = Mathf.Min(centerX, getRightTopPoint().x - windowWidth / 2f);
            x = Mathf.Max(x, getLeftTopPoint().x + windowWidth / 2f);
            return x;
        }
        public static float getClampedY(float centerY, float windowHeight) {
            float y = Mathf.Min(centerY, getRightTopPoint().y - windowHeight / 2f);
            y = Mathf.Max(y, getLeftBottomPoint().y + windowHeight / 2f);
            return y;
        }


        /// <summary>
        /// Screen points are converted through Core.mainCamera, while the depth range comes from
        /// the given camera's clip planes; Min and Max make the corner order irrelevant.
        /// </summary>
        public static Bounds getViewportBounds(Camera camera, Vector3 screenPosition1, Vector3 screenPosition2) {
                Vector3 v1 = Core.mainCamera.ScreenToViewportPoint(screenPosition1);
                Vector3 v2 = Core.mainCamera.ScreenToViewportPoint(screenPosition2);
                Vector3 min = Vector3.Min(v1, v2);
                Vector3 max = Vector3.Max(v1, v2);
                min.z = camera.nearClipPlane;
                max.z = camera.farClipPlane;

                var bounds = new Bounds();
                bounds.SetMinMax(min, max);
                return bounds;
            }
    }
}
