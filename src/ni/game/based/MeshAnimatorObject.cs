/*
 * Shows an animated mesh on an entity-backed display object, taking each animator from a static
 * per-resource pool and returning it there instead of destroying it. onCreated adds the entity
 * components before setMesh runs, then sets the animator up from fields that loadFromResource or
 * _unSerializeImpl must fill in first. setMesh handles every swap: it sends the old animator back
 * to the pool, takes a new one, and resets its transform, play state and colours. Serialization
 * writes optional values only when they differ from the defaults that unserialization falls back
 * to. NIButtonBaseMesh adds a button state machine on top, driven by mouse, hover, update and
 * keyboard-shortcut input, which queues a delayed click job.
 */
using ni.ee;
using ni.ee.components;
using ni.utils;
using ni.utils.str;
namespace ni.game.based {
    using ni.algo.collection;
    using ni.algo.data;
    using ni.animation.mesh;
    using ni.editors;
    using ni.events;
    using ni.serialization;
    using System;
    using System.Collections.Generic;
    using UnityEngine;


    public class MeshAnimatorObject : DisplayObject {
        /// <summary>
        /// Index of the last sequence applied while an animator existed, or the value read by
        /// unserialization; onCreated and applyMesh apply it again because setMesh resets the
        /// animator to its default sequence.
        /// </summary>
        private int sequence;
        private int frameIndex;

        /// <summary>
        /// Read only in setMesh together with myFps; the animator plays only when this is true and
        /// myFps is above zero, otherwise it is stopped.
        /// </summary>
        private bool playAnimation;


        /// <summary>
        /// Checked only inside onCreated, so it must be set before onCreated runs for the object to
        /// register for updates and hover.
        /// </summary>
        private bool myIsHoverable;

        private int myFps;

        Str myResName = Str.Empty;

        /// <summary>
        /// Defaults are no hue, saturation or lightness shift and alpha 1; serialize writes each
        /// channel only when it differs from these.
        /// </summary>
        private Vector4 myHSBA = new Vector4(0, 0, 0, 1f); // Hue, Saturation, Lightness, Alpha
        /// <summary>
        /// Defaults are full red, green and blue with tint alpha 0, again matching the values
        /// serialize leaves out.
        /// </summary>
        private Vector4 myRGBT = new Vector4(1f, 1f, 1f, 0);    // Red, Green, Blue, Tint Alpha
        public MeshAnimatorImpl myMeshAnimator;
        public DropDownList myAnimationObjectName;
        public NIMeshAnimatorObjectApplier MeshAnimatorObjectApplier;

        /// <summary>
        /// Lazily created parent for animators waiting in the pool; it is deactivated, so pooled
        /// animators are not shown.
        /// </summary>
        private static GameObject myMeshAnimatorsHolder = null;
        /// <summary>
        /// Static, so all instances share one stack per resource name and an animator freed by one
        /// object can be reused by another.
        /// </summary>
        private static HashMap<Str, Stack<MeshAnimatorImpl>> myMeshAnimatorPool = new HashMap<Str, Stack<MeshAnimatorImpl>>();

        public MeshAnimatorObject() { }

        /// <summary>
        /// myResName is set before onCreated because onCreated only takes an animator when the
        /// resource name is not empty.
        /// </summary>
        public void loadFromResource(Str resName) {
            myResName = resName;
            onCreated();
        }

        /// <summary>
        /// The components are added before setMesh because setMesh fetches MeshAnimatorComponent
        /// from the entity and stores the animator in it.
        /// </summary>
        protected override void onCreated() {
            base.onCreated();

            VersionedEntity entity = getEntity();

            entity.addComponent(Core.entityEngine.createComponent<MeshAnimatorComponent>());
            entity.addComponent(Core.entityEngine.createComponent<BlackboardComponent>());
            entity.addComponent(Core.entityEngine.createComponent<LabelComponent>());
            entity.addComponent(Core.entityEngine.createComponent<TweenComponent>());

            NameComponent nameComponent = entity.addComponentAndReturn<NameComponent>(Core.entityEngine.createComponent<NameComponent>());
            nameComponent.setName(entity, Str.create(base.name));

            // With an empty resource name no animator is taken, and setSequence and setFrame would
            // do nothing anyway because they check myMeshAnimator.
            if (!Str.isNullOrEmpty(myResName)) {
                setMesh(myResName);
                // getCollider reads from myMeshAnimator, so hover registration has to come after
                // setMesh.
                if (myIsHoverable) {
                    registerForUpdates();
                    registerHoverCollider(getCollider());
                }

                // setMesh has just reset the animator to its default sequence, so the stored
                // sequence and frame (for example from unserialization) are applied again here,
                // sequence first, then frame.
                setSequence(sequence);
                setFrame(frameIndex);
            }

            MeshAnimatorObjectApplier = new NIMeshAnimatorObjectApplier(this);

            // On destroy the animator goes back to its pool instead of being destroyed, using the
            // same guard as setMesh so an object that never took an animator pushes nothing.
            addDestroyHandler(new HookHandler(() => {
                if (myMeshAnimator != null && myMeshAnimator.getBaseObject() != null && myResName != Str.Empty) {
                    EntityUtils.removeDarken(getEntity());
                    pushIconMeshAnimator(myResName, myMeshAnimator);
                }
            }));
        }

