/*
 * Plays a looping, sprite-like animation made of textured quads described by JSON. `_unSerialize`
 * names the animator, loads the atlas texture into one shared material, and walks the nested
 * "images" array, creating a SplineFrame child for each image. Each frame builds its own one-quad
 * mesh and reads key points. Each `update` advances a clock and turns it into a 0..1 loop
 * fraction, which every frame uses to interpolate between its surrounding key points.
 * `recalculateBounds` merges all frame meshes into the animator's own mesh, which `getCollider`
 * and `updateCollider` reuse as the collider shape.
 */
using ni.algo.collection;
using ni.animation;
using ni.core;
using ni.game.based;
using ni.resources;
using ni.serialization;
using ni.utils.material;
using ni.utils.mesh;
using ni.utils.str;
using UnityEngine;

namespace ni.animation.mesh {
    public class SplineAnimator : MeshAnimator {
        /// <summary>
        /// Created per animator instance and handed to every frame it builds, so the atlas texture
        /// set in `_unSerialize` reaches all frames.
        /// </summary>
        private Material material = MaterialUtils.allocMaterialHSBA("splineAnimator");
        private AutoArray<SplineFrame> myFrames = new AutoArray<SplineFrame>(8); // array of all spline splineFrames
        /// <summary>
        /// Holds the merged mesh of all frames that `recalculateBounds` rebuilds; it serves as the
        /// collider shape and is freed in `destroy`.
        /// </summary>
        private Mesh myMesh = MeshUtils.getMesh();
        /// <summary>
        /// Loop length read from "t" (default 0); `update` divides by it to get the loop fraction.
        /// </summary>
        private float myTotalTime;
        /// <summary>
        /// Grows without bound; `update` wraps it with a modulo by `myTotalTime` before use.
        /// </summary>
        private float myCurrentTime;

        private static readonly Str str_play0 = Str.create("play0");
        private static readonly Str str_splineAnimator = Str.create("splineAnimator");
        /// <summary>
        /// Static, so it is shared by all animators and filled only once, by the first constructor
        /// call.
        /// </summary>
        private static AutoArray<Str> mySequences;

        /// <summary>
        /// One keyframe of a frame; `time` is compared with the loop fraction, so it is on a 0..1
        /// scale rather than in seconds.
        /// </summary>
        public class KeyPoint {
            public float time;
            public float x;
            public float y;
            public float angle;
            public float alpha;
            public float scaleX;
            public float scaleY;
            public Transform myTransform;
        }

        public class SplineFrame: BaseObject {
            public MeshRenderer myRenderer;
            private Mesh myMesh;
            private Frame myFrame;
            private KeyPoint[] myKeyPoints;

            public SplineFrame() {
            }

            public Frame getFrame() {
                return myFrame;
            }

            protected override void onDestroyEvent() {
                myMesh.freeMesh();
            }

