/*
 * Declares a UI window contract. Width, height, x and y are each set and read separately,
 * applyModifications is its own call, children nest under a window, and the Unity GameObject and
 * BaseObject are exposed.
 */
using ni.game.based;

using UnityEngine;
using UnityEngine.EventSystems;

namespace ni.ui {
    public interface IWindowControl {
        void setWindowWidth(float width);
        void setWindowHeight(float height);
        float getWindowWidth();
        float getWindowHeight();

        void setWindowX(float x);
        void setWindowY(float y);
        float getWindowX();
        float getWindowY();

        void applyModifications();

        void addWindowChild(IWindowControl child);

        GameObject getGameObject();
        BaseObject getBaseObject();
    }

}
