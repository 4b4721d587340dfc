/*
 * Hosts the mesh animator editor. On creation it registers itself as the editor's main window and
 * opens the main, properties, layers and sequence windows, placing the properties and sequence
 * windows side by side. It then builds a timeline panel whose delegates route play, pause, frame,
 * keyframe and last-frame actions to MeshAnimatorEditor. A per-frame listener mirrors the
 * animator's current frame back onto the timeline. Sequence-change events rebuild the timeline,
 * and closing or switching objects goes through confirmation windows while an object is being
 * edited.
 */
using ni.camera;
using ni.core;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.@async;
using ni.ui;

using UnityEngine;
using ni.ui.std;
using ni.ui.std.timeline;
using ni;

namespace ni.leveleditor.meshanimator
{
  public class MeshAnimatorEditorWindow : ni.ui.UIWindowBase
  {
    public static readonly ni.utils.str.Str strName = ni.utils.str.Str.create("MeshAnimatorEditorWindow");
    public static readonly ni.utils.str.Str strTimeLineWindowPath = ni.utils.str.Str.create("Data/Windows/MAEditorComponents/EditorTimelineWindow");

    /// <summary>
    /// Changed only by setAdditionalWindowType; until then it keeps the enum's default value.
    /// </summary>
    AdditionalWindowType myCurrentAdditionalWindowType;
    BaseObject myCanvas;
    MeshAnimatorEditor myMeshAnimatorEditor;
    public MeshAnimatorEditorMainPanel myMainPanel;
    MeshAnimatorEditorPropertiesWindow myPropertiesWindow;
    MeshAnimatorEditorLayersWindow myLayersWindow;
    MeshAnimatorEditorSequenceWindow mySequenceWindow;
    ni.ui.std.timeline.TimelinePanel myTimeLinePanel;

    /// <summary>
    /// Created and registered with the job processor once, on the first setupTimelinePanel call
    /// that builds a panel.
    /// </summary>
    FrameListener myFrameListener;

    public ni.ui.std.timeline.TimelinePanel timelinepanel
    {
      get
      {
        return myTimeLinePanel;
      }      
      set
      {
        myTimeLinePanel = value;
      }
    }

