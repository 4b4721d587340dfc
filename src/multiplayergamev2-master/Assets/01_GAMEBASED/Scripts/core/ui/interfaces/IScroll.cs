/*
 * Declares a scroll control whose position is read and set as a percentage, with wheel and enable
 * switches and callbacks on change and completion.
 */
using UnityEngine;

using ni.async;

namespace ni.game.based.ui {
    public interface IScroll {
        void setWheelEnabled(bool isEnabled);
        bool getWheelEnabled();

        void setEnabled(bool isEnabled);

        void setChangeScrollDelegate(VoidDelegate changeScrollDelegate);
        void setChangeCompletedScrollDelegate(VoidDelegate changeScrollDelegate);

        float getPercentage();
        void setPercentage(float percentage);
    }

}