            /// <summary>
            /// Needs at least one entry in "points", because the first point supplies the starting
            /// position.
            /// </summary>
            public void createFrame(JsonSerializer frameData, Material material, SplineAnimator splineAnimator) {
                // read info about points
                JsonSerializer.Array pointsData = frameData.getArray("points");
                myKeyPoints = new KeyPoint[pointsData.size()];

                for (int i = 0; i < pointsData.size(); i++) {
                    JsonSerializer pointData = pointsData.getItem(i);
                    KeyPoint newPoint = new KeyPoint();
                    newPoint.time = pointData.getFloat("t");
                    newPoint.x = pointData.getFloat("x");
                    newPoint.y = pointData.getFloat("y");
                    newPoint.angle = pointData.getFloat("r");
                    // Alpha and both scales default to 1 when absent, so a missing key leaves the
                    // frame opaque and unscaled.
                    newPoint.alpha = pointData.getFloat("a", 1);
                    newPoint.scaleX = pointData.getFloat("sX", 1);
                    newPoint.scaleY = pointData.getFloat("sY", 1);
                    newPoint.myTransform = transform;
                    myKeyPoints[i] = newPoint;
                }

                float startX = myKeyPoints[0].x;
                float startY = myKeyPoints[0].y;

                // Each frame is a single quad: four vertices and two triangles, (0,1,2) and
                // (0,2,3).
                const int quadsCount = 1;
                int triangleCount = quadsCount * 6;
                int verticesCount = quadsCount * 4;
                Vector3[] vertices = new Vector3[verticesCount];
                Vector3[] normals = new Vector3[verticesCount];
                Vector2[] uv = new Vector2[verticesCount];
                int[] triangles = new int[triangleCount];
                triangles[0] = 0;
                triangles[1] = 1;
                triangles[2] = 2;
                triangles[3] = 0;
                triangles[4] = 2;
                triangles[5] = 3;

                // These vertex and uv arrays are empty placeholders; `prepareFrameData` supplies
                // the real quad a few lines below.
                myMesh = MeshUtils.getMesh();
                myMesh.name = "SplineFrame: " + splineAnimator.getName().String;
                myMesh.Clear();
                myMesh.vertices = vertices;
                myMesh.triangles = triangles;
                myMesh.normals = normals;
                myMesh.uv = uv;
                MeshFilter meshFilter = addComponent<MeshFilter>();
                meshFilter.mesh = myMesh;

                myRenderer = addComponent<MeshRenderer>();
                myRenderer.sharedMaterial = material;

                // read pivot, size UV from data
                myFrame = new Frame();
                myFrame.myPivot = new Vector2(frameData.getFloat("px", 0.0f), frameData.getFloat("py", 0.0f));
                myFrame.mySize = new Vector2(frameData.getFloat("w", 0.0f), frameData.getFloat("h", 0.0f));
                myFrame.myUV = new Vector2(frameData.getFloat("u", 0.0f), frameData.getFloat("v", 0.0f));
                myFrame.myUVSize = new Vector2(frameData.getFloat("cu", 0.0f), frameData.getFloat("cv", 0.0f));

                // The quad must be computed after the pivot, size and uv fields are read from the
                // data.
                prepareFrameData(myFrame);
                myMesh.vertices = myFrame.vertices;
                myMesh.uv = myFrame.uv;

                // Each unit of "order" moves the frame 0.0001 toward negative z from the animator;
                // for example, order 3 with the animator at z 1 gives z 0.9997.
                float z = splineAnimator.transform.position.z - 0.0001f * frameData.getFloat("order");

                transform.localPosition = new Vector3(startX, startY, 0);
                transform.SetZ(z);
            }

            /// <summary>
            /// Offsets the quad by the pivot, so the pivot lands on the local origin. For example,
            /// pivot (16,8) and size (32,16) give corners (-16,-8), (-16,8), (16,8) and (16,-8).
            /// Each uv entry uses the same corner order, so vertex i samples uv corner i.
            /// </summary>
            private void prepareFrameData(Frame frame) {
                float x = -frame.myPivot.x;
                float y = -frame.myPivot.y;
                float width = frame.mySize.x;
                float height = frame.mySize.y;
                frame.vertices[0] = new Vector3(x, y, 0);
                frame.vertices[1] = new Vector3(x, y + height, 0);
                frame.vertices[2] = new Vector3(x + width, y + height, 0);
                frame.vertices[3] = new Vector3(x + width, y, 0);
                frame.uv[0] = new Vector2(frame.myUV.x, frame.myUV.y);
                frame.uv[1] = new Vector2(frame.myUV.x, frame.myUV.y + frame.myUVSize.y);
                frame.uv[2] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y + frame.myUVSize.y);
                frame.uv[3] = new Vector2(frame.myUV.x + frame.myUVSize.x, frame.myUV.y);
            }

            public Mesh getMesh() {
                return myMesh;
            }

            public Bounds recalculateBounds() {
                myMesh.RecalculateBounds();
                return myMesh.bounds;
            }

