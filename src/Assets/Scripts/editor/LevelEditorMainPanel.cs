/*
 * Builds and drives the level editor's toolbar panel. When created, it finds its child controls by
 * name, restores their states from LevelEditorConfig and writes every later change back, so
 * settings carry over between sessions. It holds one swappable side window, handed in by the
 * owning main window through setAdditionalWindow. Whether that window is shown is tracked in
 * isAdditionalWindowVisible and mirrored by the properties checkbox. The objects drop-down is
 * rebuilt whenever the category changes. Hiding the panel through an event leaves a small button
 * on the main window that brings it back.
 */
using UnityEngine;
using ni.utils.str;
using System.Collections.Generic;
using ni.ui;
using ni.game.based;
using ni.game.based.ui;
using ni.utils;
using ni.game.gameresources.events;
using ni.events;
using ni.screen;
using ni.camera;
using ni.animation.mesh;
using ni.async;

namespace ni.leveleditor
{
    public class LevelEditorMainPanel : UIWindowBase
    {
        //-------------------------------------------------------------------------------------
        public NIButton myExitButton;
        public NIButton mySaveButton;
        public NIButton myReloadButton;
        private NIButton myMoveToolbarButton;
        private NIButton myDefaultPositionToolbarButton;
        private NICheckbox myShowPropertiesCheckbox;
        private NICheckbox myShowTechnicalUICheckbox;
        private NIButton myHideButton;
        public NICheckbox myShowObjectsInfoCheckbox;
        private NICheckbox myDefaultDecorCheckbox;
        private NIDropDownList myCategoriesDropDownList;
        private LevelEditorObjectsDropDownList myObjectsDropDownList;
        private NIButton myShowUIButton;
        private NIButton myPreviousLevelButton;
        private NIButton myNextLevelButton;
        private InputFieldObject myLevelNumberInputField;

        private UIWindowBase myMainWindow;
        private LevelEditorAdditionalWindow myAdditionalWindow;
        /// <summary>
        /// Logical visibility of the side window, kept apart from which window is attached, so it
        /// survives swaps in setAdditionalWindow. showAdditionalWindow and hideAdditionalWindow act
        /// only when this flag changes. Writing it directly skips their show and hide calls.
        /// </summary>
        public bool isAdditionalWindowVisible;
        //---------------------------------------------------------------------------
        private void initializeObjectsDropDownList()
        {
            // Both drop-downs come from getChildByName in onCreated. If either is missing, nothing
            // is built. This runs once at creation and again on every category selection.
            if (myObjectsDropDownList != null && myCategoriesDropDownList != null)
            {
                List<Str> objects;

                // Index 0 is always "Spots", because onCreated puts it at the head of the category
                // list before the mesh categories.
                if (myCategoriesDropDownList.getSelectedItemIndex() == 0)
                {
                    objects = EELevelObject.getSpotTypeNames();
                    // The item setup delegate is replaced together with the item list, so each
                    // rebuild sets up items the way the current category needs.
                    myObjectsDropDownList.setOnSetupItemButtonDelegate((int index, NIButton btn) =>
                    {
                        // The item's own index is passed as both arguments.
                        myObjectsDropDownList.setSpot(index, index);
                    });
                }
                else
                {
                    // For a mesh category, the selected category name selects the mesh types,
                    // which are then ordered by Str's default comparison.
                    objects = MeshAnimator.getTypesForCategory(myCategoriesDropDownList.getSelectedItem().String);
                    objects.Sort();
                    myObjectsDropDownList.setOnSetupItemButtonDelegate((int index, NIButton btn) =>
                    {
                        Str meshName = myObjectsDropDownList.getItem(index);
                        // Each item shows its mesh as a preview scaled to 0.24 by 0.24.
                        myObjectsDropDownList.setMesh(index, meshName, new Vector2(0.24f, 0.24f));
                    });
                }
                //---------------------------------------------------------------------------
                myObjectsDropDownList.initialize(objects);
            }
        }

