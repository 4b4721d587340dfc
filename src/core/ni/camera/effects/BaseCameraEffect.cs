/*
 * Base for image effects that run in play and edit mode: each rendered frame is blitted through a
 * material built lazily from the shader field. Subclasses hook updateShader at creation and
 * updateOnAwake at Awake, and the material is destroyed with the object.
 */
using ni.game.based;
using UnityEngine;

namespace ni.camera.effects {

    [ExecuteInEditMode]
    public class BaseCameraEffect : FeatureObject {

        public Shader shader;
        protected Material _material;


        protected Material material {
            get {
                if (!_material) {
                    _material = new Material(shader);
                }
                return _material;
            }
        }


        protected override void onCreated() {
            base.onCreated();
            updateShader();
        }

        protected override void onDestroyEvent() {
            base.onDestroyEvent();
            destroy(material);
        }

        public virtual void updateOnAwake() {
        }


        public virtual void updateShader() {
        }

        private void Awake() {
            updateOnAwake();
        }


        public virtual void OnRenderImage(RenderTexture src, RenderTexture dst) {
            Graphics.Blit(src, dst, material);
        }

    }

}
