/*
 * A tutorial tooltip whose content comes from the window file at strTutorialTooltipPath. The text
 * and mouse-icon settings can be made before setup. onSetup then finds the text and icon children,
 * applies the text, sizes the frame to the text, places the box, and starts a popup tween.
 * Placement moves from the target toward the centre of the 21x9 camera area and clamps the box
 * inside that area. The transform holds the top-left corner.
 */
using UnityEngine;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.str;

namespace ni.game.tutorial
{
    /// <summary>
    /// Tutorial balloon: a text box standing at a distance from the object the tutorial points at,
    /// with the mouse icon telling the player to click.
    /// </summary>
    public class TutorialBox : TooltipBase
    {
        private static readonly Str strTutorialTooltipPath = Str.create("Data/Windows/TutorialTooltip");

        private string myText = null;
        private TextObjectTMP myTooltipText = null;
        private Multiline myTooltip = null;
        private BaseObject myMouseIcon = null;

        private Vector2 myTargetPosition = Vector2.zero;
        private bool myHasTarget = false;
        /// <summary>
        /// Distance from the target to the box centre.
        /// </summary>
        private float myTargetToBoxDistance = 2.0f;
        private bool myShowMouseIcon = true;

        public TutorialBox()
        {
        }

        protected override BaseObject getContent()
        {
            UIWindowBaseObject content = Core.windowManager.createAsControl<UIWindowBaseObject>(strTutorialTooltipPath.String);
            content.loadFromFile(strTutorialTooltipPath);
            return content;
        }

        protected override void onCreated()
        {
            base.onCreated();
            // Registers for updates so the box keeps receiving them while it is shown.
            registerForUpdates();
        }

        /// <summary>
        /// The text is applied when the box is set up.
        /// </summary>
        public void setBoxText(string text)
        {
            myText = text;
        }

        public void setTargetDistance(float distance)
        {
            myTargetToBoxDistance = distance;
        }

        /// <summary>
        /// World position the box points at; Vector2.zero: no target, the box stands in the middle of the screen.
        /// </summary>
        public void setTargetPosition(Vector2 position)
        {
            myTargetPosition = position;
            // Any non-zero position counts as a target, so a real target exactly at the origin
            // places the box in the middle.
            myHasTarget = position != Vector2.zero;
        }

        public void setShowMouseIcon(bool show)
        {
            myShowMouseIcon = show;
            // Before setup the icon is not found yet; the flag is applied when onSetup runs.
            if (myMouseIcon != null)
            {
                myMouseIcon.setActive(show);
            }
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            // Runs after the base update, so z stays at -1 even if the base moves the box.
            transform.SetZ(-1);
        }

        protected override void onSetup(BaseObject tooltipOwner)
        {
            myTooltipText = getChildByName<TextObjectTMP>("TooltipText");
            myTooltip = getTooltipMainWindow();
            myMouseIcon = getChildByName<BaseObject>("MouseIcon");

            if (myTooltipText != null && !string.IsNullOrEmpty(myText))
            {
                // The empty value means the whole text is localized, with no substitution.
                myTooltipText.setText(myText, string.Empty);
            }

            if (myMouseIcon != null)
            {
                myMouseIcon.setActive(myShowMouseIcon);
            }

            // Sizing comes before placement, because placement clamps with the window size.
            resizeBox();
            setBoxPosition();

            if (myTooltip != null)
            {
                var obj = myTooltip.gameObject;
                ni.tween.TweenFactory.standardPopupJump(ref obj, myTooltip.transform.localPosition);
            }
        }

        private void resizeBox()
        {
            if (myTooltip == null || myTooltipText == null)
            {
                return;
            }

            // Part 2 grows with the text, less a fixed margin, and is never negative.
            myTooltip.setPartWidth(2, Mathf.Max(myTooltipText.getTextWidth() - 1.16f, 0));
            myTooltip.setPartHeight(2, Mathf.Max(myTooltipText.getTextHeight() - 0.42f, 0));
            // Applied before getWindowWidth and getWindowHeight are read, so the text is centred
            // in the new size.
            applyModifications();

            myTooltipText.transform.localPosition = new Vector3(getWindowWidth() / 2, -getWindowHeight() / 2,
                myTooltipText.transform.localPosition.z);
        }

        // the box goes from the target towards the middle of the screen, at the target distance
        private void setBoxPosition()
        {
            if (!myHasTarget)
            {
                setBoxPosition(0, 0);
                return;
            }

            Vector2 screenCenter = new Vector2((CameraUtils.getMinX21x9() + CameraUtils.getMaxX21x9()) / 2,
                (CameraUtils.getMinY() + CameraUtils.getMaxY()) / 2);
            Vector2 direction = screenCenter - myTargetPosition;
            // A target at the screen centre gives no direction, so the box goes straight up from
            // it.
            if (direction.sqrMagnitude < 0.0001f)
            {
                direction = Vector2.up;
            }

            // Example: target (4, 0), centre (0, 0) and distance 2 give a box centre of (2, 0).
            Vector2 boxCenter = myTargetPosition + direction.normalized * myTargetToBoxDistance;
            setBoxPosition(boxCenter.x, boxCenter.y);
        }

        private void setBoxPosition(float x, float y)
        {
            // The centre is kept half a window inside each camera edge. Example: x from -10 to 10
            // with width 4 clamps the centre to -8..8.
            x = Mathf.Clamp(x, CameraUtils.getMinX21x9() + getWindowWidth() / 2,
                CameraUtils.getMaxX21x9() - getWindowWidth() / 2);
            y = Mathf.Clamp(y, CameraUtils.getMinY() + getWindowHeight() / 2,
                CameraUtils.getMaxY() - getWindowHeight() / 2);
            // Converts the centre to the top-left corner: left by half the width, up by half the
            // height.
            transform.position = transform.position.SetX(x - getWindowWidth() / 2).SetY(y + getWindowHeight() / 2);
        }
    }
}