        //---------------------------------------------------------------------------
        public void setAdditionalWindow(LevelEditorAdditionalWindow additionalWindow)
        {
            // The previous window is hidden at once, so only one side window is ever shown.
            // Passing the window that is already attached skips the hide.
            if (myAdditionalWindow != null && myAdditionalWindow != additionalWindow)
            {
                myAdditionalWindow.hideNow();
            }
            myAdditionalWindow = additionalWindow;

            if (myAdditionalWindow != null)
            {
                // A newly attached window is shown only when the side window is flagged visible.
                // Otherwise it stays as it was.
                if (isAdditionalWindowVisible)
                {
                    if (myAdditionalWindow != null)
                    {
                        myAdditionalWindow.show();
                    }
                }
                //---------------------------------------------------------------------------
                float positionX = LevelEditorConfig.getFloat("AdditionalWindowPositionX", CameraUtils.getRightTopPoint().x - myAdditionalWindow.getWindowSize().x / 2f);
                myAdditionalWindow.transform.position = myAdditionalWindow.transform.position.SetX(positionX);
                LevelEditorConfig.setFloat("AdditionalWindowPositionX", positionX, true);
            }
        }

        //---------------------------------------------------------------------------
        public void setMainWindow(ui.UIWindowBase mainWindow)
        {
            // Creates a restore button parented to the main window instead of this panel, so it
            // can stay visible while the panel is hidden. It starts inactive.
            myMainWindow = mainWindow;
            //---------------------------------------------------------------------------
            myShowUIButton = BaseObject.createObject<NIButton>(null, true);
            myShowUIButton.setSprites("Textures/editor/editor_button0");
            myShowUIButton.applyModifications();
            myShowUIButton.setEnabled(true);
            myShowUIButton.setHoverable(true);
            SpriteObject myShowUIButtonIcon = BaseObject.createObject<SpriteObject>(null, true);
            myShowUIButtonIcon.setSprite(Str.create("Textures/editor/plus_icon"), false);
            myShowUIButton.getBaseObject().addChild(myShowUIButtonIcon, new Vector3());
            // Offsets the icon slightly on Z from its button, so the two do not share one depth.
            myShowUIButtonIcon.transform.SetLocalZ(-0.001f);
            myMainWindow.addChild(myShowUIButton, new Vector3());
            myShowUIButton.setActive(false);
            if (myShowUIButton != null)
            {
                // Clicking restores the panel and then hides the restore button again.
                myShowUIButton.addListener((btn) =>
                {
                    showUI();
                    if (myShowUIButton != null)
                    {
                        myShowUIButton.setActive(false);
                    }
                });
            }
            //---------------------------------------------------------------------------
            listenEvents<ActionEvent>((evt) =>
            {
                // On HIDE_EDITOR_UI, the restore button is moved to where the hide button is, so
                // it appears in the same spot. Then the panel hides.
                if (evt.ACTION == "HIDE_EDITOR_UI")
                {
                    if (myShowUIButton != null)
                    {
                        myShowUIButton.transform.position = myHideButton.transform.position;
                        myShowUIButton.setActive(true);
                    }
                    hideUI();
                }
            });
        }
        //---------------------------------------------------------------------------
        public void showUI()
        {
            // The side window comes back only if the properties checkbox is still checked. False
            // is passed so the checkbox is left as is, and setupAdditionalWindow then refreshes
            // the window's contents.
            show();
            if (myShowPropertiesCheckbox.isChecked())
            {
                showAdditionalWindow(false);
                setupAdditionalWindow();
            }
        }

        public void hideUI()
        {
            // Hides the side window too but leaves the checkbox checked, which is what lets showUI
            // bring it back.
            hide();
            if (myShowPropertiesCheckbox.isChecked())
            {
                hideAdditionalWindow(false);
            }
        }

