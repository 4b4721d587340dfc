/*
 * Builds a debug settings window whose checkboxes are found by child name when the window is
 * created, seeded from the current runtime state, and wired to listeners that write changes back.
 * Several settings are read from and written to DebugConfig under string keys. The debug stats box
 * goes through the boot manager instead, and the frame-rate boxes read and set Unity's
 * QualitySettings.vSyncCount and Application.targetFrameRate directly. The three frame-rate boxes
 * act as a radio group: checking one sets its rate and unchecks the other two, and unchecking the
 * active one turns it back on. The spot visibility and moving indicator boxes also act on the
 * current level's entities when toggled.
 */
using UnityEngine;
using ni.game.based.ui;
using ni.game.based;
using ni.algo.collection;
using ni.ee.components;
using ni.animation.mesh;
using ni.tween;
using ni.game.logic;
using ni.utils.debug;

namespace ni.leveleditor
{
    public class CheatPropertiesWindow : ni.ui.UIWindowBase
    {
        private NICheckboxMesh myDebugStatsCheckbox;
        private NICheckboxMesh myMaxFPSCheckbox;
        private NICheckboxMesh my30FPSCheckbox;
        private NICheckboxMesh my60FPSCheckbox;
        private NICheckboxMesh myShowSpotsCheckbox;
        private NICheckboxMesh myShowTutorialsCheckbox;
        private NICheckboxMesh myShowComicsAndDialogsCheckbox;
        private NICheckboxMesh myEnableLogsCheckbox;
        private NICheckboxMesh myMovingIndicatorsCheckbox;
        public CheatPropertiesWindow()
        {
        }

