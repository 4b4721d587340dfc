/*
 * Declares a scroll control whose position is a percentage. It has one delegate for each change,
 * another for when a change completes, and switches for wheel input, dragging and its handle
 * button.
 */
using UnityEngine;
using ni.ui;
using ni.utils.str;
using ni.@async;

namespace ni.game.based.ui
{
    public interface IScroll : ni.ui.IWindowControl
    {
        void showControlButton(bool isEnabled);
        float getPercentage();
        void setPercentage(float percentage);

        void setWheelEnabled(bool isEnabled);

        bool getWheelEnabled();

        void setChangeScrollDelegate(VoidDelegate changeScrollDelegate);

        void setEnabled(bool isEnabled);

        bool isDragged();

        void setChangeCompletedScrollDelegate(VoidDelegate changeCompletedScrollDelegate);
    }
}
