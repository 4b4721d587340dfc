/*
 * Builds and drives the tree of sequences and their cameras for the mesh animator being edited.
 * setupSequenceList rebuilds the tree from the main mesh animator: each sequence gets a top-level
 * SequenceItem, and each of its cameras gets a hidden child item that enters the scroll container
 * only while the parent's dropdown is open. Checkbox listeners keep the selection state consistent
 * between parents, children and the select-all box. Picking a sequence or camera switches the
 * animator and fires EditorMeshAnimatorSequenceChangedEvent.
 */
using System.Collections.Generic;
using ni;
using ni.algo.collection;
using ni.game.based;
using ni.game.based.ui;
using ni.ui.std;
using UnityEngine;

namespace ni.leveleditor.meshanimator
{
  public class MeshAnimatorEditorSequenceWindow : ni.ui.UIWindowBase
  {
    static readonly ni.utils.str.Str strSequenceItemPath = ni.utils.str.Str.create("Data/Windows/MAEditorComponents/SequenceItem");
    static readonly ni.utils.str.Str strCameraItemPath = ni.utils.str.Str.create("Data/Windows/MAEditorComponents/CameraItem");
    static readonly ni.utils.str.Str strNewSequenceName = ni.utils.str.Str.create("newSequence");

    NIButtonMesh myNewSequenceButton;
    public InputFieldObject myNewSequenceNameInputField;
    MeshAnimatorEditor myMeshAnimatorEditor;
    ScrollContainer mySequenceContainer;
    ni.game.based.ui.NICheckbox mySelectAllCheckbox;
    /// <summary>
    /// Holds only the top-level sequence items; camera items live in each item's children list.
    /// </summary>
    List<SequenceItem> mySequenceItems = new List<SequenceItem>();

    protected override void onCreated()
    {
      base.onCreated();
      myMeshAnimatorEditor = CheatManager.getMeshAnimatorEditor();
      mySequenceContainer = getChildByName<ScrollContainer>("SequenceContainerScroll");
      mySelectAllCheckbox = getChildByName<NICheckbox>("SelectAllCheck");

      myNewSequenceButton = getChildByName<NIButtonMesh>("NewSequenceButton");
      // The lambda reads the input field when the button is clicked, so the field can be assigned
      // after the listener is added.
      myNewSequenceButton.addListener((btn) =>
      {
        myMeshAnimatorEditor.addNewSequence(myNewSequenceNameInputField.getText());
      });

      myNewSequenceNameInputField = getChildByName<InputFieldObject>("NewSequenceNameInputField");
      myNewSequenceNameInputField.setText(strNewSequenceName.String);

      myNewSequenceNameInputField.setOnEndEditDelegate(() =>
      {
        // Lowercases the name and strips every character outside a-z and 0-9, so "New Seq-1"
        // becomes "newseq1".
        myNewSequenceNameInputField.setText(System.Text.RegularExpressions.Regex.Replace(myNewSequenceNameInputField.getText().ToLower(), "[^a-z0-9]", string.Empty));
      });
      myNewSequenceNameInputField.setActive(false);
      myNewSequenceNameInputField.setActive(true);
      mySequenceContainer.clear();
    }

    /// <summary>
    /// Returns the live list, so callers see later rebuilds and clears.
    /// </summary>
    public List<SequenceItem> getSequenceItems()
    {
      return mySequenceItems;
    }

