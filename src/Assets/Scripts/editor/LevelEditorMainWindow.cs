/*
 * Sets up the level editor's top-level window. On creation it opens the toolbar panel and three
 * side windows (properties, layers, globals), hides the side windows, and hands the panel the one
 * matching the saved type. It connects the panel's exit, save and reload buttons to the level
 * editor. It adds the selected object on a left click with a control key, and shows a delayed info
 * popup for an entity. Refresh calls go through the panel, so they respect its visibility flag.
 * Properties-only updates reach the properties window only while it is both current and visible.
 */
using UnityEngine;
using ni.ui;
using ni.utils.str;
using ni.game.based;
using ni.game.based.ui;
using ni.utils;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.events;
using ni.ee.components;
using ni.ee;
using ni.animation.mesh;
using ni.screen;
using ni.async;

namespace ni.leveleditor
{
    public class LevelEditorMainWindowFabric : BaseObjectFabric<LevelEditorMainWindow>
    {
        public LevelEditorMainWindowFabric() : base(true, false)
        {
        }
    }

    public class LevelEditorMainWindow : UIWindowBase
    {
        public static readonly Str strName = Str.create("LevelEditorMainWindow");

        //---------------------------------------------------------------------------
        private LevelEditorMainPanel myMainPanel;
        //---------------------------------------------------------------------------
        private AdditionalWindowType myCurrentAdditionalWindowType;
        private LevelEditorObjectInfoPopup myObjectInfoPopup;
        //---------------------------------------------------------------------------
        private LevelEditorPropertiesWindow myPropertiesWindow;
        private LevelEditorLayersWindow myLayersWindow;
        private LevelEditorGlobalsWindow myGlobalsWindow;
        //---------------------------------------------------------------------------
        private FunctionJob myShowObjectInfoPopupJob;
        //---------------------------------------------------------------------------
        protected override void onCreated()
        {
            base.onCreated();
            //---------------------------------------------------------------------------
            myMainPanel = Core.windowManager.openWindow<LevelEditorMainPanel>(Str.create("Data/Windows/EditorMainPanel"), WindowType.SystemTopNoModal, new Vector3());
            myMainPanel.setMainWindow(this);
            //---------------------------------------------------------------------------
            myPropertiesWindow = Core.windowManager.openWindow<LevelEditorPropertiesWindow>(Str.create("Data/Windows/EditorPropertiesWindow"), WindowType.SystemTopNoModal, new Vector3());
            // Each side window is opened once and hidden at once. Only the window handed to the
            // panel is shown later.
            myPropertiesWindow.hideNow();
            //---------------------------------------------------------------------------
            myLayersWindow = Core.windowManager.openWindow<LevelEditorLayersWindow>(Str.create("Data/Windows/EditorLayersWindow"), WindowType.SystemTopNoModal, new Vector3());
            myLayersWindow.hideNow();
            //---------------------------------------------------------------------------
            myGlobalsWindow = Core.windowManager.openWindow<LevelEditorGlobalsWindow>(Str.create("Data/Windows/EditorGlobalsWindow"), WindowType.SystemTopNoModal, new Vector3());
            myGlobalsWindow.hideNow();
            //---------------------------------------------------------------------------
            int lastAdditionalWindowType = LevelEditorConfig.getInt("LastAdditionalWindowType", -1);

            if (lastAdditionalWindowType < 0)
            {
                setAdditionalWindowType(AdditionalWindowType.PROPERTIES);
            }
            else
            {
                setAdditionalWindowType((AdditionalWindowType)lastAdditionalWindowType);
            }
            // The popup is a tooltip window that stays hidden until showObjectInfoPopup shows it.
            myObjectInfoPopup = Core.windowManager.openWindow<LevelEditorObjectInfoPopup>(Str.create("Data/Windows/EditorObjectInfoPopup"), WindowType.Tooltip, new Vector3());
            myObjectInfoPopup.hideNow();

            listenEvents<MouseClickEvent>((evt) =>
            {
                // Clicks over the panel are ignored. Adding also needs a control key held and a
                // current layer that is visible and not frozen.
                if (evt.isLeftButtonClick && !myMainPanel.isMouseHovered())
                {
                    if (Core.windowManager.isAnyControlPressed() && !CheatManager.getLevelEditor().isCurrentLayerFrozen() && CheatManager.getLevelEditor().isCurrentLayerVisible())
                    {
                        Str objectType = getSelectedObjectType();
                        // An empty selection adds nothing.
                        if (Str.isNullOrEmpty(objectType) == false)
                        {
                            CheatManager.getLevelEditor().addObject(objectType);
                            // After a spot type is added, the level's graph is rebuilt in a
                            // zero-delay job, with the level object cast to EELevelObject.
                            if (EELevelObject.getSpotTypeNames().IndexOf(objectType) != -1)
                            {
                                Core.jobProcessor.queueJob(0, () =>
                                {
                                    EELevelObject eeLOfromSpot = LevelObject.getLevelObject() as EELevelObject;
                                    eeLOfromSpot.buildGraph();
                                }
                                , "BuildGraphJob");
                            }
                        }
                    }
                }
            });

            if (myMainPanel.myExitButton != null)
            {
                // When saving is allowed, a confirmation asks first. Its action saves, closes the
                // editor and replays the level, while the closed delegate does the same without
                // saving.
                myMainPanel.myExitButton.addListener((btn) =>
                {
                    if (CheatManager.getLevelEditor().myIsSaveLevelAllowed)
                    {
                        ConfirmationWindowMesh saveLevelConfirmationWindowInEditor = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create(SystemConstants.ConfirmationWindowPath), WindowType.System, new Vector3());
                        saveLevelConfirmationWindowInEditor.setFirstText("%SAVE_LEVEL_CHANGES?%");
                        saveLevelConfirmationWindowInEditor.setActionButtonText("%YES_BTN%");
                        saveLevelConfirmationWindowInEditor.setCancelButtonText("%NO_BTN%");
                        saveLevelConfirmationWindowInEditor.setActionDelegate(() =>
                        {
                            CheatManager.getLevelEditor().cheatSaveLevel();
                            CheatManager.getLevelEditor().closeEditor();
                            Core.getBootManager().replayLevel();
                        });
                        saveLevelConfirmationWindowInEditor.setClosedDelegate(() =>
                        {
                            CheatManager.getLevelEditor().closeEditor();
                            Core.getBootManager().replayLevel();
                        });
                    }
                    else
                    {
                        CheatManager.getLevelEditor().closeEditor();
                        Core.getBootManager().replayLevel();
                    }
                });
            }