        private DropDownList getAnimationObjectNameDropDownList() {
            if (myAnimationObjectName == null) {
                myAnimationObjectName = new DropDownList("MeshAnimatorsNameEnum");
            }
            return myAnimationObjectName;
        }

        /// <summary>
        /// The name overload stores the index the animator returns for that name; an empty name or
        /// a missing animator leaves the stored sequence unchanged.
        /// </summary>
        public void setSequence(Str sequence) {
            if (myMeshAnimator != null && !Str.isNullOrEmpty(sequence)) {
                this.sequence = myMeshAnimator.setSequence(sequence);
            }
        }

        /// <summary>
        /// Both this overload and setFrame store the value only when an animator exists, so
        /// getFrame returns the last frame actually applied or the unserialized value.
        /// </summary>
        public void setSequence(int sequence) {
            if (myMeshAnimator != null) {
                myMeshAnimator.setSequence(sequence);
                this.sequence = sequence;
            }
        }

        public void setFrame(int frameIndex) {
            if (myMeshAnimator != null) {
                myMeshAnimator.setFrame(frameIndex);
                this.frameIndex = frameIndex;
            }
        }

        public int getFrame() {
            return frameIndex;
        }

        /// <summary>
        /// Takes the resource name from the dropdown, which unserialization keeps in sync with
        /// myResName, then swaps the mesh and applies the stored sequence and frame again.
        /// </summary>
        public void applyMesh() {
            Str resName = Str.create(getAnimationObjectNameDropDownList().value);

            if (!Str.isNullOrEmpty(resName)) {
                setMesh(resName);

                setSequence(sequence);
                setFrame(frameIndex);
            }
        }

        /// <summary>
        /// The size is the extent of freshly recalculated bounds, e.g. min (-1,0,0) and max (1,2,0)
        /// give (2,2,0); an animator must already be set.
        /// </summary>
        public Vector3 getSize() {
            Bounds meshAnimatorBounds = myMeshAnimator.recalculateBounds();

            return meshAnimatorBounds.max - meshAnimatorBounds.min;
        }

        /// <summary>
        /// Order matters: release the old animator, take a new one, parent it, reset its transform,
        /// recalculate bounds, bind it to the entity component, then apply play state and colours.
        /// </summary>
        public virtual void setMesh(Str resName) {
            if (myMeshAnimator != null && myMeshAnimator.getBaseObject() != null && myResName != Str.Empty) {
                // Asking again for the resource that is already loaded returns at once, so play
                // state, fps and colours are not applied again in that case.
                if (resName == myResName) return;
                EntityUtils.removeDarken(getEntity());
                pushIconMeshAnimator(myResName, myMeshAnimator);
            }

            // The name is updated before popping so later swaps and the destroy handler push this
            // animator back under the right pool key.
            myResName = resName;

            // A popped animator may have been used by another object, so its sequence, transform,
            // play state and colours are all set again below.
            myMeshAnimator = popIconMeshAnimator(resName);
            myMeshAnimator.setSequence(myMeshAnimator.getDefaultSequence());
            addChild(myMeshAnimator.getBaseObject());

            // Scale and rotation are reset after parenting so the animator takes the parent's
            // transform whatever state it was left in.
            myMeshAnimator.getBaseObject().transform.localScale = Vector3.one;
            myMeshAnimator.getBaseObject().transform.localRotation = Quaternion.identity;

            myMeshAnimator.recalculateBounds();

            Entity currentEntity = getEntity();
            var meshAnimator = currentEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            meshAnimator.meshAnimator = myMeshAnimator;
            // Example: playAnimation true with myFps 0 falls to the else branch, so the animation
            // is stopped.
            if (playAnimation && myFps > 0) {
                meshAnimator.meshAnimator.setCurrentSequenceFPS(myFps);
            }
            else {
                meshAnimator.meshAnimator.stop(null);
            }
            meshAnimator.meshAnimator.setHSBA(myHSBA);
            meshAnimator.meshAnimator.setRGBT(myRGBT);
        }

