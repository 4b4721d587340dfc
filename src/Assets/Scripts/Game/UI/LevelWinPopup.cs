/*
 * Runs the level-complete popup. onCreated caches the three stars, their resting local positions
 * and the buttons, so it must run before initialize. initialize first stops any animation left
 * from an earlier run. In timed modes it fills in the time values and reads how many stars were
 * earned. It then flies the earned stars in with staggered jobs and tweens, and points the next
 * button at either the next level or the authors window. Every job and tween it starts is kept in
 * two lists, so that hiding or re-initializing can stop them all.
 */
using System;
using System.Collections.Generic;
using ni;
using ni.@async;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using ni.tween;
using ni.tween.ease;
using UnityEngine;


namespace dracula.ui
{
    public class LevelWinPopup : UIWindowBase
    {
        private TextObjectTMP myYourTimeLabel = null;
        private NIButtonMesh myNextButton = null;

        /// <summary>
        /// Filled by initialize and emptied only by cancelJobsAndTweens, so these lists hold
        /// exactly the animation work that is still live.
        /// </summary>
        private List<ITween> myTweens = new List<ITween>();
        private List<FunctionJob> myJobs = new List<FunctionJob>();

        /// <summary>
        /// Slots 0 to 2 map to the child objects named Star0 to Star2. Positions are captured once,
        /// so every run returns stars to the same spot even if an earlier flight was cut off.
        /// </summary>
        private MeshAnimatorObject[] myStars = new MeshAnimatorObject[3];
        private Vector3[] myStarLocalPositions = new Vector3[3];

        protected override void onCreated()
        {
            base.onCreated();

            myYourTimeLabel = getChildByName<TextObjectTMP>("YourTimeLabel");

            for (int i = 0; i < myStars.Length; i++)
            {
                myStars[i] = getChildByName<MeshAnimatorObject>("Star" + i);
                myStarLocalPositions[i] = myStars[i].transform.localPosition;
            }

            // This button only hides the popup in this handler.
            var mainMenuButton = getChildByName<NIButtonMesh>("RestartButton");
            mainMenuButton.addListener((btn) =>
            {
                hideNow();
            });

            myNextButton = getChildByName<NIButtonMesh>("NextButton");
        }

