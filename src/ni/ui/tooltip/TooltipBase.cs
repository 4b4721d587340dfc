/*
 * Tooltip container whose content comes from a subclass. setup asks getContent for the content
 * object, looks up its Multiline named TooltipMainWindow, attaches the content as a child and then
 * calls onSetup with the owner. All window geometry calls and applyModifications are forwarded to
 * that Multiline. Before setup, or when the lookup failed, getters return 0 and setters and
 * applyModifications do nothing. getTooltipPosition returns the public myPositionOffset unless a
 * subclass overrides it.
 */
using ni.game.based;
using System;
using UnityEngine;

namespace ni.ui.tooltip
{
    public  class TooltipBase : BaseObject, IWindowControl
    {
        private Multiline               myTooltipMainWindow;
        private BaseObject              myContent;
        public  Vector3                 myPositionOffset = Vector3.zero;

        #region Public Functions
        public TooltipBase()
        {
        }


        protected override void onApplyModifications()
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.applyModifications();
            }
        }

        #region IWindowControl implementation

        public override float getWindowX()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowX();
            }
            return 0;
        }

        public override float getWindowY()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowY();
            }
            return 0;
        }

        public override void setWindowX(float x)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowX(x);
            }
        }

        public override void setWindowY(float y)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowY(y);
            }
        }

        public override void setWindowWidth(float width)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowWidth(width);
            }
        }

        public override void setWindowHeight(float height)
        {
            if (myTooltipMainWindow != null)
            {
                myTooltipMainWindow.setWindowHeight(height);
            }
        }

        public override float getWindowWidth()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowWidth();
            }
            return 0;
        }

        public override float getWindowHeight()
        {
            if (myTooltipMainWindow != null)
            {
                return myTooltipMainWindow.getWindowHeight();
            }
            return 0;
        }

        #endregion

        protected virtual BaseObject getContent()
        {
            // The base has no content, so setup throws here unless a subclass overrides
            // getContent.
            throw new NotImplementedException("Please, override method and provide created object for tooltip content");
       }

        protected virtual void onSetup(BaseObject tooltipOwner)
        {
        }

        protected virtual Vector3  getTooltipPosition()
        {
            return myPositionOffset;
        }

        protected Multiline getTooltipMainWindow()
        {
            return myTooltipMainWindow;
        }

        public void setup(BaseObject tooltipOwner)
        {
            BaseObject tooltip = getContent();

            // The lookup searches the children of the object returned by getContent, not this
            // tooltip's own children.
            myTooltipMainWindow = tooltip.getChildByName<Multiline>("TooltipMainWindow");
            // A missing TooltipMainWindow is only logged: the content is still attached and
            // onSetup still runs, and geometry calls then fall back to their empty defaults.
            if (myTooltipMainWindow == null)
            {
                Debug.LogError("TooltipMainWindow was not found for tooltip object");
            }

            addChild(tooltip, Vector3.zero);
            // onSetup runs after the content has become a child, so overrides can reach both the
            // content and, through getTooltipMainWindow, the Multiline.
            onSetup(tooltipOwner);
        }

        #endregion

    }
}
