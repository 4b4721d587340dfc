/*
 * Shows a vertically scrolled grid of items inside an area that works with a child
 * OffscreenCameraTexture. On creation it builds a GridLayout child as the content and sizes it to
 * the area. It then binds a scroll control, found by SCROLL_CONTROL_NAME, whose percentage drives
 * the content's vertical offset. The scroll starts at 1, which places the content at offset 0.
 * Collider size and both names persist through JSON serialization.
 */
using ni.serialization;
using UnityEngine;
using ni.ui;

namespace ni.game.based.ui
{
    [ExecuteInEditMode]
    public class NISlideArea : NICompoundButton
    {
        private ControlBinder myScrollBinder;
        private GridLayout myContent;

        /// <summary>
        /// Name of the scroll control to bind; it is looked up first as an NIScrollMesh and then as
        /// an NIScroll.
        /// </summary>
        public string SCROLL_CONTROL_NAME = string.Empty;
        /// <summary>
        /// Template path handed to the content grid on each reset.
        /// </summary>
        public string GRID_ITEM = string.Empty;

        protected override void onCreated()
        {
            base.onCreated();
            // The child named OffscreenCameraTexture must exist, because it is dereferenced
            // directly.
            var tex = getChildByName<OffscreenCameraTexture>("OffscreenCameraTexture");
            tex.getCamera().farClipPlane = 1.5f;

            myContent = createObject<GridLayout>();
            myContent.name = "Content";
            addWindowChild(myContent);

            // myScrollBinder is still null at this point, so this first reset does not touch the
            // scroll.
            resetContent();

            myScrollBinder = new ControlBinder(this, parent =>
            {
                var mesh = parent.getChildByName<NIScrollMesh>(SCROLL_CONTROL_NAME);
                if (mesh != null)
                    return mesh;
                return parent.getChildByName<NIScroll>(SCROLL_CONTROL_NAME);
            },
                    ctrl =>
                    {
                        // Maps the scroll fraction p to content position 1 - p, so p = 1 (handle
                        // at top) shows the start of the content and p = 0 shows its end.
                        var scrollControl = (IScroll) myScrollBinder.getControl();
                        scrollControl.setChangeScrollDelegate(() =>
                        {
                            var percentage = scrollControl.getPercentage();
                            setContentPosition(1f - scrollControl.getPercentage());
                        });

                        // Starting at 1 runs the delegate at once and sets the content offset to
                        // 0.
                        scrollControl.setPercentage(1f);

                        myContent.setScrollControl(scrollControl);
                    });

            myScrollBinder.bindControls();
        }

        /// <summary>
        /// Shifts the content by a fraction of how much taller it is than the area. Content 10 high
        /// in an area 4 high at 0.5 gives Y = -6 * 0.5 = -3. Content no taller than the area keeps
        /// its position.
        /// </summary>
        public void setContentPosition(float percentage)
        {
            percentage = Mathf.Clamp(percentage, 0f, 1f);

            var diffWindow = (myContent.getWindowHeight() - getWindowHeight());

            if (diffWindow > 0f)
            {
                myContent.setWindowY(-diffWindow * percentage);

                myContent.changePosition();
            }
        }

        public void setWheelEnabled(bool isWheelEnabled) {
            myContent.setWheelEnabled(isWheelEnabled);
        }

        public bool getWheelEnabled() {
            return myContent.getWheelEnabled();
        }

        /// <summary>
        /// Resizes the content to the area, puts it at the origin and applies the template and
        /// bounds. Once a binder exists, it sets the scroll back to 1 so that its delegate
        /// reapplies offset 0.
        /// </summary>
        public void resetContent()
        {
            myContent.resetContent();
            myContent.setWindowWidth(getWindowWidth());
            myContent.setWindowHeight(getWindowHeight());

            myContent.applyModifications();

            myContent.setWindowX(0);
            myContent.setWindowY(0);

            myContent.setGridItemTemplate(GRID_ITEM);
            myContent.setBounds(getWindowWidth(), getWindowHeight());

            if (myScrollBinder != null)
            {
                var scrollControl = (IScroll) myScrollBinder.getControl();
                scrollControl.setPercentage(1);
            }
        }

        public IGridLayout getContentContainer()
        {
            return myContent;
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            serializer.add("myColliderWidth", myColliderWidth);
            serializer.add("myColliderHeight", myColliderHeight);

            serializer.add("SCROLL_CONTROL_NAME", SCROLL_CONTROL_NAME);

            serializer.add("GRID_ITEM", GRID_ITEM);
        }

        /// <summary>
        /// Fields are restored before onCreated runs once, because onCreated reads
        /// SCROLL_CONTROL_NAME and GRID_ITEM.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            base._unSerializeImpl(serializer, false);


            myColliderWidth = serializer.getFloat("myColliderWidth", 1);
            myColliderHeight = serializer.getFloat("myColliderHeight", 1);

            SCROLL_CONTROL_NAME = serializer.getString("SCROLL_CONTROL_NAME", string.Empty);

            GRID_ITEM = serializer.getString("GRID_ITEM", string.Empty);

            if (callOnCreate)
                onCreated();
        }

        protected override bool needStopCamera() {
            return false;
        }

        /// <summary>
        /// The binder is null until onCreated runs; after that, binding is retried every update.
        /// </summary>
        protected override void onUpdateEvent()
        {
            if (myScrollBinder != null)
                myScrollBinder.bindControls();

            base.onUpdateEvent();
        }

        /// <summary>
        /// Builds the editor hierarchy. First comes an offscreen camera texture with sepia and tint
        /// shader components, 0.5 by 0.5 in size, with a 200 by 200 texture on the SlideArea layer
        /// at local z = -1. Then explicitOnCreated runs, followed by a SpriteObject named Content
        /// on the same layer.
        /// </summary>
        public void _editor_initialize_NISlideArea()
        {
            var tex = createObject<OffscreenCameraTexture>();
            tex.addComponent<VellaLioOtherSepiaShader>();
            tex.addComponent<VellaLioOtherTintShader>();

            tex.mySizeX = .5f;
            tex.mySizeY = .5f;

            tex.myTextureSizeX = 200;
            tex.myTextureSizeY = 200;
            tex.layerName = "SlideArea";
            tex.getCamera().farClipPlane = 1.5f;
            tex._onCreated();
            addChild(tex);
            tex.transform.localPosition = new Vector3(0, 0, -1);

            tex.addComponent<VellaLioOtherTintShader>();

            explicitOnCreated();

            var spriteObject = createObject<SpriteObject>();
            spriteObject.name = "Content";
            spriteObject.transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));
            addChild(spriteObject);
        }
    }
}
