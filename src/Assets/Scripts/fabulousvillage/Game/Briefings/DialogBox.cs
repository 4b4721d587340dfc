using UnityEngine;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.tutorial;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.str;

namespace ni.game.briefings
{
    /// <summary>
    /// Dialog box with pointed arrow for text headers.
    /// </summary>
    public class DialogBox : TooltipBase
    {
        /// <summary>
        /// Dialog box text.
        /// </summary>
        private string myText = null;
        /// <summary>
        /// Text instance.
        /// </summary>
        TextObjectTMP myTooltipText = null;
        /// <summary>
        /// Window pointer for pointed arrow tooltip.
        /// </summary>
        Multiline myTooltip = null;

        /// <summary>
        /// Distance from object and dialog box.
        /// </summary>
        private float myTargetToBoxDistance = 7.0f;

        public DialogBox()
        {
        }

        /// <summary>
        /// Get content object for pointed arrow tooltip.
        /// </summary>
        /// <returns>Content object.</returns>
        protected override BaseObject getContent()
        {
            UIWindowBaseObject content = Core.windowManager.createAsControl<UIWindowBaseObject>(strDialogTooltipPath.String);
            content.loadFromFile(strDialogTooltipPath);
            return content;
        }

        /// <summary>
        /// Called after all components is created.
        /// </summary>
        protected override void onCreated()
        {
            base.onCreated();
            registerForUpdates();
        }

        /// <summary>
        /// Set text for pointed arrow tooltip. The text is applied when the tooltip is set up.
        /// </summary>
        /// <param name="text">Box text.</param>
        public void setBoxText(string text)
        {
            myText = text;
        }

        public void setTargetDistance(float distance)
        {
            myTargetToBoxDistance = distance;
        }

        /// <summary>
        /// Returns the first object to which we will build the pointer.
        /// </summary>
        /// <returns>Position of first object.</returns>
        private Vector3 getFirstTargetPosition()
        {
            for (int i = 0; i < TutorialManager.getObjects().Count; ++i)
            {
                GameObject obj = TutorialManager.getObjects()[i];
                if (obj != null)
                {
                    return obj.transform.position;
                }
            }
            return Vector3.zero;
        }

        private static readonly Str strDialogTooltipPath = Str.create("Data/Windows/DialogTooltip");
        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            transform.SetZ(-1);
        }
        
        /// <summary>
        /// Called after all objects is loaded.
        /// </summary>
        /// <param name="tooltipOwner">Source object who generate this tooltip.</param>
        protected override void onSetup(BaseObject tooltipOwner)
        {
            myTooltipText = getChildByName<TextObjectTMP>("TooltipText");
            myTooltip = getTooltipMainWindow();

            if (!string.IsNullOrEmpty(myText) && myTooltip != null)
            {
                myTooltipText.setText(myText, string.Empty);
            }

            resizeBox();

            myTooltipText.transform.localPosition = new Vector3(getWindowWidth() / 2, -getWindowHeight() / 2,
                myTooltipText.transform.localPosition.z);

            setBoxPosition();
            
            var obj = myTooltip.gameObject;
            ni.tween.TweenFactory.standardPopupJump(ref obj, myTooltip.transform.localPosition);
        }

        private void resizeBox()
        {
            float width = Mathf.Max(0, Mathf.Max(myTooltipText.getTextWidth() - 1.16f));
            myTooltip.setPartWidth(2, width);
            myTooltip.setPartHeight(2, Mathf.Max(myTooltipText.getTextHeight() - 0.42f, 0));
            applyModifications();
        }

        private void setBoxPosition()
        {
            if (TutorialManager.getObjects().Count == 0)
            {
                setBoxPosition(0, 0);
                return;
            }
            
            Vector3 target = getFirstTargetPosition();
            Vector3 outermostPoint = getOutermostPoint(target);
            Vector3 boxTarget = target + (outermostPoint - target).normalized * myTargetToBoxDistance;
            setBoxPosition(boxTarget.x, boxTarget.y);
        }

        private Vector3 getOutermostPoint(Vector3 target)
        {
            Vector3[] points =
            {
                new Vector3(CameraUtils.getMinX21x9(), CameraUtils.getMinY(), target.z),
                new Vector3(CameraUtils.getMinX21x9(), CameraUtils.getMaxY(), target.z),
                new Vector3(CameraUtils.getMaxX21x9(), CameraUtils.getMinY(), target.z),
                new Vector3(CameraUtils.getMaxX21x9(), CameraUtils.getMaxY(), target.z)
            };
            Vector3 outermost = points[0];
            float distance = 0f;
            for (int i = 0; i < points.Length; i++)
            {
                float d = (target - points[i]).sqrMagnitude;
                if (d > distance)
                {
                    distance = d;
                    outermost = points[i];
                }
            }

            return outermost;
        }

        private void setBoxPosition(float x, float y)
        {
            x = Mathf.Clamp(x, CameraUtils.getMinX21x9() + getWindowWidth() / 2,
                CameraUtils.getMaxX21x9() - getWindowWidth() / 2);
            y = Mathf.Clamp(y, CameraUtils.getMinY() + getWindowHeight() / 2,
                CameraUtils.getMaxY() - getWindowHeight() / 2);
            transform.position = transform.position.SetX(x - getWindowWidth() / 2).SetY(y + getWindowHeight() / 2);
        }
    }
}
