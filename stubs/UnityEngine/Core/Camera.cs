// Stand-in for Unity's UnityEngine.Camera: held rendering values, and the real screen/viewport/world conversions for an
// orthographic (or perspective) camera looking along its transform's forward (+z unrotated) from its position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float myAspect = -1f;
        private bool myCustomProjection;
        private Matrix4x4 myProjection;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>The normalized viewport rectangle on the screen (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in StandInRuntime.findObjectsOfType(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in StandInRuntime.findObjectsOfType(typeof(Camera), false))
                    if (((Camera)o).enabled) list.Add((Camera)o);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public int pixelWidth
        {
            get
            {
                int w = targetTexture != null ? targetTexture.width : Screen.width;
                return Math.Max(1, (int)Math.Round(w * rect.width));
            }
        }

        public int pixelHeight
        {
            get
            {
                int h = targetTexture != null ? targetTexture.height : Screen.height;
                return Math.Max(1, (int)Math.Round(h * rect.height));
            }
        }

        public Rect pixelRect
        {
            get
            {
                int w = targetTexture != null ? targetTexture.width : Screen.width;
                int h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, pixelWidth, pixelHeight);
            }
            set
            {
                int w = targetTexture != null ? targetTexture.width : Screen.width;
                int h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public float aspect
        {
            get { return myAspect > 0f ? myAspect : (float)pixelWidth / pixelHeight; }
            set { myAspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (myCustomProjection) return myProjection;
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set
            {
                myProjection = value;
                myCustomProjection = true;
            }
        }

        public void ResetProjectionMatrix() { myCustomProjection = false; }

        /// <summary>Rendering is not part of the stand-in: nothing is drawn.</summary>
        public void Render() { }

        // ---- conversions ----

        /// <summary>Half the view's width and height at a distance along the view (constant for an orthographic camera).</summary>
        private void halfExtents(float distance, out float halfWidth, out float halfHeight)
        {
            if (orthographic) halfHeight = orthographicSize;
            else halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0) * distance;
            halfWidth = halfHeight * aspect;
        }

        /// <summary>
        /// This and the other conversions below work from orthographicSize, or fieldOfView, and
        /// aspect, so a projectionMatrix set by hand does not change their results here, unlike
        /// Unity, which converts through the camera's projection matrix.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            halfExtents(position.z, out hw, out hh);
            Vector3 local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw, hh;
            halfExtents(local.z, out hw, out hh);
            float vx = hw != 0f ? (local.x / hw + 1f) * 0.5f : 0.5f;
            float vy = hh != 0f ? (local.y / hh + 1f) * 0.5f : 0.5f;
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            Vector3 dir = (far - transform.position).normalized;
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, dir);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