            /// <summary>
            /// Scans from index 1 for the first key point later than `splineTime`, falling back to
            /// the last. For keys at t 0, 0.5 and 1 with x 0, 10 and 10, a time of 0.25 picks keys
            /// 0 and 1 with progress 0.5, giving x 5. With a single key point, a and b are the same
            /// point, so no property differs and nothing is changed.
            /// </summary>
            public void update(float splineTime, Vector4 currentHSBA) {
                int nextIndex = myKeyPoints.Length - 1;
                for (int i = 1; i < myKeyPoints.Length; i++) {
                    if (myKeyPoints[i].time > splineTime) {
                        nextIndex = i;
                        break;
                    }
                }

                KeyPoint a = myKeyPoints[Mathf.Max(nextIndex - 1, 0)];
                KeyPoint b = myKeyPoints[nextIndex];

                float aToBTime = splineTime - a.time;
                // When `splineTime` is past the last key, progress exceeds 1; `Mathf.Lerp` clamps
                // it, so the values hold at the last key.
                float aToBProgress = aToBTime / (b.time - a.time);

                bool changePosition = false;
                float currentX = a.x;
                // Each property is written only when the two keys differ, so transform values set
                // elsewhere stay in place during constant segments.
                if (a.x != b.x) {
                    currentX = Mathf.Lerp(a.x, b.x, aToBProgress);
                    changePosition = true;
                }

                bool changeY = false;
                float currentY = a.y;
                if (a.y != b.y) {
                    currentY = Mathf.Lerp(a.y, b.y, aToBProgress);
                    changeY = true;
                }

                if (changePosition || changeY) {
                    transform.localPosition = new Vector3(currentX, currentY, transform.localPosition.z);
                }

                if (a.alpha != b.alpha) {
                    float currentAlpha = Mathf.Lerp(a.alpha, b.alpha, aToBProgress);
                    Material material = myRenderer.material;
                    Vector4 vector = material.GetVector("_HSLAAdjust");
                    // The keyed alpha is multiplied by the animator's own HSBA alpha, so fading
                    // the whole animator also fades every frame.
                    vector.w = currentAlpha * currentHSBA.w;
                    material.SetVector("_HSLAAdjust", vector);
                }

                bool changeScaleX = false;
                float currentScaleX = a.scaleX;
                if (a.scaleX != b.scaleX) {
                    currentScaleX = Mathf.Lerp(a.scaleX, b.scaleX, aToBProgress);
                    changeScaleX = true;
                }

                bool changeScaleY = false;
                float currentScaleY = a.scaleY;
                if (a.scaleY != b.scaleY) {
                    currentScaleY = Mathf.Lerp(a.scaleY, b.scaleY, aToBProgress);
                    changeScaleY = true;
                }

                if (changeScaleX || changeScaleY) {
                    transform.localScale = new Vector3(currentScaleX, currentScaleY, transform.localScale.z);
                }

                if (a.angle != b.angle) {
                    float currentAngle = Mathf.Lerp(a.angle, b.angle, aToBProgress);
                    Vector3 euler = transform.localEulerAngles;
                    transform.localEulerAngles = new Vector3(euler.x, euler.y, currentAngle);
                }
            }
        }

        /// <summary>
        /// Registers "play0" as the single sequence name reported by `getSequences`.
        /// </summary>
        public SplineAnimator() {
            if (mySequences == null) {
                mySequences = new AutoArray<Str>(8);
                mySequences[0] = str_play0;
            }
        }

        protected override void _sys_setEnabled() {
            for (int i = 0; i < myFrames.size(); ++i) {
                // A frame's renderer is shown only when the animator is both enabled and visible.
                myFrames[i].myRenderer.enabled = isEnabled() && Visible;
            }
        }

        public override Str getAnimatorType() {
            return str_splineAnimator;
        }
        /// <summary>
        /// Unserialize spline animation from data
        /// </summary>
        public override void unSerialize(JsonSerializer serializer) {
            _unSerialize(serializer);
        }

        protected override void _unSerialize(JsonSerializer serializer, Str specificSequence = null) {
            setName(serializer.getStr("name"));
            myMesh.name = myName.String;
            myTotalTime = serializer.getFloat("t", 0);
            // Creates a fresh holder object that becomes the parent of every frame created below.
            setBaseObject(BaseObject.createObject<BaseObjectHolder>(null, true));
            Str atlasName = serializer.getStr("atlas");
            Resource<Texture> atlasResource = Core.resourceManager.getResource<Texture>(atlasName);
            if (atlasResource == null) {
                Debug.LogError("Cannot find atlas: " + atlasName + " for object: " + myName);
            }
            // If the atlas is missing, the error is logged and the material gets no texture, but
            // loading continues.
            material.mainTexture = atlasResource != null ? atlasResource.resObject : null;
            getBaseObject().gameObject.name = "SA: " + myName;
            processFrames(getBaseObject(), serializer);

            // Reads `myFrames[0]`, so the data must contain at least one image.
            myRenderer = myFrames[0].GetOrCreate<MeshRenderer>();
        }

        /// <summary>
        /// Rebuilds the merged mesh on every call. On the first call it also adds a MeshFilter and
        /// a MeshCollider to the holder object, both using that mesh.
        /// </summary>
        public override Collider getCollider() {
            recalculateBounds();

            if (myCollider == null) {
                myCollider = getBaseObject().GetComponent<MeshCollider>();

                var mc = getBaseObject().addComponent<MeshFilter>();
                mc.mesh = myMesh;

                myCollider = getBaseObject().addComponent<MeshCollider>();
                myCollider.sharedMesh = myMesh;
                myCollider.cookingOptions -= MeshColliderCookingOptions.EnableMeshCleaning;
            }
            return myCollider;
        }

