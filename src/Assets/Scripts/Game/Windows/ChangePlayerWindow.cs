/*
 * Unity component that turns EventSystem pointer clicks on its GameObject into calls to a
 * multicast delegate; callers add and remove handlers on it.
 */
using ni.@async;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.user;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    public class ClickAction : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
    {
        VoidDelegate OnClick;

        public void addClickDelegate(VoidDelegate clickDelegate)
        {
            OnClick += clickDelegate;
        }

        public void removeClickDelegate(VoidDelegate clickDelegate)
        {
            OnClick -= clickDelegate;
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The delegate is null until a handler is added, and again after all handlers are
            // removed.
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }        
}