    protected override void onCreated()
    {
      base.onCreated();

      myMeshAnimatorEditor = CheatManager.getMeshAnimatorEditor();
      // The back-reference is used by the timeline's play delegate to clear the additional window.
      myMeshAnimatorEditor.mainWindow = this;

      myCanvas = BaseObject.createObject<BaseObject>();
      myCanvas.name = "ObjectEditorCanvas";
      myCanvas.transform.SetZ(900);
      addChild(myCanvas);

      myMainPanel = Core.windowManager.openWindow<MeshAnimatorEditorMainPanel>(ni.utils.str.Str.create("Data/Windows/MAEditorComponents/MeshAnimatorEditorMainPanel"), ni.ui.WindowType.Undefined);
      myMainPanel.setMainWindow(this);

      myPropertiesWindow = Core.windowManager.openWindow<MeshAnimatorEditorPropertiesWindow>(ni.utils.str.Str.create("Data/Windows/MAEditorComponents/MeshAnimatorEditorPropertiesWindow"), ni.ui.WindowType.Undefined);
      myLayersWindow = Core.windowManager.openWindow<MeshAnimatorEditorLayersWindow>(ni.utils.str.Str.create("Data/Windows/MAEditorComponents/MeshAnimatorEditorLayersWindow"), ni.ui.WindowType.Undefined);
      // The layers window is opened but hidden; setAdditionalWindowType(LAYERS) brings it in.
      myLayersWindow.hideNow();
      mySequenceWindow = Core.windowManager.openWindow<MeshAnimatorEditorSequenceWindow>(ni.utils.str.Str.create("Data/Windows/MAEditorComponents/MeshAnimatorEditorSequenceWindow"), ni.ui.WindowType.Undefined);

      myMainPanel.setAdditionalWindow(myPropertiesWindow);

      // Defaults to the screen's top-right x minus half the properties window width. The sequence
      // window then sits one of its own widths further left: with x 10 and a sequence width of 3
      // it goes to 7. The value is written back to the config below so it persists.
      float propertyWindowPositionX = LevelEditorConfig.getFloat("AdditionalWindowPositionX", CameraUtils.getRightTopPoint().x - myPropertiesWindow.getWindowSize().x / 2);
      myPropertiesWindow.transform.position = myPropertiesWindow.transform.position.SetX(propertyWindowPositionX);
      mySequenceWindow.transform.position = mySequenceWindow.transform.position.SetX(propertyWindowPositionX - mySequenceWindow.getWindowSize().x);

      setupTimelinePanel();

      LevelEditorConfig.setFloat("AdditionalWindowPositionX", propertyWindowPositionX);

      // These buttons are optional on the main panel, so each listener is attached only if the
      // button exists.
      if (myMainPanel.myExitButton != null)
      {
        myMainPanel.myExitButton.addListener((btn) =>
        {
          closeEditor();
        });
      }

      // Adding an object opens it for editing only in objects mode.
      listenEvents<EditorAddObjectEvent>((evt) =>
      {
        if (evt.isObjectsMode)
        {
          openToEditWithConfirmationWindow(evt.objectType);
        }
      }, false);

      if (myMainPanel.mySaveButton != null)
      {
        myMainPanel.mySaveButton.addListener((btn) =>
        {
          myMeshAnimatorEditor.saveObject(myMainPanel.myNewObjectNameInputField.getText());
        });
      }

      if (myMainPanel.myTimelineButton != null)
      {
        myMainPanel.myTimelineButton.addListener((btn) =>
        {
          if (myTimeLinePanel.gameObject.activeInHierarchy)
          {
            myTimeLinePanel.gameObject.SetActive(false);
          }
          else
          {
            myTimeLinePanel.gameObject.SetActive(true);
          }
        });
      }      

      // A left click away from the main panel, made while a control is pressed on a keyframe, adds
      // an object of the selected type. The object is keyed into every sequence at the active
      // frame and the layers list is rebuilt. This relies on the new entity carrying
      // MeshAnimatorComponent and NameComponent.
      listenEvents((MouseClickEvent evt) =>
      {
        if (evt.isLeftButtonClick)
        {
          if (!myMainPanel.isMouseHovered() && Core.windowManager.isAnyControlPressed())
          {
            if (myMeshAnimatorEditor.isCurrentFrameisKeyFrame())
            {
              ni.utils.str.Str selectedObject = myMainPanel.getSelectedObjectType();
              Entity entity = myMeshAnimatorEditor.addObject(selectedObject, selectedObject, true);

              MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
              NameComponent NameComponent = entity.getComponent<NameComponent>(NameComponent.index);
              myMeshAnimatorEditor.addPartKeyFrameToAllSequences(NameComponent.Name, meshAnimatorComponent.meshAnimator, myMeshAnimatorEditor.activeFrameIndex);

              myLayersWindow.setupLayerPartList();
            }
          }
        }
      });      

      // Escape goes through the same save prompt as the exit button.
      listenEvents((KeyDownEvent evt) =>
      {
        switch (evt.myKeyCode)
        {
          case KeyCode.Escape:
            {
              closeEditor();
            }
            break;
        }
      });

      listenEvents((EditorCreateObjectEvent evt) =>
      {
        openToEditWithConfirmationWindow(evt.objectType);
      });

      // Raised by the sequence window when a sequence or camera is picked.
      listenEvents((EditorMeshAnimatorSequenceChangedEvent evt) =>
      {
        resetTimelinePanel();
      });

      addDestroyHandler(()=>
      {
      });
    }

    /// <summary>
    /// Builds the panel on demand, then redraws it for the current sequence: each keyframe is
    /// marked and the last frame is set to frame count minus one. For 60 frames that is 59. Nothing
    /// is marked when the sequence has no keyframe array.
    /// </summary>
    public void resetTimelinePanel()
    {
      if (myTimeLinePanel == null)
      {
        setupTimelinePanel();
      }
      myTimeLinePanel.reset();
      var meshAnimator = myMeshAnimatorEditor.getMainMeshAnimator();
      if (meshAnimator != null)
      {
        var sequence = meshAnimator.getCurrentSequence();
        if (sequence.myKeyFrames != null)
        {
          for (int i = 0; i < sequence.myKeyFrames.size(); ++i)
          {
            var kf = sequence.myKeyFrames[i];
            myTimeLinePanel.getTimelineGrid().setKeyFrame(kf.myFrame);
          }

          myTimeLinePanel.getTimelineGrid().setLastFrame(meshAnimator.getCurrentSequenceFrameCount() - 1);
        }
      }
    }

