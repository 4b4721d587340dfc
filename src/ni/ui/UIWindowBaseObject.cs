/*
 * Base for layout-driven windows. Deserialization wipes the existing children, rebuilds three
 * stacked layers (background, gridground, foreground) and loads the serialized content. It then
 * reads window.size.x and window.size.y into a hover collider, and only after that runs onCreated,
 * which subscribes to updates and screen size events. show and hide defer to the job processor,
 * while showNow and hideNow toggle activity, register or unregister the window with the window
 * manager under the chosen WindowType, and call the onShow or onHide hooks. UIWindowLoadedEvent
 * pairs a window with the path it was loaded from.
 */
using ni.game.based;
using UnityEngine;
using ni.events;
using ni.serialization;
using ni.screen;
using ni.tween;
using ni.utils.math;
using ni.utils.str;
using ni.async;

namespace ni.ui
{
    public class UIWindowLoadedEvent : AbstractEvent
    {
        public Str windowPath;
        public UIWindowBaseObject windowObject;

        public UIWindowLoadedEvent(Str windowPath, UIWindowBaseObject windowObject)
        {
            this.windowPath = windowPath;
            this.windowObject = windowObject;
        }
    }

    public class UIWindowBaseObject : SceneBaseObject
    {
        private BoxCollider myCollider;
        private Vector2 myWindowSize = Vector2.zero;
        /// <summary>
        /// The layer the window manager receives in showNow; it stays Popup unless setWindowType
        /// changes it before the window is shown.
        /// </summary>
        WindowType myWindowType = WindowType.Popup;

        #region Public Functions

        public UIWindowBaseObject() : base()
        {
        }

        public void setWindowType(WindowType windowType = WindowType.Popup)
        {
            myWindowType = windowType;
        }

        protected override void onCreated()
        {
            base.onCreated();
            registerForUpdates();
            listenEvents<ChangeScreenSizeEvent>(onChangeScreenSize);
        }

        protected virtual void onShow()
        {
        }

        protected virtual void onHide()
        {
        }

        protected virtual void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
        }

        //==================================================================
        // Member Methods
        //==================================================================
        public virtual void show()
        {
            // Queues showNow through the job processor rather than running it at once, so
            // activation happens when the processor runs the job.
            Core.jobProcessor.queueJob(0, () => { showNow(); }, "show window", false, 0);
        }

        public virtual void showNow()
        {
            setActive(true);
            Core.windowManager.addWindow(this, myWindowType);
            onShow();
        }

        public virtual void hideNow()
        {
            setActive(false);
            Core.windowManager.removeWindow(this);
            onHide();
        }

        public virtual void hide()
        {
            Core.jobProcessor.queueJob(0, () => { hideNow(); }, "hide window", false, 0);
        }

        #region - IJSONUnSerializable -

        private static readonly Str str_window_size_x = Str.create("window.size.x");
        private static readonly Str str_window_size_y = Str.create("window.size.y");

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // Walks the children from the last index down, because each DestroyImmediate shrinks
            // childCount at once.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                DestroyImmediate(child.gameObject);
            }

            prepareStructure();
            base._unSerializeImpl(serializer, false);

            // Replaces the -10 and -20 depths set by prepareStructure with 0, -0.1 and -0.2, the
            // same values that correctZOrderForLayers(0.01) produces.
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -0.2f);

            float windowWidth = 0;
            // A missing property leaves that size component at 0; with both components at 0,
            // setWindowSize creates no collider.
            if (getPropertyValue(str_window_size_x) != null) NIMathUtils.TryParse(getPropertyValue(str_window_size_x).ToString(), out windowWidth);

            float windowHeight = 0;
            if (getPropertyValue(str_window_size_y) != null) NIMathUtils.TryParse(getPropertyValue(str_window_size_y).ToString(), out windowHeight);

            setWindowSize(new Vector2(windowWidth, windowHeight));

            // onCreated runs last so that overrides can look up deserialized children and rely on
            // the window size.
            if (callOnCreate)
                onCreated();
        }

        public void setWindowSize(Vector2 size)
        {
            myWindowSize = size;

            // A zero size means no collider. Otherwise the existing BoxCollider is reused or one
            // is added, sized to the window with zero depth, and registered for hover.
            if (myWindowSize != Vector2.zero)
            {
                myCollider = gameObject.GetOrCreate<BoxCollider>();
                myCollider.size = new Vector3(getWindowSize().x, getWindowSize().y, 0);
                registerHoverCollider(myCollider, null);
            }
        }

        protected bool getBoolProperty(Str key)
        {
            bool res = false;
            if (getPropertyValue(key) != null)
            {
                int intVal;
                NIMathUtils.TryParse(getPropertyValue(key).ToString(), out intVal);
                // Any non-zero integer counts as true, so 1 and 2 both give true and 0 gives
                // false; an absent property gives false.
                res = !(intVal == 0);
            }
            return res;
        }

        private void prepareStructure()
        {

            // ground
            myBackground = createObject<DisplayObject>();
            myBackground.gameObject.name = "background";
            addChild(myBackground, Vector3.zero);

            myGridground = createObject<DisplayObject>();
            myGridground.gameObject.name = "gridground";
            addChild(myGridground, Vector3.zero);

            myForeground = createObject<DisplayObject>();
            myForeground.gameObject.name = "foreground";
            addChild(myForeground, Vector3.zero);

            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -10);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -20);
        }

        public void correctZOrderForLayers(float mul)
        {
            // Depths scale with mul: a mul of 1 gives 0, -10 and -20, as in prepareStructure.
            myBackground.gameObject.transform.localPosition = new Vector3(0,0,0);
            myGridground.gameObject.transform.localPosition = new Vector3(0,0, -10 * mul);
            myForeground.gameObject.transform.localPosition = new Vector3(0,0, -20 * mul);
        }

        public virtual void moveTo(Vector3 pos)
        {
            // Only x and y follow pos; the current z is kept, so the depth assigned by the windows
            // layer stays in place.
            gameObject.transform.position = new Vector3(pos.x, pos.y, gameObject.transform.position.z);
        }
        #endregion

        public override void prepareForEditor(int xSize, int ySize)
        {
            prepareStructure();
        }

        public Vector2 getWindowSize()
        {
            return myWindowSize;
        }
        #endregion
    }
}