        protected override void updateCollider() {
            if (getCollider() != null && !isComposite()) {
                // Clearing `sharedMesh` before assigning it again makes the collider rebuild from
                // the merged mesh's current data.
                myCollider.sharedMesh = null;
                myCollider.sharedMesh = myMesh;
            }
        }

        /// <summary>
        /// Recurses into each image's own "images" array, parenting the nested frames under their
        /// image. Each frame is appended only after its children, so in `myFrames` children come
        /// before their parent.
        /// </summary>
        private void processFrames(BaseObject parent, JsonSerializer serializer) {
            JsonSerializer.Array framesArray = serializer.getArray("images");
            if (framesArray == null) {
                return;
            }
            for (int i = 0; i < framesArray.size(); ++i) {
                JsonSerializer sub = framesArray.getItem(i);
                SplineFrame frame = BaseObject.createObject<SplineFrame>(null, true);
                parent.addChild(frame);
                frame.createFrame(sub, material, this);
                processFrames(frame, sub);
                myFrames[myFrames.size()] = frame;
            }
        }

        /// <summary>
        /// The animator is moved to the world origin while merging, so each frame's
        /// `localToWorldMatrix` places its mesh relative to the animator; the position is then
        /// restored.
        /// </summary>
        public override Bounds recalculateBounds() {
            //Save objects current world position and reset to zero
            Vector3 worldPosition = transform.position;
            transform.position = Vector3.zero;
            //Block for combining meshes
            CombineInstance[] combine = new CombineInstance[myFrames.size()];
            // Because the box starts at the origin with zero size, the merged bounds always
            // contain the origin.
            Bounds groupedBounds = new Bounds(Vector3.zero, Vector3.zero);
            for (int i = 0; i < myFrames.size(); i++) {
                groupedBounds.Encapsulate(myFrames[i].recalculateBounds());

                combine[i].mesh = myFrames[i].getMesh();
                combine[i].transform = myFrames[i].transform.localToWorldMatrix;
            }
            myMesh.Clear();
            myMesh.CombineMeshes(combine);
            transform.position = worldPosition;
            myBounds = groupedBounds;
            return myBounds;
        }

        public override AutoArray<Str> getSequences() {
            return mySequences;
        }

        public override Str getCurrentSequenceName() {
            return str_play0;
        }

        public override Material getMaterial() {
            return material;
        }

        public override void setMaterial(Material material) {

        }

        /// <summary>
        /// When HSBA or tint data has changed, every frame switches to the HSBA shader and receives
        /// both vectors. Otherwise each frame falls back to the unlit transparent shader.
        /// </summary>
        protected override void updateShader() {
            if (isShaderDataChanged()) {
                for (int i = 0; i < myFrames.size(); i++) {
                    myFrames[i].myRenderer.material.shader = MaterialUtils.shaderHSBA;
                    myFrames[i].myRenderer.material.SetVector("_HSLAAdjust", getHSBA());
                    myFrames[i].myRenderer.material.SetVector("_Tint", getRGBT());
                }
            } else {
                for (int i = 0; i < myFrames.size(); i++) {
                    myFrames[i].myRenderer.material.shader = MaterialUtils.shaderUnlitTransparent;
                }
            }
        }

        public override void update(float deltaTime, float gameplayDeltaTime) {
            if (Pause) {
                return;

            }

            // `myGameplayTime` chooses whether the clock follows gameplay time or plain frame
            // time.
            if (myGameplayTime) {
                myCurrentTime += gameplayDeltaTime;
            } else {
                myCurrentTime += deltaTime;
            }

            for (int i = 0; i < myFrames.size(); i++) {
                // This wraps the clock into a 0..1 loop fraction; for example, a total of 2 and a
                // clock of 3 give (3 % 2) / 2 = 0.5.
                myFrames[i].update((myCurrentTime % myTotalTime) / myTotalTime, getHSBA());
            }
        }

        public override void destroy() {
            base.destroy();
            // This frees the merged mesh. Each SplineFrame frees its own quad mesh in
            // `onDestroyEvent`.
            myMesh.freeMesh();
        }
    }
}