            if (myMainPanel.mySaveButton != null)
            {
                myMainPanel.mySaveButton.addListener((btn) =>
                {
                    // When saving is allowed, the level is saved and then reloaded back into
                    // editor mode. Otherwise an info window with a fixed message opens and nothing
                    // is saved.
                    if (CheatManager.getLevelEditor().myIsSaveLevelAllowed)
                    {
                        CheatManager.getLevelEditor().cheatSaveLevel();
                        CheatManager.getLevelEditor().reloadLevelAndEnterEditorMode();
                    }
                    else
                    {
                        InfoWindow infoWindowInEditor = Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System, new Vector3());
                        infoWindowInEditor.setHeadText("Уровень не может быть сохранен!");
                        infoWindowInEditor.setInfoText("Необходимо перезагрузить уровень или заново зайти в редактор");
                    }
                });
            }
            if (myMainPanel.myReloadButton != null)
            {
                myMainPanel.myReloadButton.addListener((btn) =>
                {
                    // Reload always asks for confirmation and never saves. The action destroys the
                    // dialog first and then reloads the level in editor mode.
                    ConfirmationWindowMesh reloadLevelConfirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(Str.create(SystemConstants.ConfirmationWindowPath), WindowType.System, new Vector3());
                    reloadLevelConfirmationWindow.setFirstText("%RELOAD_LEVEL?%");
                    reloadLevelConfirmationWindow.setActionButtonText("%YES_BTN%");
                    reloadLevelConfirmationWindow.setCancelButtonText("%NO_BTN%");
                    reloadLevelConfirmationWindow.setActionDelegate(() =>
                    {
                        reloadLevelConfirmationWindow.destroy();
                        CheatManager.getLevelEditor().reloadLevelAndEnterEditorMode();
                    });
                });
            }
            //---------------------------------------------------------------------------
            listenEvents<FoldPanelEvent>((evt) =>
            {
                setupAdditionalWindow();
            });
            listenEvents<UnfoldPanelEvent>((evt) =>
            {
                setupAdditionalWindow();
            });
            listenEvents<EditorMeshAnimatorSequenceChangedEvent>((evt) =>
            {
                updateDescriptorIndicators();
            });
        }
        //---------------------------------------------------------------------------
        public Str getSelectedObjectType()
        {
            return myMainPanel.getSelectedObjectType();
        }

        public void showObjectInfoPopup(Entity entity)
        {
            // Does nothing while the left mouse button is held, or when the objects-info checkbox
            // is missing or unchecked. The popup is hidden first, so a null entity leaves it
            // hidden.
            if (myObjectInfoPopup != null && !Core.windowManager.isLBPressed())
            {
                if (myMainPanel.myShowObjectsInfoCheckbox != null)
                {
                    if (myMainPanel.myShowObjectsInfoCheckbox.isChecked())
                    {
                        myObjectInfoPopup.hideNow();
                        if (entity != null)
                        {
                            myObjectInfoPopup.setInfoText(entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.getInfo());
                            TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                            // The popup moves to the entity's x and y and keeps its own z.
                            myObjectInfoPopup.transform.position = new Vector3(transformDataComponent.x, transformDataComponent.y, myObjectInfoPopup.transform.position.z);
                            // Any pending show is cancelled, so only the latest entity's popup
                            // appears, 100 job-processor time units after the last call.
                            if (myShowObjectInfoPopupJob != null)
                            {
                                Core.jobProcessor.cancelJob(myShowObjectInfoPopupJob);
                                myShowObjectInfoPopupJob = null;
                            }
                            myShowObjectInfoPopupJob = Core.jobProcessor.queueJob(100, () =>
                            {
                                if (myObjectInfoPopup != null)
                                {
                                    myObjectInfoPopup.showNow();
                                }
                            }, "ShowObjectInfoPopupJob");
                        }
                    }
                }
            }
        }

        public void hideObjectInfoPopup()
        {
            if (myObjectInfoPopup != null)
            {
                // hideNow is called only while the popup is actually active.
                if (myObjectInfoPopup.isActiveDeeply())
                {
                    myObjectInfoPopup.hideNow();
                }
            }
        }

        public AdditionalWindowType getCurrentAdditionalWindowType()
        {
            return myCurrentAdditionalWindowType;
        }

        public void setupAdditionalWindow()
        {
            myMainPanel.setupAdditionalWindow();
        }

        public void setAdditionalWindowType(AdditionalWindowType type)
        {
            // Each known type attaches its window to the panel. Any other value detaches the side
            // window and records NONE.
            switch (type)
            {
                case AdditionalWindowType.PROPERTIES:
                    {
                        myMainPanel.setAdditionalWindow(myPropertiesWindow);
                        myCurrentAdditionalWindowType = AdditionalWindowType.PROPERTIES;
                        break;
                    }
                case AdditionalWindowType.LAYERS:
                    {
                        myMainPanel.setAdditionalWindow(myLayersWindow);
                        myCurrentAdditionalWindowType = AdditionalWindowType.LAYERS;
                        break;
                    }
                case AdditionalWindowType.GLOBALS:
                    {
                        myMainPanel.setAdditionalWindow(myGlobalsWindow);
                        myCurrentAdditionalWindowType = AdditionalWindowType.GLOBALS;
                        break;
                    }
                default:
                    {
                        myMainPanel.setAdditionalWindow(null);
                        myCurrentAdditionalWindowType = AdditionalWindowType.NONE;
                        break;
                    }
            }
            // The requested type is stored, not the resolved one, so an unknown value is saved as
            // given.
            LevelEditorConfig.setInt("LastAdditionalWindowType", (int)type, true);
        }

        public void clearAdditionalWindow()
        {
            myMainPanel.clearAdditionalWindow();
        }

        public void updateTransformProperty()
        {
            // Only refreshed while the side window is visible and the properties window is the
            // current choice.
            if (myMainPanel.isAdditionalWindowVisible == true)
            {
                if (myCurrentAdditionalWindowType == AdditionalWindowType.PROPERTIES)
                {
                    myPropertiesWindow.updateTransformProperty();
                }
            }
        }

        public void updateDescriptorIndicators()
        {
            // Follows the same visibility and type check as updateTransformProperty. It is
            // triggered by sequence-change events.
            if (myMainPanel.isAdditionalWindowVisible == true)
            {
                if (myCurrentAdditionalWindowType == AdditionalWindowType.PROPERTIES)
                {
                    myPropertiesWindow.updateDescriptorIndicators();
                }
            }
        }
    }
}
