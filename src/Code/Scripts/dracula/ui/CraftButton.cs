/*
 * Button tied to one craft recipe type, read from serialized data, that fires a craft popup event
 * for that type when pressed and can blink to draw attention. Blinking adds a repeatable lightness
 * tween chain and queues a gameplay job that stops it after
 * DraculaSourcesConstants.timeToBlinkCraftButton. Pressing, level unload or that job stop blinking
 * and reset lightness to 0. Unserializing runs onCreated itself after the base load and then sets
 * the recipe type, which builds the tween.
 */
using UnityEngine;
using ni.async;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic;
using ni.serialization;
using ni.manuscript;
using ni.utils.str;
using ni.utils.calc;
using ni.utils.math;
using ni.ui;
using ni.ui.tooltip;
using ni.tween;
using ni.tween.ease;
using ni.utils;
using ni;

namespace dracula.ui {
    public class CraftButton : NIButtonMesh {
        /// <summary>
        /// Empty until unserialized; with no type no tween is built, so startBlinking does nothing.
        /// </summary>
        private Str myCraftRecipeType = Str.Empty;
        private ITween myTweenChain;
        private bool myIsBlinkingInProgress;
        private FunctionJob myStopCraftButtonsBlinkingJob;

        public CraftButton() : base() { }

        protected override void onCreated() {
            base.onCreated();
            // The event carries the recipe type and the button's world y; pressing also ends any
            // blinking.
            addListener(delegate { 
                            Core.eventRouter.fireEvent<ShowCraftPopupEvent>(new ShowCraftPopupEvent(myCraftRecipeType, 
                                                                                                    transform.position.y));
                            stopBlinking();
                        }
            );

            Core.eventRouter.registerListener<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evn) {
                if (myStopCraftButtonsBlinkingJob != null) {
                    Core.gameplayProcessor.cancelJob(myStopCraftButtonsBlinkingJob);
                    myStopCraftButtonsBlinkingJob = null;
                }
                stopBlinking();
            });

            // Any hide of the craft popup returns this button to its up state.
            Core.eventRouter.registerListener<HideCraftPopupEvent>(delegate(HideCraftPopupEvent evn) {
                setState(NIButtonStates.up); 
            });
        }

        public Str getCraftRecipeType() {
            return myCraftRecipeType;
        }

        private void setCraftRecipeType(Str craftRecipeType) {
            myCraftRecipeType = craftRecipeType;
            if (!Str.isNullOrEmpty(craftRecipeType)) {
                // The chain steps lightness from 0 to 0.3 and back, each step 1.25 long, and is
                // made repeatable so it loops until removed.
                ITween toYellow = TweenEffects.lightnessEffect(myMeshAnimator, true, 0, 0.3f, 1.25f, EaseExponential.easeIn);
                ITween toBlack = TweenEffects.lightnessEffect(myMeshAnimator, true, 0.3f, 0, 1.25f);
                myTweenChain = new TweenChain(new[] {toYellow, toBlack}, true).repeatable(true);
            }

            // Setting a type always clears the blinking state: brightness back to 0 and the flag
            // reset.
            resetLightness();
            myIsBlinkingInProgress = false;
        }

        public void startBlinking() {
            // The flag keeps a second call from adding the chain again or restarting the stop
            // timer while blinking.
            if (!myIsBlinkingInProgress && myTweenChain != null) {
                TweenEngine.addTween(myTweenChain);
                myIsBlinkingInProgress = true;
                // Any older stop job is cancelled before the new one replaces it, so only one is
                // pending.
                if (myStopCraftButtonsBlinkingJob != null) {
                    Core.gameplayProcessor.cancelJob(myStopCraftButtonsBlinkingJob);
                }
                myStopCraftButtonsBlinkingJob = Core.gameplayProcessor.queueJob(DraculaSourcesConstants.timeToBlinkCraftButton, delegate {
                    stopBlinking();
                }, "StopCraftButtonsBlinkingJob", true, 0);
            }
        }

        public void stopBlinking() {
            if (myTweenChain != null) {
                TweenEngine.removeTween(myTweenChain);
            }
            resetLightness();
            myIsBlinkingInProgress = false;
        }

        public void resetLightness() {
            Vector4 hsba = myMeshAnimator.getHSBA();
            // Hue, saturation and alpha are kept; only the brightness component z is zeroed.
            myMeshAnimator.setHSBA(new Vector4(hsba.x, hsba.y, 0, hsba.w));
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("craftRecipeType", myCraftRecipeType);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            // The base is told not to call onCreated, so it runs here after the base load and
            // before the recipe type is set.
            base._unSerializeImpl(serializer, false);

            if (callOnCreate) {
                onCreated();
            }

            setCraftRecipeType(serializer.getStr("craftRecipeType"));
        }
    } //End class
} //End namespace
