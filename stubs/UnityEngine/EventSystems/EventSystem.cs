// Stand-in for Unity's UnityEngine.EventSystems: the pointer is over a UI object when a canvas's GraphicRaycaster finds a raycast-target
// graphic under Input.mousePosition; the player clicks a UI object with EventSystem.standInClick(gameObject), which runs its
// IPointerClickHandler components as Unity would.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            button = InputButton.Left;
        }

        public InputButton button { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> ourSystems = new List<EventSystem>();
        private GameObject mySelected;
        private bool mySelecting;

        public EventSystem()
        {
            ourSystems.Add(this);
        }

        // The first EventSystem made (Unity: the first enabled one), until it is destroyed.
        public static EventSystem current
        {
            get
            {
                for (int i = ourSystems.Count - 1; i >= 0; i--)
                {
                    if (ourSystems[i] == null) ourSystems.RemoveAt(i);
                }
                return ourSystems.Count > 0 ? ourSystems[0] : null;
            }
            set
            {
                if (value == null) return;
                ourSystems.Remove(value);
                ourSystems.Insert(0, value);
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // As Unity: the old selection gets OnDeselect, the new one OnSelect.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (mySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            mySelecting = true;
            try
            {
                if (selected == mySelected) return;
                ExecuteEvents.Execute<IDeselectHandler>(mySelected, pointer, ExecuteEvents.deselectHandler);
                mySelected = selected;
                ExecuteEvents.Execute<ISelectHandler>(mySelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                mySelecting = false;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return raycast(Input.mousePosition);
        }

        // Whether a UI object lies under a screen point, as the canvases' GraphicRaycasters find one: an active raycast-target graphic
        // of a canvas that has an enabled GraphicRaycaster, whose rect holds the point.
        private static bool raycast(Vector2 screenPoint)
        {
            foreach (GraphicRaycaster raycaster in Object.FindObjectsOfType<GraphicRaycaster>())
            {
                Canvas canvas = raycaster.GetComponent<Canvas>();
                if (!raycaster.isActiveAndEnabled || canvas == null || !canvas.isActiveAndEnabled) continue;
                Ray ray = screenRay(canvas, screenPoint);
                foreach (Graphic graphic in canvas.GetComponentsInChildren<Graphic>())
                {
                    if (graphic.isActiveAndEnabled && graphic.raycastTarget && contains(graphic.rectTransform, ray)) return true;
                }
            }
            return false;
        }

        // As Unity's GraphicRaycaster.eventCamera and RectTransformUtility: a screen-space overlay canvas (or a camera one with no camera)
        // has no camera and its world units are screen pixels; any other canvas sees the point through its camera.
        private static Ray screenRay(Canvas canvas, Vector2 screenPoint)
        {
            Camera camera = null;
            if (canvas.renderMode != RenderMode.ScreenSpaceOverlay) camera = canvas.worldCamera;
            if (camera == null && canvas.renderMode == RenderMode.WorldSpace) camera = Camera.main;
            return camera != null ? camera.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
        }

        // Whether the ray meets the rect's plane inside the rect.
        private static bool contains(RectTransform rect, Ray ray)
        {
            Vector3 normal = rect.forward;
            float along = Vector3.Dot(normal, ray.direction);
            if (Mathf.Abs(along) < 1e-6f) return false;
            Vector3 point = ray.origin + ray.direction * (Vector3.Dot(normal, rect.position - ray.origin) / along);
            Vector3 local = rect.InverseTransformPoint(point);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }

        // PUBLIC stand-in API: the player clicks a UI object: pointer down, up and click go to its handlers
        // (or, as Unity's bubbling does, to the nearest parent that has one). Returns whether anything took the click.
        public static bool standInClick(GameObject target)
        {
            if (target == null) return false;
            EventSystem es = current;
            PointerEventData data = new PointerEventData(es);
            data.button = PointerEventData.InputButton.Left;
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, ExecuteEvents.pointerDownHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(target, data, ExecuteEvents.pointerUpHandler);
            if (clickHandler == null) return false;
            ExecuteEvents.Execute<IPointerClickHandler>(clickHandler, data, ExecuteEvents.pointerClickHandler);
            return true;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

        // The components of target that handle T: enabled Behaviours, and any other component.
        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> res = new List<T>();
            if (target == null || !target.activeInHierarchy) return res;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T)) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled) continue;
                res.Add((T)(object)c);
            }
            return res;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                functor(h, eventData);
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            Transform t = root.transform;
            while (t != null)
            {
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
                t = t.parent;
            }
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }

    // Reads Input as Unity's BaseInput does.
    public class BaseInput : UIBehaviour
    {
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