    /// <summary>
    /// The first call creates the panel on the shared UI canvas, centered horizontally and raised
    /// by its own height. A 1200-wide panel on a 1920-wide canvas gets x = 360. Later calls only
    /// reset it. The delegates are rebound on every call.
    /// </summary>
    public void setupTimelinePanel()
    {
      if (myTimeLinePanel == null)
      {
        GameObject canvas = UIHelper.getOrCreateCanvas();
        RectTransform rectTransform = canvas.GetComponent<RectTransform>();
        myTimeLinePanel = TimelinePanel.create();
        canvas.AddChild(myTimeLinePanel.gameObject);
        RectTransform timelineRectTransform = myTimeLinePanel.getRectTransform();
        timelineRectTransform.position = new Vector3(0.5f * (rectTransform.rect.width - timelineRectTransform.rect.width), timelineRectTransform.rect.height, 0);

        if (myFrameListener == null)
        {
          // Updates the timeline cursor and active frame only when the animator's frame differs,
          // so playback shows on the grid without rewriting it every frame.
          myFrameListener = new FrameListener((elapsed) =>
          {
            var meshAnimator = myMeshAnimatorEditor.getMainMeshAnimator();
            if (meshAnimator != null)
            {
              int sequenceFrame = meshAnimator.getCurrentSequenceFrame();
              if (sequenceFrame != myMeshAnimatorEditor.activeFrameIndex)
              {
                myTimeLinePanel.getTimelineGrid().setCurrentFrame(sequenceFrame);
                myMeshAnimatorEditor.activeFrameIndex = sequenceFrame;
              }
            }
          });

          Core.jobProcessor.addFramesListener(myFrameListener);
        }
      }
      else
      {
        myTimeLinePanel.reset();
      }

      // Play commits the current keyframe edits, deselects entities and clears the additional
      // window before unpausing. Pause commits the edits, then pauses.
      myTimeLinePanel.setDelegates(
        () =>
        {
          var meshAnimator = myMeshAnimatorEditor.getMainMeshAnimator();

          if (meshAnimator != null)
          {
            myMeshAnimatorEditor.updateCurrentKeyFrame();

            myMeshAnimatorEditor.unSelectEntities();
            myMeshAnimatorEditor.mainWindow.clearAdditionalWindow();
            meshAnimator.Pause = false;
            meshAnimator.play();
          }
        },
        () =>
        {
          var meshAnimator = myMeshAnimatorEditor.getMainMeshAnimator();
          if (meshAnimator != null)
          {
            myMeshAnimatorEditor.updateCurrentKeyFrame();
            meshAnimator.Pause = true;
          }
        });

      myTimeLinePanel.getTimelineGrid().setCurrentFrameDelegate((frameNumber) =>
      {
        myMeshAnimatorEditor.setActiveFrame(frameNumber);
      });

      myTimeLinePanel.getTimelineGrid().setKeyFrameDelegate((frameNumber) =>
      {
        myMeshAnimatorEditor.setKeyFrame(frameNumber);
      },
      (frameNumber) =>
      {
        myMeshAnimatorEditor.removeKeyFrame(frameNumber);
      });

      // Turns the last frame into a frame count, the inverse of resetTimelinePanel. A last frame
      // of 29 gives 30 frames, after which the sequence's keyframes are reset.
      myTimeLinePanel.getTimelineGrid().setLastFrameDelegate((frameNumber) =>
      {
        var meshAnimator = myMeshAnimatorEditor.getMainMeshAnimator();
        if (meshAnimator != null)
        {
          var sequence = meshAnimator.getCurrentSequence();
          sequence.myFramesCountForComposite = frameNumber + 1;
          meshAnimator._resetKeyFrames(sequence);
        }
      });
    }
    /// <summary>
    /// While an object is being edited, the prompt asks whether to save. Confirming saves under the
    /// name in the input field and closes; the closed delegate closes without saving.
    /// </summary>
    private void closeEditor()
    {
      if (myMeshAnimatorEditor.isEditing())
      {
        ConfirmationWindowMesh confirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(ni.utils.str.Str.create(SystemConstants.ConfirmationWindowPath), ni.ui.WindowType.System);
        confirmationWindow.setFirstText("Сохранить объект?");
        confirmationWindow.setActionButtonText("Да");
        confirmationWindow.setCancelButtonText("Нет");
        confirmationWindow.setActionDelegate(() =>
        {
          myMeshAnimatorEditor.saveObject(myMainPanel.myNewObjectNameInputField.getText());
          myMeshAnimatorEditor.closeEditor();
        });
        confirmationWindow.setClosedDelegate(() =>
        {
          myMeshAnimatorEditor.closeEditor();
        });
      }
      else
      {
        myMeshAnimatorEditor.closeEditor();
      }
    }