        public void initialize()
        {
            // Cancelling first keeps repeated calls from stacking tweens or firing old jobs on the
            // same stars.
            cancelJobsAndTweens();

            // Outside timed modes all three stars are shown. Only timed modes read the earned
            // count from the logic variable.
            int starsCount = 3;

            if(Core.isCurrentGameModeWithTime())
            {
                myYourTimeLabel.setActive(true);
                starsCount = Core.logicManager.getVariable(Str.create("lastLevelStars")).getValue().asInt();
                // Both times are stored as integer milliseconds and formatted for display.
                setTextAsIs("YourTimeValue", Core.logicManager.getVariable(Str.create("lastLevelTime")).getValue().asInt().millisecondsToTimeString());
                setTextAsIs("BestTimeValue", Core.logicManager.getVariable(Str.create("lastLevelBestTime")).getValue().asInt().millisecondsToTimeString());
            }
            else
            {
                myYourTimeLabel.setActive(false);
            }

            float delayPerOneStar = 2f;
            for (int i = 0; i < 3; i++)
            {
                // Every star starts 0.1 further back in z, hidden or not. For shown stars, the
                // second X leg restores the resting z.
                myStars[i].transform.localPosition = myStarLocalPositions[i].SetZ(myStarLocalPositions[i].z + 0.1f);

                if (i < starsCount)
                {
                    myStars[i].setActive(true);
                    var starObject = myStars[i].gameObject;
                    var pos0 = myStarLocalPositions[i];
                    // Picks a side at random: the star swings out to x -5 or 5 and then returns to
                    // its resting x.
                    float pos1x = UnityEngine.Random.Range(-1f, 1f) < 0f ? -5f : 5f;

                    var starTweenX = new TweenChain(
                        new Tween(1f, pos0.x, pos1x, EaseExponential.easeOut, (value) =>
                        {
                            // Tweens can outlive the star object, so each setter checks it first.
                            if (starObject != null)
                            {
                                float x = (float)value;
                                starObject.transform.localPosition = new Vector3(x, starObject.transform.localPosition.y, pos0.z + 0.1f);
                            }
                        }),
                        new Tween(1f, pos1x, pos0.x, EaseExponential.easeIn, (value) =>
                        {
                            if (starObject != null)
                            {
                                float x = (float)value;
                                starObject.transform.localPosition = new Vector3(x, starObject.transform.localPosition.y, pos0.z + 0f);
                            }
                        })
                    );

                    myTweens.Add(starTweenX);

                    // Starts 2 above rest and rises to 3 above, then falls back over legs timed
                    // like the X chain. The star traces an arc and lands when X returns.
                    var starTweenY = new TweenChain(
                        new Tween(1f, pos0.y + 2f, pos0.y + 3f, EaseExponential.easeOut, (value) =>
                        {
                            if (starObject != null)
                            {
                                float y = (float)value;
                                starObject.transform.localPosition = new Vector3(starObject.transform.localPosition.x, y, starObject.transform.localPosition.z);
                            }
                        }),
                        new Tween(1f, pos0.y + 3f, pos0.y, EaseExponential.easeIn, (value) =>
                        {
                            if (starObject != null)
                            {
                                float y = (float)value;
                                starObject.transform.localPosition = new Vector3(starObject.transform.localPosition.x, y, starObject.transform.localPosition.z);
                            }
                        })
                    );

                    // The star sound plays when the Y chain finishes, which is the moment the star
                    // lands.
                    starTweenY.setTweenCompletedDelegate(delegate
                    {
                        Core.audioManager.playSound("win_star", false, 8, false);
                    });

                    myTweens.Add(starTweenY);

                    // Total length is 2 + 0.15 + 0.15 = 2.3. The star shrinks from 1.12 to 0.94
                    // during flight, pops to 1.64 right after the 2-unit landing, then settles at
                    // 1.
                    var scaleTween = new TweenChain(
                        new Tween(2f, 1.12f, 0.94f, EaseExponential.easeOut, (value) =>
                        {
                            if (starObject != null)
                            {
                                float scale = (float)value;
                                starObject.transform.localScale = new Vector3(scale, scale, starObject.transform.localScale.z);
                            }
                        }),
                        new Tween(0.15f, 0.94f, 1.64f, EaseExponential.easeOut, (value) =>
                        {
                            if (starObject != null)
                            {
                                float scale = (float)value;
                                starObject.transform.localScale = new Vector3(scale, scale, starObject.transform.localScale.z);
                            }
                        }),
                        new Tween(0.15f, 1.64f, 1f, EaseExponential.easeIn, (value) =>
                        {
                            if (starObject != null)
                            {
                                float scale = (float)value;
                                starObject.transform.localScale = new Vector3(scale, scale, starObject.transform.localScale.z);
                            }
                        })
                    );

                    myTweens.Add(scaleTween);

                    var rotateTween = TweenEffects.rotateEffect(starObject, 1f, 2.3f);
                    myTweens.Add(rotateTween);

                    // Tweens are built now but handed to TweenEngine only when the job fires, so
                    // cancelling the job keeps them from starting. The delay rounds to 0, 400 and
                    // 800 for stars 0, 1 and 2.
                    myJobs.Add(Core.jobProcessor.queueJob(Mathf.RoundToInt(delayPerOneStar * i * 200),
                        delegate
                        {
                            TweenEngine.addTween(rotateTween);
                            TweenEngine.addTween(starTweenX);
                            TweenEngine.addTween(starTweenY);
                            TweenEngine.addTween(scaleTween);
                        }, "startStarTweenJob" + i));
                }
                else
                {
                    // Stars beyond the earned count stay hidden for this run.
                    myStars[i].setActive(false);
                }
            }

            // Without a level object the next button keeps whatever listeners it already had.
            var levelObject = LevelObject.getLevelObject();
            if (levelObject != null)
            {
                // Clearing first stops repeated initialize calls from stacking handlers.
                myNextButton.removeAllListeners();

                // When the level number reaches LevelsNumber, the named action is cleared. The
                // handler then destroys the popup and opens the authors window with a back action
                // to the menu.
                if (levelObject.getLevelNum() >= SystemConstants.LevelsNumber)
                {
                    myNextButton.BUTTON_ACTION = string.Empty;
                    myNextButton.addListener((btn) =>
                    {
                        destroy();

                        DraculaBootManager.openAuthorsWindow()
                            .setBackButtonAction("GOTO_MENU");
                    });
                }
                else
                {
                    // For earlier levels the button carries the PLAY_NEXT_LEVEL action, and its
                    // listener only hides the popup.
                    myNextButton.BUTTON_ACTION = "PLAY_NEXT_LEVEL";
                    myNextButton.addListener((btn) =>
                    {
                        hideNow();
                    });
                }
            }
        }

        protected override void onHide()
        {
            // Stops pending star jobs and running tweens so nothing animates while the popup is
            // hidden.
            cancelJobsAndTweens();
        }

        private void cancelJobsAndTweens()
        {
            // Cancelling pending jobs stops tweens that have not started yet. Destroying the
            // tweens handles the ones already running, and null entries are skipped.
            for (int i = 0; i < myJobs.Count; i++)
            {
                Core.jobProcessor.cancelJob(myJobs[i]);
            }

            myJobs.Clear();

            for (int i = 0; i < myTweens.Count; i++)
            {
                if (myTweens[i] != null)
                    myTweens[i].destroy();
            }

            myTweens.Clear();
        }
    }
}