        /// <summary>
        /// The holder is parked through Core.park and then deactivated, once only; later calls
        /// return the same object.
        /// </summary>
        private static GameObject getIconMeshAnimatorsHolder() {
            if (myMeshAnimatorsHolder == null) {
                myMeshAnimatorsHolder = new GameObject();
                myMeshAnimatorsHolder.name = "MeshAnimatorsHolder";
                Core.park(myMeshAnimatorsHolder.transform);
                myMeshAnimatorsHolder.SetActive(false);
            }

            return myMeshAnimatorsHolder;
        }

        /// <summary>
        /// The animator is moved under the inactive holder before it is pushed, which takes it off
        /// this object's hierarchy.
        /// </summary>
        private static void pushIconMeshAnimator(Str resName, MeshAnimatorImpl meshAnimator) {
            meshAnimator.getBaseObject().setParent(getIconMeshAnimatorsHolder());
            getIconMeshAnimatorPool(resName).Push(meshAnimator);
        }

        /// <summary>
        /// When the stack for this name is empty a new animator is built from the resource;
        /// otherwise the most recently pushed one is reused.
        /// </summary>
        private static MeshAnimatorImpl popIconMeshAnimator(Str resName) {
            Stack<MeshAnimatorImpl> pool = getIconMeshAnimatorPool(resName);
            if (pool.Count == 0) {
                return MeshAnimator.createFromResource(resName, false) as MeshAnimatorImpl;
            }
            return pool.Pop();
        }

        private static Stack<MeshAnimatorImpl> getIconMeshAnimatorPool(Str resName) {
            // A null lookup is treated as a missing key: an empty stack is created and stored so
            // later pushes and pops for this name share it.
            Stack<MeshAnimatorImpl> pool = myMeshAnimatorPool[resName];
            if (pool == null) {
                pool = new Stack<MeshAnimatorImpl>();
                myMeshAnimatorPool[resName] = pool;
            }

            return pool;
        }

        public Str getResName() {
            return myResName;
        }

        /// <summary>
        /// Reads from the current animator, so it may only be called after setMesh.
        /// </summary>
        public Collider getCollider() {
            return myMeshAnimator.getCollider();
        }

        /// <summary>
        /// The material hooks are overridden as empty and getMaterial returns null; colour is
        /// applied through setHSBA and setRGBT in setMesh instead.
        /// </summary>
        protected override void setMaterial(Material material) {
        }

        protected override Material getMaterial() {
            return null;
        }

        protected override void setMaterialSettings(MaterialSettings settings) {
        }

        /// <summary>
        /// resName, sequence and frameIndex are always written; every other key is written only
        /// when it differs from the fallback _unSerializeImpl uses, so leaving a key out still
        /// round-trips.
        /// </summary>
        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);

            serializeTransformData(serializer);

            serializer.add("resName", myResName);
            serializer.add("sequence", sequence);
            serializer.add("frameIndex", frameIndex);

            if (playAnimation) {
                serializer.add("playAnimation", playAnimation);
            }

            if (myIsHoverable) {
                serializer.add("isHoverable", myIsHoverable);
            }

            if (myFps > 0) {
                serializer.add("fps", myFps);
            }

            // Hue, Saturation, Brightness, Alpha 
            if (myHSBA.x != 0) {
                // The colour channels are stored in editor units through the LevelEditorUtils
                // converters, and unserialization reads them back as integers and converts them
                // with the matching reverse helpers.
                serializer.add("hue", LevelEditorUtils.unityHueToEditorHue(myHSBA.x));
            }
            if (myHSBA.y != 0) {
                serializer.add("saturation", LevelEditorUtils.unitySaturationToEditorSaturation(myHSBA.y));
            }
            if (myHSBA.z != 0) {
                serializer.add("lightness", LevelEditorUtils.unityLightnessToEditorLightness(myHSBA.z));
            }
            if (myHSBA.w < 1) {
                serializer.add("alpha", LevelEditorUtils.unityAlphaToEditorAlpha(myHSBA.w));
            }

