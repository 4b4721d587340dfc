/*
 * Builds one frame button of the mesh animator editor's frame strip. It shows a frame number, a
 * bulb colored by swapping its material's main texture (green for active, red for inactive) and a
 * "K" label for key frames. The two textures are static, loaded by the first instance's onCreated
 * and shared by every instance. The public flags myIsFrameActive and myIsKeyFrame record the last
 * values passed to setFrameActive and setKeyFrame. The owner reaches the clickable part through
 * getButton.
 */
using UnityEngine;

using ni.game.spots;
using ni.resources;
using ni.ui;
using ni.game.based;
using ni.ee.components;
using ni.ee;
using ni.game.based.ui;
using ni.game.based.text;
using ni.utils.str;
using ni.utils.math;
using ni.game;
using ni.utils;

namespace ni.leveleditor.meshanimator
{
    public class FrameButtonComponent : UIWindowBase
    {
        public bool myIsFrameActive;
        public bool myIsKeyFrame;
        private MeshAnimatorObject myFrameBulb;
        private TextObjectTMP myKeyFrameLabel;
        private TextObjectTMP myFrameNumber;
        private NIButton myFrameButton;
        private static readonly Str str_Textures_temp_green = Str.create("Textures/utils/GreenPixel");
        private static readonly Str str_Textures_temp_red = Str.create("Textures/utils/RedPixel");
        /// <summary>
        /// Shared by all instances, so the resources are fetched once rather than per button.
        /// </summary>
        private static Resource<Texture> greenTexture = null;
        private static Resource<Texture> redTexture = null;

        protected override void onCreated()
        {
            myFrameBulb = getChildByName<MeshAnimatorObject>("FrameBulb");
            myFrameNumber = getChildByName<TextObjectTMP>("FrameNumber");
            myFrameButton = getChildByName<NIButton>("FrameButton");
            myKeyFrameLabel = getChildByName<TextObjectTMP>("KeyFrameLabel");

            // If either texture is missing, both are fetched again.
            if (greenTexture == null || redTexture == null)
            {
                greenTexture = Core.resourceManager.getResource<Texture>(str_Textures_temp_green);
                redTexture = Core.resourceManager.getResource<Texture>(str_Textures_temp_red);
            }
            // Each new button starts red, which matches myIsFrameActive defaulting to false.
            myFrameBulb.myMeshAnimator.getMaterial().mainTexture = redTexture.resObject;
        }

        public void setFrameActive(bool active)
        {
            myIsFrameActive = active;

            if (active)
            {
                myFrameBulb.myMeshAnimator.getMaterial().mainTexture = greenTexture.resObject;
            }

            else
            {
                myFrameBulb.myMeshAnimator.getMaterial().mainTexture = redTexture.resObject;
            }
        }

        public void setFrameNumber(string text)
        {
            myFrameNumber.setText(text);
        }

        public void setKeyFrame(bool isKeyFrame)
        {
            myIsKeyFrame = isKeyFrame;

            if (isKeyFrame)
            {
                // "K" marks a key frame; an empty string clears the label for ordinary frames.
                myKeyFrameLabel.setText("K");
            }
            else
            {
                myKeyFrameLabel.setText(string.Empty);
            }
        }
        public string getFrameNumber(int value)
        {
            // Returns the text currently shown in the frame number label.
            return myFrameNumber.getText();
        }

        public NIButton getButton()
        {
            return myFrameButton;
        }
    }
}