        protected override void onCreated()
        {
            base.onCreated();
            //---------------------------------------------------------------------------
            myObjectsDropDownList = getChildByName<LevelEditorObjectsDropDownList>("ObjectsDropDownList");
            myCategoriesDropDownList = getChildByName<NIDropDownList>("CategoriesDropDownList");

            if (myCategoriesDropDownList != null)
            {
                // "Spots" is prepended, so it sits at index 0 ahead of the non-empty mesh
                // categories that initializeObjectsDropDownList tests for.
                List<string> categories = new List<string>() { "Spots" };
                categories.AddRange(MeshAnimator.getNotEmptyCategories());
                myCategoriesDropDownList.initialize(categories);
                // Restores the last chosen category, or "Spots" if none was saved.
                myCategoriesDropDownList.setSelectedItem(Str.create(LevelEditorConfig.getString("LastSelectedObjectCategory", "Spots")));

                // A new selection rebuilds the object list and stores the category name.
                myCategoriesDropDownList.setOnSelectItemDelegate(() =>
                {
                    initializeObjectsDropDownList();
                    LevelEditorConfig.setString("LastSelectedObjectCategory", myCategoriesDropDownList.getSelectedItem().String, true);
                });
            }

            // Runs after the category has been restored, so the first object list matches that
            // category.
            initializeObjectsDropDownList();
            mySaveButton = getChildByName<NIButton>("SaveButton");
            myReloadButton = getChildByName<NIButton>("ReloadButton");
            //---------------------------------------------------------------------------
            myShowTechnicalUICheckbox = getChildByName<NICheckbox>("ShowTechnicalUICheckbox");

            if (myShowTechnicalUICheckbox != null)
            {
                // Defaults to true when nothing is saved, and the value is pushed to the level
                // editor right away, before any click.
                myShowTechnicalUICheckbox.setChecked(LevelEditorConfig.getBool("ShowTechnicalUI", true));
                CheatManager.getLevelEditor().setTechnicalUIVisible(myShowTechnicalUICheckbox.isChecked());

                myShowTechnicalUICheckbox.addListener((b) =>
                {
                    CheatManager.getLevelEditor().setTechnicalUIVisible(myShowTechnicalUICheckbox.isChecked());
                    LevelEditorConfig.setBool("ShowTechnicalUI", myShowTechnicalUICheckbox.isChecked(), true);
                });
            }
            myShowPropertiesCheckbox = getChildByName<NICheckbox>("ShowPropertiesCheckbox");

            // The saved side-window flag (default true) is applied through the job processor with
            // zero delay rather than inline. It checks or unchecks the box and then shows and
            // refreshes, or hides, the side window to match.
            Core.jobProcessor.queueJob(0, () =>
            {
                if (LevelEditorConfig.getBool("ShowAdditionalWindow", true))
                {
                    myShowPropertiesCheckbox.setChecked(true);
                    showAdditionalWindow(false);
                    setupAdditionalWindow();
                }
                else
                {
                    myShowPropertiesCheckbox.setChecked(false);
                    hideAdditionalWindow(false);
                }
            }, "InitShowPropertiesCheckboxJob");

            // A user toggle shows and refreshes, or hides, the side window, then stores the new
            // state. False is passed because the checkbox already holds the wanted value.
            myShowPropertiesCheckbox.addListener((btn) =>
            {
                if (myShowPropertiesCheckbox.isChecked())
                {
                    showAdditionalWindow(false);
                    setupAdditionalWindow();
                }
                else
                {
                    hideAdditionalWindow(false);
                }
                LevelEditorConfig.setBool("ShowAdditionalWindow", myShowPropertiesCheckbox.isChecked(), true);
            });

            myExitButton = getChildByName<NIButton>("ExitButton");
            //---------------------------------------------------------------------------
            myShowObjectsInfoCheckbox = getChildByName<NICheckbox>("ShowObjectsInfoCheckbox");

            if (myShowObjectsInfoCheckbox != null)
            {
                // Only stored here. LevelEditorMainWindow.showObjectInfoPopup reads this checkbox
                // to decide whether to show the popup.
                myShowObjectsInfoCheckbox.setChecked(LevelEditorConfig.getBool("ShowObjectsInfo", true));

                myShowObjectsInfoCheckbox.addListener((b) =>
                {
                    LevelEditorConfig.setBool("ShowObjectsInfo", myShowObjectsInfoCheckbox.isChecked(), true);
                });
            }
            myHideButton = getChildByName<NIButton>("HideButton");
            //---------------------------------------------------------------------------
            myDefaultDecorCheckbox = getChildByName<NICheckbox>("DefaultDecorCheckbox");

            if (myDefaultDecorCheckbox != null)
            {
                // Like the properties checkbox, the saved value (default true) is applied in a
                // zero-delay job, and every change is stored.
                Core.jobProcessor.queueJob(0, () =>
                {
                    myDefaultDecorCheckbox.setChecked(LevelEditorConfig.getBool("DefaultDecor", true));
                }, "InitDefaultDecorCheckboxJob");

                myDefaultDecorCheckbox.addListener((btn) =>
                {
                    LevelEditorConfig.setBool("DefaultDecor", myDefaultDecorCheckbox.isChecked(), true);
                });
            }
            //---------------------------------------------------------------------------
            myMoveToolbarButton = getChildByName<NIButton>("MoveToolbarButton");
            if (myMoveToolbarButton != null)
            {
                // Mirrors the panel across x = 0, so x = -7 becomes 7. Because setWindowPosition
                // picks the edge from the sign of x, a later screen resize snaps the panel to the
                // new side.
                myMoveToolbarButton.addListener((btn) =>
                {
                    Vector3 tempPos = transform.position;
                    transform.position = transform.position.SetX(-tempPos.x);
                });
            }
            //---------------------------------------------------------------------------
            myDefaultPositionToolbarButton = getChildByName<NIButton>("DefaultPositionToolbarButton");
            if (myDefaultPositionToolbarButton != null)
            {
                myDefaultPositionToolbarButton.addListener((btn) =>
                {
                    // Moves the side window back to the right edge with the same formula as
                    // setAdditionalWindow, and stores that X.
                    if (myAdditionalWindow != null)
                    {
                        myAdditionalWindow.transform.position = myAdditionalWindow.transform.position.SetX(CameraUtils.getRightTopPoint().x - myAdditionalWindow.getWindowSize().x / 2f);
                        LevelEditorConfig.setFloat("AdditionalWindowPositionX", CameraUtils.getRightTopPoint().x - myAdditionalWindow.getWindowSize().x / 2f, true);
                    }
                    
                });
            }
            //---------------------------------------------------------------------------
            myPreviousLevelButton = getChildByName<NIButton>("PreviousLevelButton");

            if (myPreviousLevelButton != null)
            {
                myPreviousLevelButton.addListener((btn) =>
                {
                    // When the level can be saved, a confirmation asks first. Its action saves and
                    // then moves to the previous level, and its closed delegate moves there
                    // without saving.
                    if (CheatManager.getLevelEditor().myIsSaveLevelAllowed)
                    {
                        ConfirmationWindowMesh saveLevelConfirmationWindowInEditor = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create(SystemConstants.ConfirmationWindowPath), WindowType.System, new Vector3());
                        saveLevelConfirmationWindowInEditor.setFirstText("%SAVE_LEVEL_CHANGES?%");
                        saveLevelConfirmationWindowInEditor.setActionButtonText("%YES_BTN%");
                        saveLevelConfirmationWindowInEditor.setCancelButtonText("%NO_BTN%");
                        saveLevelConfirmationWindowInEditor.setActionDelegate(() =>
                        {
                            CheatManager.getLevelEditor().cheatSaveLevel();
                            LevelEditor.editPrevLevel();
                        });
                        saveLevelConfirmationWindowInEditor.setClosedDelegate(() =>
                        {
                            LevelEditor.editPrevLevel();
                        });
                    }
                    else
                    {
                        // When saving is not allowed, it moves to the previous level without
                        // asking.
                        LevelEditor.editPrevLevel();
                    }
                });
            }

