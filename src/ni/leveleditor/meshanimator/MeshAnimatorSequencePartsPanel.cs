/*
 * Shows the editor's part names in a dropdown and selects the chosen part in MeshAnimatorEditor.
 * onCreated loads the panel layout into myPanel before calling the base onCreated, then hooks the
 * dropdown. initialize fills the list and preselects the entity's name, doing nothing while the
 * panel is folded.
 */
using ni.ee.components;
using ni.ee;
using ni.game.based;
using ni.ui;
using ni.ui.std;
using UnityEngine.UI;
using ni.game.based.ui;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor.meshanimator
{
  public class MeshAnimatorSequencePartsPanel : EditorPropertiesPanel
  {
    static readonly ni.utils.str.Str str_MeshAnimatorSequencePartsPanelPath = Str.create("Data/Windows/MeshAnimatorSequencePartsPanel");
    private static readonly Str str_MainPartName = Str.create("Main");

    MeshAnimatorEditor myMeshAnimatorEditor;

    DropDownListMesh mySequencePartsList;

    protected override void onCreated()
    {
      myMeshAnimatorEditor = CheatManager.getMeshAnimatorEditor();

      myComponentPanelName = "SequenceParts";
      myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
      myPanel.loadFromFile(str_MeshAnimatorSequencePartsPanelPath);
      addChild(myPanel);

      // myPanel and its name are set before the base onCreated runs.
      base.onCreated();

      mySequencePartsList = getChildByName<DropDownListMesh>("SequencePartsList");
      mySequencePartsList.setOnSelectItemDelegate(() =>
      {
        // The "Main" entry deselects all entities instead of selecting a part.
        if (mySequencePartsList.getSelectedItem() == str_MainPartName)
        {
          myMeshAnimatorEditor.unSelectEntities();
        }
        else
        {
          myMeshAnimatorEditor.selectPart(mySequencePartsList.getSelectedItem());
        } });
    }

    public override void setReadOnly(bool value = true)
    {
      base.setReadOnly(value);
      mySequencePartsList.setReadOnly(value);
    }

    /// <summary>
    /// Returns true on both paths; while folded the list is left as it was.
    /// </summary>
    public bool initialize(ni.ee.Entity entity)
    {
      if (checkIsFolded())
      {
        return true;
      }

      mySequencePartsList.initialize(myMeshAnimatorEditor.getPartNames());
      NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
      mySequencePartsList.setSelectedItem(nameComponent.Name);
      return true;
    }
  }
}
