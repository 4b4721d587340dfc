/*
 * A button whose look is drawn by a child offscreen camera texture carrying tint and sepia shader
 * components that are reconfigured for each button state. On every state change or applied
 * modification the camera is switched on so the new look is rendered; then, if needStopCamera
 * allows, cameraOff queues a two-step job chain that sets myDisableCamera, and the next update
 * that sees the flag disables the camera. The down state also nudges the button downward, and
 * every other state undoes that nudge. The editor initializer builds the texture child on the
 * CompoundButton layer, and childCanBeSetOnLayer keeps that layer from being reassigned.
 */
namespace ni.game.based.ui {
    using ni;
    using UnityEngine;
    using ni.ui;
    using ni.io.file;
    using ni.utils.str;
    using ni.algo.collection;
    using ni.resources;
    using ni.@async;
    using ni.events;
    using ni.serialization;
    using ni.algo.data;
    using ni.game.based.text;

    [ExecuteInEditMode]
    public class NICompoundButton : NIButtonBase {
        /// <summary>
        /// Whether the 0.02 downward offset of the down state is applied, so the move and its undo
        /// stay paired.
        /// </summary>
        private bool myMovedOn1Pixel = false;
        private OffscreenCameraTexture myCameraTexture;
        private bool myDisableCamera = false;
        private FunctionJob disableCameraJob;
        private bool myCameraOn = true;
        /// <summary>
        /// The hover collider is sized to the window width and height with zero depth.
        /// </summary>
        protected override void onCreated() {
            base.onCreated();
            setState(NIButtonStates.up);
            registerHoverCollider(getCollider());
            (getCollider() as BoxCollider).size = new Vector3(getWindowWidth(), getWindowHeight(), 0.0f);
        }

        /// <summary>
        /// Children already on the CompoundButton layer refuse layer changes; all others accept
        /// them.
        /// </summary>
        public override bool childCanBeSetOnLayer(GameObject child, int layer) {
            int compLayer = LayerMask.NameToLayer("CompoundButton");

            return !(child.layer == (int)compLayer);  
        }

        /// <summary>
        /// Moves only when the flag changes. Entering down twice moves by 0.02 once, and leaving
        /// down restores the same 0.02.
        /// </summary>
        private void correctYOnPixel(bool toMove) {
            if (!myMovedOn1Pixel && toMove) {
                myMovedOn1Pixel = true;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.02f, transform.localPosition.z);
            } else if (myMovedOn1Pixel && !toMove) {
                myMovedOn1Pixel = false;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.02f, transform.localPosition.z);
            }
        }

        /// <summary>
        /// The camera is enabled before the base applies changes so they get rendered, then
        /// scheduled off again.
        /// </summary>
        protected override void onApplyModifications() {
            cameraOn();

            base.onApplyModifications();

            if (needStopCamera()) {
                cameraOff();
            }
        }

        /// <summary>
        /// The camera is disabled here only after cameraOff's job chain has set the flag; clearing
        /// the flag makes this a one-shot.
        /// </summary>
        protected override void onUpdateEvent() {
            base.onUpdateEvent();

            if (needStopCamera() && myDisableCamera) {
                myCameraTexture.getCamera().enabled = false;
                myDisableCamera = false;
                myCameraOn = false;
            }
        }

        /// <summary>
        /// Subclasses return false to keep the camera rendering; cameraOff is then never called.
        /// </summary>
        protected virtual bool needStopCamera() {
            return true;
        }

        /// <summary>
        /// Cancels any pending off chain so that a queued job cannot set the flag after the camera
        /// was turned back on.
        /// </summary>
        private void cameraOn() {
            myDisableCamera = false;

            if (disableCameraJob != null) {
                Core.jobProcessor.cancelJob(disableCameraJob);
            }
            
            myCameraTexture.getCamera().enabled = true;
            myCameraOn = true;
        }

        /// <summary>
        /// The outer job replaces disableCameraJob with the inner one, so cameraOn always cancels
        /// whichever step is pending. If the flag is already set, no new chain is queued.
        /// </summary>
        private void cameraOff() {
            if (!myDisableCamera) {
                disableCameraJob = Core.jobProcessor.queueJob(0, () => {
                    disableCameraJob = Core.jobProcessor.queueJob(0, () => {
                        myDisableCamera = true;
                    }, "off camera");
                }, "off camera");
            }
        }

        /// <summary>
        /// Up has no tint, hover adds a 0.2 white intensity, down uses 0.3 black and moves the
        /// button down, and disabled uses a hex-parsed tint at 0.6 with sepia.
        /// </summary>
        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
            myCameraTexture = getChildByName<OffscreenCameraTexture>("OffscreenCameraTexture");
            myCameraTexture.myTextureSizeX = 200.0f;
            myCameraTexture.myTextureSizeY = 200.0f;
            myCameraTexture.applyModifications();

            // Both shader components are looked up under the child named OffscreenCameraTexture,
            // and the camera is taken from the tint shader's object.
            VellaLioOtherSepiaShader sepiaShader = getChildByName<VellaLioOtherSepiaShader>("OffscreenCameraTexture");
            VellaLioOtherTintShader tintShader = getChildByName<VellaLioOtherTintShader>("OffscreenCameraTexture");
            Camera camera = tintShader.gameObject.GetComponent<Camera>();
            camera.nearClipPlane = 0.0f;

            if (currentState == NIButtonStates.up) {
                tintShader._Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                tintShader._Intensity = 0.0f;
                sepiaShader.enabled = false;
                correctYOnPixel(false);
            } else if (currentState == NIButtonStates.hover) {
                tintShader._Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                tintShader._Intensity = 0.2f;
                sepiaShader.enabled = false;
                correctYOnPixel(false);
            } else if (currentState == NIButtonStates.down) {
                tintShader._Tint = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                tintShader._Intensity = 0.3f;
                sepiaShader.enabled = false;
                correctYOnPixel(true);
            } else if (currentState == NIButtonStates.disabled) {
                tintShader._Tint = StringUtils.fromHex("684A4A");
                tintShader._Intensity = 0.6f;
                // Disabled is the only state that enables the sepia shader.
                sepiaShader.enabled = true;
                correctYOnPixel(false);
            }

            // Pushes the changed tint fields to the shader.
            tintShader.updateShader();

            cameraOn();

            if (needStopCamera()) {
                cameraOff();
            }
        }

        /// <summary>
        /// Editor setup that builds the texture child: a 0.5 by 0.5 object with a 200 by 200
        /// texture on the CompoundButton layer, placed at z -1 relative to the button.
        /// </summary>
        public void _editor_initialize_NICompoundButton() {
            OffscreenCameraTexture textureObject = createObject<OffscreenCameraTexture>();

            textureObject.addComponent<VellaLioOtherSepiaShader>();
            textureObject.addComponent<VellaLioOtherTintShader>();
            textureObject.mySizeX = 0.5f;
            textureObject.mySizeY = 0.5f;
            textureObject.myTextureSizeX = 200.0f;
            textureObject.myTextureSizeY = 200.0f;
            textureObject.layerName = "CompoundButton";
            textureObject._onCreated();
            addChild(textureObject);
            textureObject.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            textureObject.addComponent<VellaLioOtherTintShader>();
            explicitOnCreated();
        }
    }
}
