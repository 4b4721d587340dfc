/*
 * Pops up a window announcing an achievement and pauses time and script execution while it is on
 * screen. Gameplay start or a showAchieveWindow action queues one gameplay job, held in a static
 * field, that calls checkAchievement after 2000; the job stays queued until no achievement is left
 * to show, the level completes or the window is destroyed. Pressing OK hides the window through
 * cancelShow, which resumes time and scripts. Each show replays cached scale and slide tweens from
 * the start.
 */
using ni.events;
using ni.@async;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.manuscript;
using ni.game.achievements;
using ni.ui;
using ni.tween;
using ni.tween.ease;
using ni.time;
using ni.utils.math;
using ni.utils.str;
using ni;
using ni.camera;

using UnityEngine;

namespace dracula.ui {
    public class AchieveFoundWindow : UIWindowBaseObject {
        public Vector3 myPositionOffset = Vector3.zero;

        /// <summary>
        /// Static, so every instance shares one queued check; null means none is queued, which
        /// createShowJob relies on to avoid stacking jobs.
        /// </summary>
        private static FunctionJob myShowQueueJob = null;
        /// <summary>
        /// Static flag that makes checkAchievement wait while a window is open and lets cancelShow
        /// undo the pause only once.
        /// </summary>
        private static bool isWindowShown = false;

        private TextObjectTMP myCollectedAchievesText;
        private TextObjectTMP myAchieveName;
        private string myCollectedString;
        private ITween myTween1;
        private ITween myTween2;

        public AchieveFoundWindow() : base() { }

        protected override void onCreated() {
            base.onCreated();

            myCollectedAchievesText = getChildByName<TextObjectTMP>("CollectedAchievesText");
            myAchieveName = getChildByName<TextObjectTMP>("AchieveName");
            // The original text is kept as a format template, because showAchieve overwrites the
            // visible text with the formatted counter.
            myCollectedString = myCollectedAchievesText.getText();

            NIButtonMesh okButton = getChildByName<NIButtonMesh>("OkButton");
            okButton.addListener(delegate {
                log.e("red", "AchieveManager", "AFW - button press");
                cancelShow();
            });

            // Gameplay start and explicit requests both only make sure the check job exists;
            // repeated events do not queue more jobs.
            listenEvents<ActionEvent>(delegate(ActionEvent evt) {
                switch (evt.ACTION) {
                    case "gameplay:started":
                    case "showAchieveWindow":
                        log.e("red", "AchieveManager", "AFW - get showAchieveWindow event");
                        createShowJob();
                        break;
                    case "levelCompleted":
                        log.e("red", "AchieveManager", "AFW - get levelCompleted event");
                        // Teardown is queued on the job processor with delay 0 instead of running
                        // inside the event handler.
                        Core.jobProcessor.queueJob(0, delegate {
                            log.e("red", "AchieveManager", "AFW - destroyShowJob call");
                            destroyShowJob();
                        }, "CancelShowAchieveFoundWindowJob", false, 0);
                        break;
                }
            });

            // On destruction both tweens are destroyed and the shared job is cancelled, which also
            // hides the window and resumes time if it was showing.
            addDestroyHandler(delegate {
                if (myTween1 != null) {
                    myTween1.destroy();
                }

                if (myTween2 != null) {
                    myTween2.destroy();
                }

                destroyShowJob();
            });
        }

        private void createShowJob() {
            if (myShowQueueJob == null) {
                myShowQueueJob = Core.gameplayProcessor.queueJob(2000, delegate {
                    log.e("red", "AchieveManager", "AFW - call checkAchievement");
                    checkAchievement();
                }, "ShowAchievesQueueJob", true, 0);
            }
        }

        private void checkAchievement() {
            // Nothing is fetched while a window is open or while the tutorial flag variable is
            // non-zero, so achievements wait until both conditions clear.
            if (!isWindowShown && Core.logicManager.getVariableValue(SystemStrings.str_IsTutorialActive).asInt() == 0) {
                log.e("red", "AchieveManager", "AFW - checkAchievement - get achieve to show");
                Achieve achieve = AchieveManager.getAchieveToShow();

                if (achieve != null) {
                    log.e("red", "AchieveManager", "AFW - checkAchievement - got achieve: " + achieve.getId());
                    showAchieve(achieve);
                } else {
                    log.e("red", "AchieveManager", "AFW - checkAchievement - no achieves to show, destroy job");
                    destroyShowJob();
                }
            }
        }

