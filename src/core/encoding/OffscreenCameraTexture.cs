/*
 * Displays what a dedicated orthographic camera sees on a flat quad. The camera is added to this
 * object, renders the named layer into a render texture, and the quad's material shows that
 * texture. _onCreated builds everything: a quad spanning ±mySizeX by ±mySizeY, the camera if there
 * is none yet, a new render texture, and the material, plus a destroy handler that releases them.
 * It runs when inspector modifications are applied and at the end of unSerialize, whereas
 * onCreated only makes sure the renderer and filter components exist.
 */
using ni.editors;
using ni.serialization;
using UnityEngine;
using ni.events;
using ni.camera;
using ni.utils.material;
using ni.utils.mesh;

namespace ni.game.based {
	[ExecuteInEditMode]
    public class OffscreenCameraTexture : DisplayObject {
        public OffscreenCameraDataHolder offscreenCameraApplier;
        
        public string layerName = "Offscreen";
        
        /// <summary>
        /// Half-extents of the quad in local units. mySizeY also becomes the camera's orthographic
        /// size, which is half the view height, so the view height matches the quad's height.
        /// </summary>
        public float mySizeX = 12.8f;
        public float mySizeY = 5.4f;

        /// <summary>
        /// Texels per unit. The texture width is (int)(mySizeX * myTextureSizeX), so the defaults
        /// give 12.8 * 100 = 1280 by 5.4 * 100 = 540.
        /// </summary>
        public float myTextureSizeX = 100f;
        public float myTextureSizeY = 100f;

        private const float sizeX = 12.8f;
        private const float sizeY = 5.4f;

		private Camera myCamera;

        protected OffscreenCameraTexture() {
            
        }

		override protected void onCreated() {
			MeshRenderer meshRenderer = base.GetComponent<MeshRenderer>();
			if(meshRenderer == null) {
				meshRenderer = this.addComponent<MeshRenderer>();
			}
			
			MeshFilter meshFilter = base.GetComponent<MeshFilter>();
			if(meshFilter == null) {
				meshFilter = this.addComponent<MeshFilter>();
			}
		}
		
		public Camera getCamera() {
			return this.myCamera;
		}
		
        public void _onCreated() {
	        MeshRenderer meshRenderer = base.GetComponent<MeshRenderer>();
			if(meshRenderer == null) {
				meshRenderer = this.addComponent<MeshRenderer>();
			}
			
            MeshFilter meshFilter = base.GetComponent<MeshFilter>();
			if(meshFilter == null) {
				meshFilter = this.addComponent<MeshFilter>();
			}
			
            Mesh newMesh = MeshUtils.getMesh();
            newMesh.name = "OffscreenCameraTexture";

            // Corners run bottom-left, bottom-right, top-right, top-left, and the UVs map them to
            // the matching texture corners.
            Vector3[] vertices = new Vector3[]{
                new Vector3(-mySizeX, -mySizeY, 0.01f), 
                new Vector3(mySizeX, -mySizeY, 0.01f), 
                new Vector3(mySizeX, mySizeY, 0.01f), 
                new Vector3(-mySizeX, mySizeY, 0.01f)
            };
            newMesh.vertices = vertices;

            Vector2[] uv = new Vector2[]{
                new Vector2(0f, 0f),
                new Vector2(1f, 0f),
                new Vector2(1f, 1f),
                new Vector2(0f, 1f)
            };
            newMesh.uv = uv;

            // Triangles 0,2,1 and 0,3,2 wind clockwise when seen from -z, so the quad faces a
            // camera looking along +z.
            int[] triangles = new int[]{
                0, 2, 1, // first triangle
                0, 3, 2 // second triangle
            };
            newMesh.triangles = triangles;
            newMesh.RecalculateNormals();

            meshFilter.mesh = newMesh;

            // The camera is created only once; later calls reuse it and do not reapply these
            // settings. Clearing the culling mask first means includeLayer leaves only the named
            // layer visible.
            if (this.myCamera == null) {
                this.myCamera = base.gameObject.AddComponent<Camera>();
                this.myCamera.orthographic = true;
                this.myCamera.orthographicSize = this.mySizeY;
                this.myCamera.cullingMask = 0;
                CameraUtils.includeLayer(this.myCamera, this.layerName);
            }
            
            // Every call allocates a new texture with a 16-bit depth buffer.
            RenderTexture tex = new RenderTexture((int)(this.mySizeX*this.myTextureSizeX), (int)(this.mySizeY*this.myTextureSizeY), 16);
	        tex.name = "tex.OffscreenCameraTexture";
	        
	        this.myCamera.targetTexture = tex;
	        meshRenderer.sharedMaterial = MaterialUtils.allocMaterialComplexTint("offscreen");
	        meshRenderer.sharedMaterial.mainTexture = tex;
            
            // Each call registers its own handler for its own mesh, material and texture. The
            // texture is detached from the camera before it is destroyed.
            this.addDestroyHandler(
            	delegate {
		            MeshUtils.freeMesh(newMesh);
		            MaterialUtils.freeMaterialComplexTint(meshRenderer.sharedMaterial);
		            this.myCamera.targetTexture = null;
		            BaseObject.destroy(tex);
		        }
		    );
        }
        
        override protected void onApplyModifications() {
            base.onApplyModifications();
            this._onCreated();
        }
        
        /// <summary>
        /// Writes the class name and this type's fields itself rather than calling the base
        /// serialize, then adds transform and feature data.
        /// </summary>
        public override void serialize(JsonSerializer serializer) {
	        serializer.add("class", this.GetType().ToString());
	        serializer.add("layerName", this.layerName);
	        serializer.add("mySizeX", this.mySizeX);
            serializer.add("mySizeY", this.mySizeY);
            serializer.add("myTextureSizeX", this.myTextureSizeX);
            serializer.add("myTextureSizeY", this.myTextureSizeY);
            this.serializeTransformData(serializer);
            this.serializeFeatures(serializer);
        }
        
        /// <summary>
        /// A missing size keeps the current value, and a missing texture density falls back to 100.
        /// The method ends by rebuilding the quad, camera and texture.
        /// </summary>
        public override void unSerialize(JsonSerializer serializer) {
	        this.layerName = serializer.getString("layerName", "Offscreen");
	        this.mySizeX = serializer.getFloat("mySizeX", this.mySizeX);
            this.mySizeY = serializer.getFloat("mySizeY", this.mySizeY);
            this.myTextureSizeX = serializer.getFloat("myTextureSizeX", 100);
            this.myTextureSizeY = serializer.getFloat("myTextureSizeY", 100);
            this.unSerializeTransformData(serializer);
            this.unSerializeFeatures(serializer);
            this._onCreated();
        }
    }
}