            myNextLevelButton = getChildByName<NIButton>("NextLevelButton");
            if (myNextLevelButton != null)
            {
                myNextLevelButton.addListener((btn) =>
                {
                    // Same confirmation flow as the previous-level button, but moving to the next
                    // level.
                    if (CheatManager.getLevelEditor().myIsSaveLevelAllowed)
                    {
                        ConfirmationWindowMesh saveLevelConfirmationWindowInEditor = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create(SystemConstants.ConfirmationWindowPath), WindowType.System, new Vector3());
                        saveLevelConfirmationWindowInEditor.setFirstText("%SAVE_LEVEL_CHANGES?%");
                        saveLevelConfirmationWindowInEditor.setActionButtonText("%YES_BTN%");
                        saveLevelConfirmationWindowInEditor.setCancelButtonText("%NO_BTN%");
                        saveLevelConfirmationWindowInEditor.setActionDelegate(() =>
                        {
                            CheatManager.getLevelEditor().cheatSaveLevel();
                            LevelEditor.editNextLevel();
                        });
                        saveLevelConfirmationWindowInEditor.setClosedDelegate(() =>
                        {
                            LevelEditor.editNextLevel();
                        });
                    }
                    else
                    {
                        LevelEditor.editNextLevel();
                    }
                });
            }