        /// <summary>
        /// Every lookup and listener is set up here once; each optional box is wired only if its
        /// child is found.
        /// </summary>
        protected override void onCreated()
        {
            base.onCreated();

            myDebugStatsCheckbox = getChildByName<NICheckboxMesh>("DebugStatsCheckbox");
            if (myDebugStatsCheckbox != null)
            {
                // The initial state mirrors the boot manager, and the listener passes the new
                // checked state straight back, so the box and the stats display stay in step.
                myDebugStatsCheckbox.setChecked(Core.getBootManager().isDebugStatsShown());
                myDebugStatsCheckbox.addListener((btn) =>
                {
                    Core.getBootManager().showDebugStats(myDebugStatsCheckbox.isChecked());
                });
            }

            myShowSpotsCheckbox = getChildByName<NICheckboxMesh>("ShowSpotsCheckbox");
            if (myShowSpotsCheckbox != null)
            {
                // Checked when in editor mode, when the stored ShowSpotsInPlayMode value is true
                // (true if never stored), or when the first spot's renderer is enabled. For
                // example, outside the editor with false stored and a visible first spot, the box
                // still starts checked.
                myShowSpotsCheckbox.setChecked(Core.EDITOR_MODE || DebugConfig.getBool("ShowSpotsInPlayMode", true) || isSpotsVisible());
                myShowSpotsCheckbox.addListener((btn) =>
                {
                    // Outside the editor the toggle enables or disables the MeshRenderer of each
                    // spot in the current level and stores the choice. In editor mode the box is
                    // forced back on, so spots cannot be hidden there.
                    if (!Core.EDITOR_MODE)
                    {
                        EELevelObject levelObject = ni.game.based.LevelObject.getLevelObject() as EELevelObject;
                        if (levelObject != null)
                        {
                            IAutoArrayRO<ni.ee.Entity> spots = levelObject.getSpots();
                            for (int i = 0; i < spots.size(); ++i)
                            {
                                // Each spot entity is dereferenced as having a SpotComponent whose
                                // spot carries a MeshRenderer.
                                SpotComponent spotComp = spots[i].getComponent<SpotComponent>(SpotComponent.index);
                                Renderer renderer = spotComp.mySpot.GetComponent<MeshRenderer>();
                                renderer.enabled = myShowSpotsCheckbox.isChecked();
                            }
                        }
                        DebugConfig.setBool("ShowSpotsInPlayMode", myShowSpotsCheckbox.isChecked(), true);
                    }
                    else
                    {
                        myShowSpotsCheckbox.setChecked(true);
                    }
                });
            }

            myShowTutorialsCheckbox = getChildByName<NICheckboxMesh>("ShowTutorialsCheckbox");
            if (myShowTutorialsCheckbox != null)
            {
                myShowTutorialsCheckbox.setChecked(DebugConfig.getBool("AlwaysShowTutorials"));
                myShowTutorialsCheckbox.addListener((btn) =>
                {
                    DebugConfig.setBool("AlwaysShowTutorials", myShowTutorialsCheckbox.isChecked(), true);
                });
            }

            myMaxFPSCheckbox = getChildByName<NICheckboxMesh>("FPSCheckbox0");
            // Starts checked only when vSync is off and targetFrameRate is -1. With vSync on, none
            // of the three rate boxes starts checked, because all three require vSyncCount == 0.
            myMaxFPSCheckbox.setChecked(QualitySettings.vSyncCount == 0 && Application.targetFrameRate == -1);
            // The listener refers to my30FPSCheckbox and my60FPSCheckbox, which are assigned
            // further down; this works because it runs on clicks, after onCreated has finished.
            myMaxFPSCheckbox.addListener((btn) =>
                                         {
                if (myMaxFPSCheckbox.isChecked())
                {
                    // Unity ignores targetFrameRate while vSyncCount is nonzero, so each rate box
                    // clears vSync first; -1 asks for Unity's default rate.
                    QualitySettings.vSyncCount = 0;
                    Application.targetFrameRate = -1;
                    my30FPSCheckbox.setChecked(false);
                    my60FPSCheckbox.setChecked(false);
                }
                else
                {
                    // Unchecking the active rate box is undone, so clicking it does not leave the
                    // group empty.
                    myMaxFPSCheckbox.setChecked(true);
                }
            });

            // The 30 and 60 boxes follow the same pattern, each with its own rate and the other
            // two boxes to uncheck.
            my30FPSCheckbox = getChildByName<NICheckboxMesh>("FPSCheckbox1");
            my30FPSCheckbox.setChecked(QualitySettings.vSyncCount == 0 && Application.targetFrameRate == 30);
            my30FPSCheckbox.addListener((btn) =>
                                        {
                if (my30FPSCheckbox.isChecked())
                {
                    QualitySettings.vSyncCount = 0;
                    Application.targetFrameRate = 30;
                    myMaxFPSCheckbox.setChecked(false);
                    my60FPSCheckbox.setChecked(false);
                }
                else
                {
                    my30FPSCheckbox.setChecked(true);
                }
            });

            my60FPSCheckbox = getChildByName<NICheckboxMesh>("FPSCheckbox2");
            my60FPSCheckbox.setChecked(QualitySettings.vSyncCount == 0 && Application.targetFrameRate == 60);
            my60FPSCheckbox.addListener((btn) =>
                                        {
                if (my60FPSCheckbox.isChecked())
                {
                    QualitySettings.vSyncCount = 0;
                    Application.targetFrameRate = 60;
                    myMaxFPSCheckbox.setChecked(false);
                    my30FPSCheckbox.setChecked(false);
                }
                else
                {
                    my60FPSCheckbox.setChecked(true);
                }
            });

            myShowComicsAndDialogsCheckbox = getChildByName<NICheckboxMesh>("ShowComicsAndDialogsCheckbox");
            if (myShowComicsAndDialogsCheckbox != null)
            {
                myShowComicsAndDialogsCheckbox.setChecked(DebugConfig.getBool("ShowComicsAndDialogs", true));
                myShowComicsAndDialogsCheckbox.addListener((btn) =>
                {
                    DebugConfig.setBool("ShowComicsAndDialogs", myShowComicsAndDialogsCheckbox.isChecked(), true);
                });
            }

            myEnableLogsCheckbox = getChildByName<NICheckboxMesh>("EnableLogsCheckbox");
            if (myEnableLogsCheckbox != null)
            {
                // EnableLogs defaults to true. The stored value is applied to Unity's logger as
                // soon as the window is created, so the saved logging state takes effect then.
                bool isChecked = DebugConfig.getBool("EnableLogs", true);
                myEnableLogsCheckbox.setChecked(isChecked);
                enableLog(isChecked);
                myEnableLogsCheckbox.addListener((btn) =>
                {
                    // Order matters here. The disable notice is logged while logging is still on,
                    // and the enable notice only after logging is back on, so both notices reach
                    // the log.
                    isChecked = myEnableLogsCheckbox.isChecked();
                    if (!isChecked)
                    {
                        log.info("Logging disabled from CheatPropertiesWindow");
                    }
                    DebugConfig.setBool("EnableLogs", myEnableLogsCheckbox.isChecked(), true);
                    enableLog(isChecked);
                    if (isChecked)
                    {
                        log.info("Logging enabled from CheatPropertiesWindow");
                    }
                });
            }

            myMovingIndicatorsCheckbox = getChildByName<NICheckboxMesh>("MovingIndicatorsCheckbox");
            if (myMovingIndicatorsCheckbox != null)
            {
                myMovingIndicatorsCheckbox.setChecked(DebugConfig.getBool("EnableMovingIndicators", true));
                myMovingIndicatorsCheckbox.addListener((btn) =>
                {
                    // Only the tween named by SystemStrings.str_indicator is touched. Enabling
                    // adds it back to TweenEngine. Disabling takes it out of TweenEngine while the
                    // TweenComponent keeps it, so it can be added again later.
                    bool isEnabled = myMovingIndicatorsCheckbox.isChecked();
                    DebugConfig.setBool("EnableMovingIndicators", isEnabled, true);
                    EELevelObject levelObject = ni.game.based.LevelObject.getLevelObject() as EELevelObject;
                    if (levelObject != null)
                    {
                        // Walks every entity on each layer from 0 to LayersNumber - 1, skipping
                        // entities without a TweenComponent or without that tween. Existing
                        // entities are changed only when the box is toggled, not when the window
                        // opens.
                        for (int layer = 0; layer < SystemConstants.LayersNumber; ++layer)
                        {
                            System.Collections.Generic.List<ni.ee.VersionedEntity> entities = levelObject.getEntities(layer);
                            for (int i = 0; i < entities.Count; ++i)
                            {
                                ni.ee.Entity entity = entities[i];
                                TweenComponent tweenComp = entity.getComponent<TweenComponent>(TweenComponent.index);
                                if (tweenComp != null)
                                {
                                    ITween descriptorTween = tweenComp.getTween(SystemStrings.str_indicator);
                                    if (descriptorTween != null)
                                    {
                                        if (isEnabled)
                                        {
                                            TweenEngine.addTween(descriptorTween);
                                        }
                                        else
                                        {
                                            TweenEngine.removeTween(descriptorTween);
                                        }
                                    }
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Static, so it needs no window instance. It flips Unity's default logger, which drops
        /// Debug.Log output and its variants while false.
        /// </summary>
        public static void enableLog(bool isEnabled)
        {
            Debug.unityLogger.logEnabled = isEnabled;
        }

        /// <summary>
        /// Judges all spots by the first spot's MeshRenderer. Returns true when there is no
        /// EELevelObject or when it has no spots.
        /// </summary>
        bool isSpotsVisible()
        {
            bool isVisible = true;
            EELevelObject levelObject = ni.game.based.LevelObject.getLevelObject() as EELevelObject;
            if (levelObject != null)
            {
                IAutoArrayRO<ni.ee.Entity> spots = levelObject.getSpots();
                if (spots.size() > 0)
                {
                    SpotComponent spotComp = spots[0].getComponent<SpotComponent>(SpotComponent.index);
                    Renderer renderer = spotComp.mySpot.GetComponent<MeshRenderer>();
                    isVisible = renderer.enabled;
                }
            }
            return isVisible;
        }
    }
}