            // Red, Green, Blue, Tint Alpha
            if (myRGBT.x != 1) {
                // The tint channels are written as raw floats, with no unit conversion, and read
                // back with getFloat.
                serializer.add("redTint", myRGBT.x);
            }
            if (myRGBT.y != 1) {
                serializer.add("greenTint", myRGBT.y);
            }
            if (myRGBT.z != 1) {
                serializer.add("blueTint", myRGBT.z);
            }
            if (myRGBT.w != 0) {
                serializer.add("alphaTint", myRGBT.w);
            }
        }

        /// <summary>
        /// The base is called with false so onCreated runs only once, after this class has read its
        /// own fields.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);

            unSerializeTransformData(serializer);

            myResName = serializer.getStr("resName");
            // The dropdown is kept in step with the loaded resource so a later applyMesh picks the
            // same mesh.
            getAnimationObjectNameDropDownList().value = myResName.String;
            sequence = serializer.getInt("sequence", 0);
            frameIndex = serializer.getInt("frameIndex", 0);

            playAnimation = serializer.getBool("playAnimation", false);

            myIsHoverable = serializer.getBool("isHoverable", false);

            myFps = serializer.getInt("fps", 0);

            // Hue, Saturation, Brightness, Alpha 
            float hue = LevelEditorUtils.editorHueToUnityHue(serializer.getInt("hue", 0));
            float saturation = LevelEditorUtils.editorSaturationToUnitySaturation(serializer.getInt("saturation", 0));
            float lightness = LevelEditorUtils.editorLightnessToUnityLightness(serializer.getInt("lightness", 0));
            float alpha = LevelEditorUtils.editorAlphaToUnityAlpha(serializer.getInt("alpha", 100));
            myHSBA = new Vector4(hue, saturation, lightness, alpha);

            // Red, Green, Blue, Tint Alpha
            float redTint = serializer.getFloat("redTint", 1);
            float greenTint = serializer.getFloat("greenTint", 1);
            float blueTint = serializer.getFloat("blueTint", 1);
            float alphaTint = serializer.getFloat("alphaTint", 0);
            myRGBT = new Vector4(redTint, greenTint, blueTint, alphaTint);

            // onCreated runs last so that setMesh, hover registration and sequence and frame
            // restoration all see the values just read.
            if (callOnCreate) {
                onCreated();
            }
        }
    }

    namespace ui {
        using utils.str;
        using ni.algo.data;
        using ni.events;
        using async;
        using game.gameresources.events;
        using ni.serialization;
        using ni.ui;

        /// <summary>
        /// Button behaviour over a mesh: a left press over this collider sets down, and a later
        /// left release over the same collider queues a click. Hover enter and leave switch between
        /// hover and up, and the disabled flag blocks pointer input.
        /// </summary>
        public class NIButtonBaseMesh : NIContainerMesh {
            /// <summary>
            /// Static counter giving each instance its own id, which is used to build the shortcut
            /// action name.
            /// </summary>
            private static int _idGenerator = 0;
            public delegate void onButtonPressed(NIButtonBaseMesh self);

            protected string myHoverSound;
            protected string myClickSound;
            public bool myBlockRepeatedClick;
            /// <summary>
            /// Read only in onCreated, so it must be set (through addKeyCode or unserialization)
            /// before onCreated runs for the shortcut to be registered.
            /// </summary>
            public KeyCode myKeyCode = KeyCode.None;
            /// <summary>
            /// Delay before a queued click job runs; it defaults to 0.
            /// </summary>
            public int myTimeBetweenClicksInMilliseconds = 0;

            private int myId = _idGenerator++;
            private Str myShortcutActionName;
            public string BUTTON_ACTION = string.Empty;

            [SerializeField]
            private NIButtonStates myCurrentState = NIButtonStates.none;
            private bool myEnabled = true;
            private bool myWasActive = false;
            /// <summary>
            /// Set on a left press over this collider and cleared on every left release, so a click
            /// needs both press and release on this button.
            /// </summary>
            private bool myWasDown = false;

            /// <summary>
            /// The pending click job; it is cancelled when a new click is queued, and on destroy
            /// once a destroy handler for it has been added.
            /// </summary>
            private FunctionJob myButtonPressedJob;
            private onButtonPressed myActionDelegate;

            public NIButtonBaseMesh() {
            }

            public NIButtonStates getCurrentState() {
                return myCurrentState;
            }

            /// <summary>
            /// The state enum value is used directly as the frame index, so mesh frames must follow
            /// the enum order.
            /// </summary>
            public override void setMesh(Str resName) {
                base.setMesh(resName);

                switch (myCurrentState) {
                    case NIButtonStates.up:
                    case NIButtonStates.hover:
                    case NIButtonStates.down:
                    case NIButtonStates.disabled:
                        setFrame((int)myCurrentState);
                        break;
                }
            }

            public void setBlockRepeatedClick(bool blockRepeatedClick) {
                myBlockRepeatedClick = blockRepeatedClick;
            }

            public void setTimeBetweenClicks(int timeInMilliseconds) {
                myTimeBetweenClicksInMilliseconds = timeInMilliseconds;
            }

            public void addKeyCode(KeyCode keyCode) {
                myKeyCode = keyCode;
            }

            /// <summary>
            /// Handlers are combined into one multicast delegate; all of them are invoked in order
            /// on each click.
            /// </summary>
            public void addListener(onButtonPressed handler) {
                myActionDelegate += handler;
            }

            public void removeListener(onButtonPressed handler) {
                myActionDelegate -= handler;
            }

            public void removeAllListeners() {
                myActionDelegate = null;
            }

            protected override void onCreated() {
                base.onCreated();

                // Register key shortcut action
                if (myKeyCode != KeyCode.None) {
                    // The action name joins the object name with the instance id, e.g. name "Ok"
                    // and id 3 give "Ok3".
                    myShortcutActionName = Str.create(name + myId);
                    Core.shortcutManager.registerShortcutCombination(myKeyCode, myShortcutActionName);
                    Core.shortcutManager.registerShortcutAction(myShortcutActionName,
                        () => { // After the correct shortcut
                            // A blocked button is disabled before the click job is queued, so
                            // further shortcut presses fail the activation condition.
                            if (myBlockRepeatedClick) {
                                setEnabled(false);
                            }
                            createClickJob();
                        },
                        () => { // Activation condition
                            // Unity's overloaded equality makes a destroyed component compare
                            // equal to null, so a shortcut left behind after destruction reports
                            // inactive instead of touching the object.
                            if (this != null) {
                                return isActiveAndEnabled && myEnabled;
                            } else {
                                return false;
                            }
                        });
                }

                addDestroyHandler(new HookHandler(() => {
                    // UnRegister key shortcut action.
                    if (myKeyCode != KeyCode.None) {
                        Core.shortcutManager.unRegisterShortcutAction(myShortcutActionName);
                    }
                }));
            }

            public override void serialize(JsonSerializer serializer) {
                base.serialize(serializer);
                serializer.add("buttonAction", BUTTON_ACTION);

                if (StringUtils.isValidString(myHoverSound)) {
                    serializer.add("hoverSound", myHoverSound);
                }

                if (StringUtils.isValidString(myClickSound)) {
                    serializer.add("clickSound", myClickSound);
                }

                if (myBlockRepeatedClick) {
                    serializer.add("myBlockRepeatedClick", myBlockRepeatedClick);
                }

                if (myKeyCode != KeyCode.None) {
                    serializer.add("myKeyCode", SerializerHelper.stringFromKeyCode(myKeyCode));
                }
            }

            /// <summary>
            /// The fields are read before onCreated so shortcut registration sees the loaded key
            /// code; the job-cancelling destroy handler is added only on this path.
            /// </summary>
            protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
                base._unSerializeImpl(serializer, false);

                BUTTON_ACTION = serializer.getString("buttonAction", string.Empty);
                myHoverSound = serializer.getString("hoverSound", string.Empty);
                myClickSound = serializer.getString("clickSound", string.Empty);
                myBlockRepeatedClick = serializer.getBool("myBlockRepeatedClick", false);
                myKeyCode = SerializerHelper.keyCodeFromString(serializer.getString("myKeyCode", string.Empty));

                if (callOnCreate) {
                    onCreated();
                }

                addDestroyHandler(new HookHandler(() => {
                    if (myButtonPressedJob != null) {
                        Core.jobProcessor.cancelJob(myButtonPressedJob);
                    }
                }));
            }

            /// <summary>
            /// The second check puts back the disabled state when the flag is already false but the
            /// state was changed elsewhere, for example by the setState(up) that NIButtonMesh runs
            /// after unserialization.
            /// </summary>
            public void setEnabled(bool isEnabled) {
                if (myEnabled != isEnabled) {
                    myEnabled = isEnabled;
                    setState(isEnabled ? NIButtonStates.up : NIButtonStates.disabled);
                }

                if (!myEnabled && getCurrentState() != NIButtonStates.disabled) {
                    setState(NIButtonStates.disabled);
                }
            }

            public bool isEnabled() {
                return myEnabled;
            }

            public bool isHovered() {
                return myCurrentState == NIButtonStates.hover;
            }

            public bool isPressed() {
                return myCurrentState == NIButtonStates.down;
            }

            protected virtual void onSetState(NIButtonStates previousState, NIButtonStates currentState) { }

            protected virtual void onBeforeClick() { }

            /// <summary>
            /// onSetState fires only on a real change, so setting the same state twice does not
            /// redo frame or text updates.
            /// </summary>
            protected void setState(NIButtonStates state) {
                if (myCurrentState != state) {
                    NIButtonStates prevState = myCurrentState;
                    myCurrentState = state;
                    onSetState(prevState, myCurrentState);
                }
            }

            /// <summary>
            /// When the object becomes active again the state is reset to up or disabled; becoming
            /// inactive only records the flag.
            /// </summary>
            protected override void onUpdateEvent() {
                base.onUpdateEvent();

                bool isNowActive = isActiveDeeply();
                if (myWasActive != isNowActive) {
                    if (isNowActive) {
                        if (myEnabled) {
                            setState(NIButtonStates.up);
                        } else {
                            setState(NIButtonStates.disabled);
                        }
                    }

                    myWasActive = isNowActive;
                }
            }

            /// <summary>
            /// myWasDown is cleared before the enabled and collider checks, so a press released
            /// elsewhere can't turn into a click later.
            /// </summary>
            protected override void onMouseUp(bool isRButton = false) {
                if (isRButton) { return; }
                bool wasDown = myWasDown;
                myWasDown = false;
                if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider()) {
                    return;
                }

                if (wasDown) {
                    createClickJob();
                }
                setState(NIButtonStates.hover);
            }

            /// <summary>
            /// Cancelling the pending job collapses rapid clicks within the delay into one. When
            /// the job runs: disable if blocked, onBeforeClick, listeners, the BUTTON_ACTION event,
            /// then "buttonClick:Any" and "buttonClick:" with the full name taken when the job was
            /// queued.
            /// </summary>
            private void createClickJob() {
                string fullName = getFullnameAsWindowControl();
                if (myButtonPressedJob != null) {
                    Core.jobProcessor.cancelJob(myButtonPressedJob);
                }
                myButtonPressedJob = Core.jobProcessor.queueJob(myTimeBetweenClicksInMilliseconds, () => {
                    WindowEvent.btnClick(this, () => {
                        if (myBlockRepeatedClick) {
                            setEnabled(false);
                        }
                        onBeforeClick();
                        myActionDelegate?.Invoke(this);

                        if (!String.IsNullOrEmpty(BUTTON_ACTION)) {
                            Core.eventRouter.fireEvent(new ActionEvent(BUTTON_ACTION, this));
                        }

                        Core.eventRouter.fireEvent(new ActionEvent("buttonClick:Any", this));
                        Core.eventRouter.fireEvent(new ActionEvent("buttonClick:" + fullName, this));
                    });
                }, "Button pressed");
            }

            /// <summary>
            /// The enabled and top-collision checks come before the right-button check, and a right
            /// press changes nothing.
            /// </summary>
            protected override void onMouseDown(bool isRButton = false) {
                if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider()) {
                    return;
                }
                if (isRButton) { return; }

                myWasDown = true;

                setState(NIButtonStates.down);
            }

            /// <summary>
            /// Hover changes are ignored while disabled, so the disabled state is not overwritten
            /// by hover or up.
            /// </summary>
            protected override void onHoverEnter() {
                if (!myEnabled) { return; }

                setState(NIButtonStates.hover);
            }

            protected override void onHoverLeave() {
                if (!myEnabled) { return; }

                setState(NIButtonStates.up);
            }
        }
    }
}