    /// <summary>
    /// This is a two-step prompt: first whether to leave the current object, then whether to save
    /// it. Cancelling the first prompt leaves the current object open.
    /// </summary>
    private void openToEditWithConfirmationWindow(ni.utils.str.Str meshAnimatorName)
    {
      if (myMeshAnimatorEditor.isEditing())
      {
        ConfirmationWindowMesh endEditingConfirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(ni.utils.str.Str.create(SystemConstants.ConfirmationWindowPath), ni.ui.WindowType.System);
        endEditingConfirmationWindow.setFirstText("Выйти из редактирования данного объекта?");
        endEditingConfirmationWindow.setActionButtonText("Да");
        endEditingConfirmationWindow.setCancelButtonText("Отмена");
        endEditingConfirmationWindow.setActionDelegate(() =>
        {
          endEditingConfirmationWindow.destroy();
          ConfirmationWindowMesh saveChangesConfirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(ni.utils.str.Str.create(SystemConstants.ConfirmationWindowPath),ni.ui.WindowType.System);
          saveChangesConfirmationWindow.setFirstText("Сохранить объект?");
          saveChangesConfirmationWindow.setActionButtonText("Да");
          saveChangesConfirmationWindow.setCancelButtonText("Нет");
          // The name is read before openToEdit runs, so the save uses the name shown when the
          // prompt appeared.
          string oldName = myMainPanel.myNewObjectNameInputField.getText();
          saveChangesConfirmationWindow.setActionDelegate(() =>
          {
            myMeshAnimatorEditor.saveObject(oldName);
            myMeshAnimatorEditor.openToEdit(meshAnimatorName);
            saveChangesConfirmationWindow.destroy();
          });
          saveChangesConfirmationWindow.setClosedDelegate(() =>
          {
            myMeshAnimatorEditor.openToEdit(meshAnimatorName);
          });
        });
        endEditingConfirmationWindow.setClosedDelegate(() =>
        {
        });
      }
      else
      {
        myMeshAnimatorEditor.openToEdit(meshAnimatorName);
      }
    }

    public void setObjectsMode(bool value)
    {
      myMainPanel.setObjectsMode(value);
    }

    public void setCurrentObjectName(string name)
    {
      myMainPanel.myNewObjectNameInputField.setText(name);
    }

    public void updateTransformProperty()
    {
      if (myMainPanel.isAdditionalWindowVisible)
      {
        myPropertiesWindow.updateTransformProperty();
      }      
    }

    public void setupAdditionalWindow()
    {
      myMainPanel.setupAdditionalWindow();
    }

    public void clearAdditionalWindow()
    {
      myMainPanel.clearAdditionalWindow();
    }

    public AdditionalWindowType getCurrentAdditionalWindowType()
    {
      return myCurrentAdditionalWindowType;
    }

    /// <summary>
    /// NONE and any unlisted value clear the additional window. The passed value is saved to the
    /// config as an int.
    /// </summary>
    public void setAdditionalWindowType(AdditionalWindowType type)
    {
      switch (type)
      {
        case AdditionalWindowType.PROPERTIES:
          {
            myMainPanel.setAdditionalWindow(myPropertiesWindow);
            myCurrentAdditionalWindowType = AdditionalWindowType.PROPERTIES;
          }
          break;
        case AdditionalWindowType.LAYERS:
          {
            myMainPanel.setAdditionalWindow(myLayersWindow);
            myCurrentAdditionalWindowType = AdditionalWindowType.LAYERS;
          }
          break;
        default:
          {
            myMainPanel.setAdditionalWindow(null);
            myCurrentAdditionalWindowType = AdditionalWindowType.NONE;
          }
          break;
      }
      LevelEditorConfig.setInt("LastAdditionalWindowType", (int)type);
    }

    public BaseObject getCanvas()
    {
      return myCanvas;
    }

    public MeshAnimatorEditorSequenceWindow getSequenceWindow()
    {
      return mySequenceWindow;
    }

    public MeshAnimatorEditorLayersWindow getLayersWindow()
    {
      return myLayersWindow;
    }

    /// <summary>
    /// Requires the timeline panel to exist, that is, setupTimelinePanel has run.
    /// </summary>
    public bool isKeyFrame(int activeFrameIndex)
    {
      return myTimeLinePanel.getTimelineGrid().isKeyFrame(activeFrameIndex);
    }
  }
}
