/*
 * Declares a standard UI control built on a Unity RectTransform, with child nesting, alignment
 * presets, pivot, offset setters and a position-and-size setter.
 */
using ni.utils.str;
using ni.resources;
using ni.game;
using ni.@async;

using ni.ui;

using ni.utils;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ni.ui.std {

    /// <summary>
    /// Sixteen presets, one for each pairing of vertical Top, Middle, Bottom or Stretch with
    /// horizontal Left, Center, Right or Stretch.
    /// </summary>
    public enum AlignmentStd {
        TopLeft,
        TopCenter,
        TopRight,
        TopStretch,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        MiddleStretch,
        BottomLeft,
        BottomCenter,
        BottomRight,
        BottomStretch,
        StretchLeft,
        StretchCenter,
        StretchRight,
        StretchStretch,
    }
    
    public interface IControlStd {
        void addChild(IControlStd control);

        GameObject getGameObject();

        void setAlignment(AlignmentStd alignment);

        void setPivot(Vector2 pivot);

        void setRectTransformOffsets(Vector2 offsetMin, Vector2 offsetMax);
        void setRectTransform(Vector2 position, Vector2 size);
        RectTransform getRectTransform();
    }
    
}
