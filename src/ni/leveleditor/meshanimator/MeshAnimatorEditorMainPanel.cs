/*
 * Toolbar panel of the mesh animator editor. A category drop-down and an objects drop-down fire
 * EditorAddObjectEvent when an object is chosen, and a new-object button fires
 * EditorCreateObjectEvent with a cleaned-up name. The panel also owns the single side window
 * (layers or properties), which is shown or hidden through isAdditionalWindowVisible and the
 * show-properties checkbox. Category, checkbox states and the side window's X position are saved
 * in LevelEditorConfig. setMainWindow creates a button that brings the UI back after a
 * "HIDE_EDITOR_UI" action hides it. That button is placed at the hide button's position, which
 * onCreated looks up.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ni.@async;
using ni.events;
using ni.game.gameresources.events;
using ni.utils;
using ni.game.based.ui;
using ni.ui;
using ni.game.based;
using ni.animation.mesh;
using ni.screen;
using ni.utils.str;
using ni.camera;

namespace ni.leveleditor.meshanimator
{
public class MeshAnimatorEditorMainPanel : UIWindowBase
{

    public NIButton myExitButton;
    public NIButton mySaveButton;
    public NIButton myReloadButton;
    public NIButton myTimelineButton;
    private NIButton myMoveToolbarButton;
    private NICheckbox myShowPropertiesCheckbox;
    private NIButton myHideButton;
    public NICheckbox myShowObjectsInfoCheckbox;
    private NICheckbox myDefaultDecorCheckbox;
    private DropDownListMesh myCategoriesDropDownList;
    private LevelEditorObjectsDropDownList myObjectsDropDownList;
    private NIButton myShowUIButton;
    /// <summary>
    /// Read when an object is picked and sent in EditorAddObjectEvent. setObjectsMode changes it
    /// and also updates the two mode buttons.
    /// </summary>
    public bool myIsObjectsMode = true;

    private NIButtonMesh myNewObjectButton;
    public InputFieldObject myNewObjectNameInputField;
    
    private NIButton myObjectsButton;
    private NIButton myLibraryButton;

    private EditorComponentsWindow myAdditionalWindow;

    /// <summary>
    /// Builds the objects list from the category selected now. Index 0 is always "Spots", because
    /// onCreated puts it first.
    /// </summary>
    private void initializeObjectsDropDownList()
    {
        if (myObjectsDropDownList != null && myCategoriesDropDownList != null)
        {
            List<Str> listItems;
            if (myCategoriesDropDownList.getSelectedItemIndex() == 0)
            {
                // Spot types are listed in their original order, and each row is set up as a spot
                // by its index.
                listItems = EELevelObject.getSpotTypeNames();
                myObjectsDropDownList.setOnSetupItemButtonDelegate(delegate (int index, NIButton btn)
                {
                    myObjectsDropDownList.setSpot(index, index);
                });
            }
            else
            {
                // For every other category, the type names are sorted and each row shows a mesh
                // preview of that type at 0.24 × 0.24.
                listItems = MeshAnimator.getTypesForCategory(myCategoriesDropDownList.getSelectedItem().String);
                listItems.Sort();
                myObjectsDropDownList.setOnSetupItemButtonDelegate(delegate (int index, NIButton btn)
                {
                    Str item = myObjectsDropDownList.getItem(index);
                    myObjectsDropDownList.setMesh(index, item, new Vector2(0.24f, 0.24f));
                });
            }

            myObjectsDropDownList.initialize(listItems);
            myObjectsDropDownList.setOnSelectItemDelegate(delegate ()
            {
                Debug.Log("OBJECT " + myObjectsDropDownList.getSelectedItem() + " IS SELECTED FOR EDIT");
                // myIsObjectsMode is read when the item is selected, so the event carries the mode
                // at that moment, not the mode when the list was built.
                Core.eventRouter.fireEvent(new EditorAddObjectEvent(myObjectsDropDownList.getSelectedItem(), myIsObjectsMode));
            });
        }
    }

    /// <summary>
    /// Replaces the side window. The previous one is hidden at once unless it is the same window,
    /// and the new one is shown only if the side window is meant to be visible.
    /// </summary>
    public void setAdditionalWindow(EditorComponentsWindow additionalWindow)
    {
        if (myAdditionalWindow != null && myAdditionalWindow != additionalWindow)
            myAdditionalWindow.hideNow();
        myAdditionalWindow = additionalWindow;
        if (myAdditionalWindow != null)
        {
            if (isAdditionalWindowVisible && myAdditionalWindow != null)
                myAdditionalWindow.show();
            // If no position is saved, the default puts the window's right edge on the camera's
            // right edge. With right X = 10 and width 4, the window is placed at 8. The value is
            // then written back so it is saved.
            float xPosition = LevelEditorConfig.getFloat("AdditionalWindowPositionX", CameraUtils.getRightTopPoint().x - myAdditionalWindow.getWindowSize().x / 2f);
            myAdditionalWindow.transform.position = myAdditionalWindow.transform.position.SetX(xPosition);
            LevelEditorConfig.setFloat("AdditionalWindowPositionX", xPosition, true);
        }
    }

    private UIWindowBase myMainWindow;
    /// <summary>
    /// Creates the show-UI button, which starts inactive and appears only after a hide action. It
    /// needs myHideButton, which onCreated sets.
    /// </summary>
    public void setMainWindow(UIWindowBase mainWindow)
    {
        myMainWindow = mainWindow;

        myShowUIButton = createObject<NIButton>(null, true);
        myShowUIButton.setSprites("Textures/editor/editor_button0");
        myShowUIButton.applyModifications();
        myShowUIButton.setEnabled(true);
        myShowUIButton.setHoverable(true);

        SpriteObject icon = createObject<SpriteObject>(null, true);
        icon.setSprite(Str.create("Textures/editor/plus_icon"), false);
        myShowUIButton.addChild(icon);
        // The plus icon is moved slightly along negative Z relative to the button it sits on.
        icon.transform.SetLocalZ(-0.001f);

        myMainWindow.addChild(myShowUIButton);
        myShowUIButton.setActive(false);

        if (myShowUIButton != null)
        {
            // Clicking restores the panel and its side window, then hides the button again.
            myShowUIButton.addListener(delegate (NIButtonBase btn)
            {
                showUI();
                if (myShowUIButton != null)
                    myShowUIButton.setActive(false);
            });
        }
        
        listenEvents<ActionEvent>(delegate (ActionEvent evt)
        {
            // The hide action moves the show button onto the hide button's place, so the user can
            // click the same spot to bring the UI back.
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

    /// <summary>
    /// Starts false. Only showAdditionalWindow and hideAdditionalWindow change it, and
    /// setupAdditionalWindow and clearAdditionalWindow do nothing while it is false.
    /// </summary>
    public bool isAdditionalWindowVisible;
    /// <summary>
    /// The side window returns only if the checkbox is still checked. It passes false so the
    /// checkbox is not set again.
    /// </summary>
    public void showUI()
    {
        show();
        if (myShowPropertiesCheckbox.isChecked())
        {
            showAdditionalWindow(false);
            setupAdditionalWindow();
        }
    }

    public void hideUI()
    {
        hide();
        if (myShowPropertiesCheckbox.isChecked())
            hideAdditionalWindow(false);
    }

    /// <summary>
    /// Looks up the child controls, rebuilds both drop-downs from saved settings, and wires each
    /// button and checkbox to save its state in LevelEditorConfig.
    /// </summary>
    protected override void onCreated()
    {
        base.onCreated();

        myObjectsDropDownList = getChildByName<LevelEditorObjectsDropDownList>("ObjectsDropDownList");
        myCategoriesDropDownList = getChildByName<DropDownListMesh>("CategoriesDropDownList");

        if (myCategoriesDropDownList != null)
        {
            // "Spots" is always item 0, and initializeObjectsDropDownList depends on that.
            List<string> categories = new List<string>() { "Spots" };
            categories.AddRange(MeshAnimator.getNotEmptyCategories());

            myCategoriesDropDownList.initialize(categories);
            myCategoriesDropDownList.setSelectedItem(Str.create(LevelEditorConfig.getString("LastSelectedObjectCategory", "Spots")));
            // Changing category rebuilds the objects list and saves the choice, so the next
            // session opens on the same category.
            myCategoriesDropDownList.setOnSelectItemDelegate(delegate {
                initializeObjectsDropDownList();
                LevelEditorConfig.setString("LastSelectedObjectCategory", myCategoriesDropDownList.getSelectedItem().String, true);
            });

            myCategoriesDropDownList.setActive(false);
            myCategoriesDropDownList.setActive(true);
        }

        // Runs after the saved category has been restored, so the first objects list matches that
        // category.
        initializeObjectsDropDownList();

        mySaveButton = getChildByName<NIButton>("SaveButton");
        myReloadButton = getChildByName<NIButton>("ReloadButton");
        myTimelineButton = getChildByName<NIButton>("TimelineButton");
        myShowPropertiesCheckbox = getChildByName<NICheckbox>("ShowPropertiesCheckbox");

        // Restoring the checkbox and the side window is queued through the job processor instead
        // of run inline. The default is to show the side window.
        Core.jobProcessor.queueJob(0, delegate ()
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

        // Passes false because the checkbox already holds the new state. The choice is then saved.
        myShowPropertiesCheckbox.addListener(delegate (NIButtonBase btn)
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
        myShowObjectsInfoCheckbox = getChildByName<NICheckbox>("ShowObjectsInfoCheckbox");
        if (myShowObjectsInfoCheckbox != null)
        {
            myShowObjectsInfoCheckbox.setChecked(LevelEditorConfig.getBool("ShowObjectsInfo", true));
            myShowObjectsInfoCheckbox.addListener(delegate (NIButtonBase b)
            {
                LevelEditorConfig.setBool("ShowObjectsInfo", myShowObjectsInfoCheckbox.isChecked(), true);
            });
        }
        myHideButton = getChildByName<NIButton>("HideButton");

        myNewObjectButton = getChildByName<NIButtonMesh>("NewObjectButton");
        // The input field is assigned just below this line. That still works because the delegate
        // reads the field only when the button is clicked.
        myNewObjectButton.addListener(delegate (NIButtonBaseMesh btn) { Core.eventRouter.fireEvent(new EditorCreateObjectEvent(Str.create(myNewObjectNameInputField.getText()))); });

        myNewObjectNameInputField = getChildByName<InputFieldObject>("NewObjectNameInputField");

        string defaultNewObjectName = "newobject";
        int index = 1;
        // Finds the first free default name: "newobject", then "newobject1", "newobject2", and so
        // on. A name is taken if a file exists at its path or MeshAnimator has JSON for it.
        while (System.IO.File.Exists(MeshAnimatorEditor.getFilePath(defaultNewObjectName)) || MeshAnimator.getJson(Str.create(defaultNewObjectName)) != null)
        {
            defaultNewObjectName = "newobject" + index;
            index += 1;
        }

        myNewObjectNameInputField.setText(defaultNewObjectName);
        myNewObjectNameInputField.setOnEndEditDelegate(delegate () {
            // After editing, the name is lowercased and every character other than a–z or 0–9 is
            // removed, so "My Obj_2" becomes "myobj2".
            myNewObjectNameInputField.setText(Regex.Replace(myNewObjectNameInputField.getText().ToLower(), "[^a-z0-9]", string.Empty));
        });

        myNewObjectNameInputField.setActive(false);
        myNewObjectNameInputField.setActive(true);

        myObjectsButton = getChildByName<NIButton>("ObjectsButton");
        myObjectsButton.addListener(delegate (NIButtonBase btn)
        {
            setObjectsMode(true);
        });

        myLibraryButton = getChildByName<NIButton>("LibraryButton");
        myLibraryButton.addListener(delegate (NIButtonBase btn)
        {
            setObjectsMode(false);
        });


        // The button for the current mode is disabled. With the starting objects mode, Objects is
        // disabled and Library is enabled.
        myObjectsButton.setEnabled(!myIsObjectsMode);
        myLibraryButton.setEnabled(myIsObjectsMode);

        myDefaultDecorCheckbox = getChildByName<NICheckbox>("DefaultDecorCheckbox");
        if (myDefaultDecorCheckbox != null)
        {
            // Deferred through the job processor like the show-properties checkbox. The default is
            // checked.
            Core.jobProcessor.queueJob(0, delegate ()
            {
                myDefaultDecorCheckbox.setChecked(LevelEditorConfig.getBool("DefaultDecor", true));
            }, "InitDefaultDecorCheckboxJob");
            myDefaultDecorCheckbox.addListener(delegate (NIButtonBase btn)
            {
                LevelEditorConfig.setBool("DefaultDecor", myDefaultDecorCheckbox.isChecked(), true);
            });
        }

        myMoveToolbarButton = getChildByName<NIButton>("MoveToolbarButton");
        if (myMoveToolbarButton != null)
        {
            // Mirrors the panel to the other side of X = 0. setWindowPosition then uses the sign
            // of X to decide which screen edge to snap to.
            myMoveToolbarButton.addListener(delegate (NIButtonBase btn)
            {
                Vector3 pos = transform.position;
                transform.position = pos.SetX(-pos.x);
            });
        }

        // Snaps again after every screen size change, and once right away.
        listenEvents<ChangeScreenSizeEvent>(delegate (ChangeScreenSizeEvent evt)
        {
            setWindowPosition();
        });
        setWindowPosition();
    }

    public void setObjectsMode(bool value)
    {
        myIsObjectsMode = value;
        myObjectsButton.setEnabled(!myIsObjectsMode);
        myLibraryButton.setEnabled(myIsObjectsMode);
    }

    public Str getSelectedObjectType()
    {
        return myObjectsDropDownList.getSelectedItem();
    }

    /// <summary>
    /// When X ≤ 0 the panel snaps flush to the left edge, otherwise flush to the right edge. With
    /// left X = -10 and width 4, it is placed at -8.
    /// </summary>
    private void setWindowPosition()
    {
        Vector3 pos = transform.position;
        if (pos.x <= 0f)
        {
            transform.position = pos.SetX(CameraUtils.getLeftBottomPoint().x + getWindowSize().x / 2f);
        }
        else {
            transform.position = pos.SetX(CameraUtils.getRightTopPoint().x - getWindowSize().x / 2f);
        }
    }

    /// <summary>
    /// Asks the current side window to rebuild its components, but only while the side window is
    /// visible.
    /// </summary>
    public void setupAdditionalWindow()
    {
        if (!isAdditionalWindowVisible)
            return;
        if (myAdditionalWindow != null)
        {
            myAdditionalWindow.setupComponents();
        }
    }

    public void clearAdditionalWindow()
    {
        if (!isAdditionalWindowVisible)
            return;
        if (myAdditionalWindow != null)
        {
            myAdditionalWindow.clearProperties();
        }
    }

    /// <summary>
    /// Showing is skipped if the window is already visible. initCheckbox syncs the checkbox for
    /// callers that do not come from the checkbox itself.
    /// </summary>
    public void showAdditionalWindow(bool initCheckbox = true)
    {
        if (!isAdditionalWindowVisible)
        {
            isAdditionalWindowVisible = true;
            if (myAdditionalWindow != null)
            {
                myAdditionalWindow.show();
            }
        }
        if (initCheckbox)
            myShowPropertiesCheckbox.setChecked(true);
    }

    /// <summary>
    /// The mirror of showAdditionalWindow. The window is hidden at once, and the checkbox is
    /// cleared only when initCheckbox is true.
    /// </summary>
    public void hideAdditionalWindow(bool initCheckbox = true)
    {
        if (isAdditionalWindowVisible)
        {
            isAdditionalWindowVisible = false;
            if (myAdditionalWindow != null)
            {
                myAdditionalWindow.hideNow();
            }
        }
        if (initCheckbox)
            myShowPropertiesCheckbox.setChecked(false);
    }

}
}