        /// <summary>
        /// Clears the static job reference so createShowJob can queue again, then hides any open
        /// window.
        /// </summary>
        private void destroyShowJob() {
            log.e("red", "AchieveManager", "AFW - destroyShowJob");
            Core.gameplayProcessor.cancelJob(myShowQueueJob);
            myShowQueueJob = null;
            cancelShow();
        }

        protected override void onShow() {
            // Start state matches the first values of both tweens: scale 0.6 and a y offset of
            // -0.3.
            transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
            transform.SetLocalY(-0.3f);

            // Scale chain built once: 0.6 to 1.06 over 0.5 with exponential ease-out, then down to
            // 1 over 0.1, giving a short overshoot.
            if (myTween1 == null) {
                ITween[] tweens = new ITween[] {
                    new Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut,
                              delegate(object value) {
                                  float tweenValue = (float) value;
                                  transform.localScale = new Vector3(tweenValue, tweenValue, transform.localScale.z);
                    }, false),
                    new Tween(0.1f, 1.06f, 1f, EaseLinear.easeNone,
                              delegate(object value) {
                                  float tweenValue = (float) value;
                                  transform.localScale = new Vector3(tweenValue, tweenValue, transform.localScale.z);
                    }, false)
                };
                myTween1 = new TweenChain(tweens);
            }
            // Rewinding lets the cached tweens replay from their first value on every show.
            myTween1.rewind();
            TweenEngine.addTween(myTween1);

            if (myTween2 == null) {
                // Slides y from myPositionOffset.y - 0.3 up to myPositionOffset.y over 0.5, with x
                // and z held at the offset.
                myTween2 = new Tween(0.5f, -0.3f, 0, null,
                                     delegate(object value) {
                                         transform.localPosition = new Vector3(myPositionOffset.x,
                                                                               myPositionOffset.y + ((float) value),
                                                                               myPositionOffset.z);
                    }, false);
            }
            myTween2.rewind();
            TweenEngine.addTween(myTween2);
        }

        /// <summary>
        /// The tweens are only taken out of the engine; they stay cached for the next onShow.
        /// </summary>
        protected override void onHide() {
            if (myTween1 != null) {
                TweenEngine.removeTween(myTween1);
            }

            if (myTween2 != null) {
                TweenEngine.removeTween(myTween2);
            }
        }

        private void showAchieve(Achieve achieve) {
            log.e("red", "AchieveManager", "AFW - showAchieve: " + achieve.getId());

            // Scripts and time stay paused until cancelShow runs, so every path that hides the
            // window has to go through it.
            ManuscriptEngine.allowExecution(false);
            TimeManager.setPause(true);

            myAchieveName.setText(achieve.getNameKey(), string.Empty);
            // Fills the template with completed/total, e.g. 3 completed of 20 gives "3/20".
            myCollectedAchievesText.setTextAsIs(string.Format(myCollectedString, AchieveManager.getCompletedAchievesCount().ToString() + "/" +
                                                              AchieveManager.getAchievesCount().ToString()));
            // Places the counter 0.1 below the bottom of the name text: a name at y 0.5 with
            // height 0.3 puts the counter at 0.1, and a taller name pushes it lower.
            myCollectedAchievesText.transform.localPosition =
                myCollectedAchievesText.transform.localPosition.SetY(myAchieveName.transform.localPosition.y - (myAchieveName.getTextHeight() + 0.1f));

            MeshAnimatorObject icon = getChildByName<MeshAnimatorObject>("AchieveIcon");
            if (icon != null) {
                icon.setMesh(achieve.getIcon());
            }
            showNow();
            // Set after showNow, so later job ticks skip until OK or a teardown calls cancelShow.
            isWindowShown = true;
        }

        public void cancelShow() {
            log.e("red", "AchieveManager", "AFW - cancelShow");
            // Guarded so repeated calls from the button, levelCompleted and destruction resume
            // time and scripts at most once per shown window.
            if (isWindowShown) {
                hideNow();
                isWindowShown = false;
                TimeManager.setPause(false);
                ManuscriptEngine.allowExecution(true);
            }
        }
    } //End class
} //End namespace