            myLevelNumberInputField = getChildByName<InputFieldObject>("LevelNumberInputField");

            if (myLevelNumberInputField != null)
            {
                // Display only: the field shows the current level number and cannot be edited.
                myLevelNumberInputField.Interactable = false;
                myLevelNumberInputField.setText(LevelObject.getLevelObject().getLevelNum() + "");
            }
            myLevelNumberInputField.setActive(false);
            myLevelNumberInputField.setActive(true);
            //---------------------------------------------------------------------------
            listenEvents<ChangeScreenSizeEvent>((evt) =>
            {
                setWindowPosition();
            });
            setWindowPosition();
        }

        //---------------------------------------------------------------------------
        public Str getSelectedObjectType()
        {
            // Returns the objects drop-down's selected item. LevelEditorMainWindow uses it to pick
            // which object a click adds.
            return (Str)myObjectsDropDownList.getSelectedItem();
        }

        /// <summary>
        /// The current X chooses the edge. When x &lt;= 0, the panel goes to the left edge: left
        /// edge at -8 and width 3 give -6.5. Otherwise it goes to the right edge: 8 and 3 give 6.5.
        /// </summary>
        private void setWindowPosition()
        {
            Vector3 currentPosition = transform.position;
            if (currentPosition.x <= 0)
            {
                transform.position = transform.position.SetX(CameraUtils.getLeftBottomPoint().x + getWindowSize().x / 2);
            }
            else
            {
                transform.position = transform.position.SetX(CameraUtils.getRightTopPoint().x - getWindowSize().x / 2);
            }
        }

        public void setupAdditionalWindow()
        {
            // A no-op while the side window is flagged hidden, so a hidden window is never
            // refreshed.
            if (isAdditionalWindowVisible == false)
            {
                return;
            }
            if (myAdditionalWindow != null)
            {
                myAdditionalWindow.setupComponents();
            }
        }

        public void clearAdditionalWindow()
        {
            // Like setupAdditionalWindow, clearing happens only while the side window is flagged
            // visible.
            if (isAdditionalWindowVisible == false)
            {
                return;
            }
            if (myAdditionalWindow != null)
            {
                myAdditionalWindow.clearProperties();
            }
        }

        /// <summary>
        /// Calls show only when the flag goes from false to true, so repeated calls do not show the
        /// window again. initCheckbox defaults to true so outside callers keep the checkbox in
        /// sync, while callers in this class pass false.
        /// </summary>
        public void showAdditionalWindow(bool initCheckbox = true)
        {
            if (isAdditionalWindowVisible == false)
            {
                isAdditionalWindowVisible = true;
                if (myAdditionalWindow != null)
                {
                    myAdditionalWindow.show();
                }
            }
            if (initCheckbox == true)
            {
                myShowPropertiesCheckbox.setChecked(true);
            }
        }

        /// <summary>
        /// The mirror of showAdditionalWindow: hideNow runs only when the flag goes from true to
        /// false.
        /// </summary>
        public void hideAdditionalWindow(bool initCheckbox = true)
        {
            if (isAdditionalWindowVisible == true)
            {
                isAdditionalWindowVisible = false;
                if (myAdditionalWindow != null)
                {
                    myAdditionalWindow.hideNow();
                }
            }
            if (initCheckbox == true)
            {
                myShowPropertiesCheckbox.setChecked(false);
            }
        }

    }
}