    public void setupSequenceList()
    {
      // Destroys the previous items first, so repeated calls never stack duplicate rows.
      clearSequenceList();

      var meshAnimator = myMeshAnimatorEditor.getMainMeshAnimator();

      if (meshAnimator != null)
      {
        var sequences = meshAnimator.getSequences();

        for (int i = 0; i < sequences.size(); ++i)
        {
          SequenceItem sequenceItem = Core.windowManager.createAsControl<SequenceItem>("SequenceListItem");
          sequenceItem.loadFromFile(strSequenceItemPath);
          sequenceItem.setItemText(sequences[i]);
          // Items start selected, matching the select-all box being checked at the end of setup.
          sequenceItem.isSelectChecked = true;
          // Ticking or unticking a sequence pushes the same state onto every camera checkbox under
          // it.
          sequenceItem.getSelectCheckbox().addListener((btn) =>
          {
            bool isChecked = sequenceItem.isSelectChecked;

            List<ScrollTreeItem> cameraItemList = sequenceItem.getChildren();
            for (int j = 0; j < cameraItemList.Count; ++j)
            {
              (cameraItemList[j] as SequenceItem).getSelectCheckbox().setChecked(isChecked);
            }
          });

          // Makes this the only marked sequence by clearing the main flag on every top-level item
          // before setting its own.
          sequenceItem.getMainCheckbox().addListener((btn) =>
          {
            meshAnimator.setSequence(sequenceItem.getItemText(), false);

            for (int j = 0; j < mySequenceItems.Count; ++j)
            {
              mySequenceItems[j].isMainChecked = false;
            }

            sequenceItem.isMainChecked = true;

            Core.eventRouter.fireEvent(new EditorMeshAnimatorSequenceChangedEvent());
          });

          mySequenceItems.Add(sequenceItem);
          mySequenceContainer.addItem(sequenceItem, 0.45f);

          // A null camera array means the sequence gets no child rows.
          AutoArray<ni.animation.mesh.Sequence> cameras = meshAnimator.getSequence(sequences[i]).myCameras;
          if (cameras != null)
          {
            for (int j = 0; j < cameras.size(); ++j)
            {
              SequenceItem cameraItem = Core.windowManager.createAsControl<SequenceItem>("CameraListItem");
              cameraItem.loadFromFile(strCameraItemPath);
              cameraItem.setItemText(ni.utils.str.Str.create(j.ToString()));
              cameraItem.isSelectChecked = true;

              // Camera rows stay hidden until the parent's dropdown expands them.
              cameraItem.setActive(false);

              // The loop variable is shared across iterations, so each closure needs its own copy
              // to keep its camera index.
              int cameraIndex = j;

              cameraItem.getSelectCheckbox().addListener((btn) =>
              {
                bool isChecked = cameraItem.isSelectChecked;

                // Checking a camera always checks its sequence. Unchecking leaves the sequence
                // checked only if some sibling is still checked. With two checked cameras,
                // unchecking camera 0 keeps the parent checked, and unchecking camera 1 as well
                // clears it.
                if (isChecked)
                {
                  sequenceItem.isSelectChecked = true;
                }
                else
                {
                  List<ScrollTreeItem> sequenceItemList = sequenceItem.getChildren();
                  for (int k = 0; k < sequenceItemList.Count; ++k)
                  {
                    isChecked = isChecked || (sequenceItemList[k] as SequenceItem).isSelectChecked;
                  }
                  sequenceItem.isSelectChecked = isChecked;
                }
              });

              cameraItem.getMainCheckbox().addListener((btn) =>
              {
                // The camera index is set before the sequence is switched. Then the main mark is
                // cleared on every sequence and on this sequence's cameras, and set on this
                // sequence and this camera.
                meshAnimator.setCameraIndex(cameraIndex);
                meshAnimator.setSequence(sequenceItem.getItemText());
                for (int k = 0; k < mySequenceItems.Count; ++k)
                {
                  mySequenceItems[k].isMainChecked = false;
                }

                sequenceItem.isMainChecked = true;
                List<ScrollTreeItem> sequenceItemList = sequenceItem.getChildren();
                for (int k = 0; k < sequenceItemList.Count; ++k)
                {
                  (sequenceItemList[k] as SequenceItem).isMainChecked = false;
                }

                cameraItem.isMainChecked = true;
                Core.eventRouter.fireEvent(new EditorMeshAnimatorSequenceChangedEvent());
              });

              sequenceItem.addChild(cameraItem);

            }
          }

          // Expanding inserts the children just below the sequence row, using a position computed
          // once before the loop. Collapsing removes them from the container, but they stay
          // children of the item so they can be reinserted.
          sequenceItem.getDropdownCheckbox().addListener((btn) =>
          {
            bool isChecked = sequenceItem.isDropChecked;
            List<ScrollTreeItem> items = sequenceItem.getChildren();

            if (isChecked)
            {
              int pos = mySequenceContainer.getItemIndex(sequenceItem) + 1;
              for (int j = items.Count - 1; j >= 0; --j)
              {
                mySequenceContainer.insertAfter(pos, items[j], 0.45f);
              }
            }
            else
            {
              for (int j = 0; j < items.Count; ++j)
              {
                mySequenceContainer.removeItem(items[j]);
              }
            }
          });

        }

        mySelectAllCheckbox.setChecked(true);
        // Writes isSelectChecked directly on every sequence and camera item rather than going
        // through their checkboxes.
        mySelectAllCheckbox.addListener((btn) =>
        {
          bool isChecked = mySelectAllCheckbox.isChecked();
          for (int i = 0; i < mySequenceItems.Count; ++i)
          {
            mySequenceItems[i].isSelectChecked = isChecked;
            List<ScrollTreeItem> sequenceItemList = mySequenceItems[i].getChildren();
            for (int j = 0; j < sequenceItemList.Count; ++j)
            {
              (sequenceItemList[j] as SequenceItem).isSelectChecked = isChecked;
            }
          }
        });
      }
    }

    /// <summary>
    /// Empties the container, then destroys each camera child and each sequence item before
    /// dropping the list.
    /// </summary>
    public void clearSequenceList()
    {
      mySequenceContainer.clear();

      for (int i = 0; i < mySequenceItems.Count; ++i)
      {
        List<ScrollTreeItem> sequenceItemList = mySequenceItems[i].getChildren();
        for (int j = 0; j < sequenceItemList.Count; ++j)
        {
          sequenceItemList[j].destroy();
        }
        sequenceItemList.Clear();
        mySequenceItems[i].destroy();
      }
      mySequenceItems.Clear();
    }
  }
}
