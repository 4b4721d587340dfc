/*
 * Briefing window that pins its ButtonBackground child to the right edge of the 16:9 area and, on
 * creation, adds an offscreen camera texture with a blur component as a child. Two tweens animate
 * the blur: a chain that drives _Brightness through 1.0, 1.05 and 0.8, and one that drives _Radius
 * from 0 to 30. A destroy handler tears down both tweens and the camera texture together with the
 * window.
 */
using ni.camera;
using ni.game.based;
using ni.game.based.ui;
using ni.tween;
using ni.tween.ease;
using ni.events;
using ni.screen;


namespace ni.ui
{

    public class UIWindowBriefing : UIWindowBaseObject
    {

        static TweenEaseFunc primaryEase = null;
        static TweenEaseFunc secondaryEase = null;

        public UIWindowBriefing() : base()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            setNextButtonPosition();

            //=========================================================
            // camera rendering texture
            OffscreenCameraTexture cameraTex = BaseObject.createObject<OffscreenCameraTexture>();
            cameraTex.name = "BriefingCameraTexture";
            cameraTex.myTextureSizeX = 4;
            cameraTex.myTextureSizeY = 4;
            // _onCreated is called directly, after the texture sizes are set and before getCamera
            // is used.
            cameraTex._onCreated();
            // A culling mask of -1 has every layer bit set, so the camera renders all layers.
            cameraTex.getCamera().cullingMask = -1;
            addChild(cameraTex, UnityEngine.Vector3.zero);

            // add gaussian blur component and configure
            VellaLioBlurGaussianBlur blurComponent = cameraTex.gameObject.AddComponent<VellaLioBlurGaussianBlur>();
            blurComponent._Brightness = 1;
            blurComponent._HorizontalStep = 0.5f;
            blurComponent._VerticalStep = 0.5f;
            blurComponent._Resolution = 2000;
            // updateShader is called after the fields are set, both here and in every tween
            // setter, so the blur picks up the new values.
            blurComponent.updateShader();

            // set -z near gui camera
            cameraTex.transform.SetLocalZ(11);

            ITween tweenBrightness = TweenEngine.addTween(new TweenChain(new ITween[] {
                                                            new Tween(0.5f, 1.0f, 1.05f, EaseExponential.easeOut, (object value) => { blurComponent._Brightness = (float)value; blurComponent.updateShader(); }),
                                                            new Tween(0.1f, 1.05f, 0.8f, EaseExponential.easeOut, (object value) => { blurComponent._Brightness = (float)value; blurComponent.updateShader(); })
                                                            }, false));

            ITween tweenBlur = TweenEngine.addTween(new Tween(0.5f, 0.0f, 30.0f, null, (object value) => { blurComponent._Radius = (float)value; blurComponent.updateShader(); }));

            addDestroyHandler(() =>
            {
                tweenBlur.destroy();
                cameraTex.destroy();
                tweenBrightness.destroy();
            });
            //=========================================================
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            setNextButtonPosition();
        }

        private void setNextButtonPosition()
        {
            SpriteObject buttonBackground = this.getChildByName<SpriteObject>("ButtonBackground");
            if (buttonBackground != null)
            {
                // Subtracting half its width puts the right edge, not the centre, on the 16:9
                // boundary.
                buttonBackground.gameObject.transform.SetLocalX(CameraUtils.getMaxX16x9() - buttonBackground.getSize().x / 2);
            }
        }
    }
}
