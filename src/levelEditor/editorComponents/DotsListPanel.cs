/*
 * Lists the selected entity's dots in a dropdown and keeps the dropdown and the level editor's dot
 * selection in step in both directions. Item 0 is a fixed prompt, so dot i sits at item i + 1.
 * Picking a dot item selects that dot, picking the prompt reselects the entity, and a
 * DotSelectedEvent moves the dropdown to the matching item.
 */
using ni.ee.components;
using ni.game.based.ui;
using ni.game.spots;
using ni.utils.str;
using ni.events;
using System.Collections.Generic;

namespace ni.leveleditor
{
    public class DotsListPanel : EditorPropertiesPanel
    {
        static readonly Str strEditorDotsListPanel = Str.create("Data/windows/EditorDotsListPanel");
        static readonly Str str_SelectDot = Str.create("<< Select dot >>");
        LevelEditorObjectsDropDownList myDropdownList;
        List<Dot> myDots;

        public DotsListPanel()
        {
        }

        protected override void onCreated()
        {
            // The component name and myPanel must be set before base.onCreated. It uses the name
            // for the fold state and reads myPanel's size for the folded panel's width.
            myComponentPanelName = "DotsComponent";
            myPanel = Core.windowManager.createAsControl<ni.ui.UIWindowBaseObject>("DotsListPanel");
            myPanel.loadFromFile(strEditorDotsListPanel);
            addChild(myPanel);

            base.onCreated();
            myDropdownList = getChildByName<LevelEditorObjectsDropDownList>("DotsList");
            myDropdownList.setOnSelectItemDelegate(() =>
            {
                ni.ee.VersionedEntity selEntity = CheatManager.getLevelEditor().getSelectedEntity();
                if (selEntity != null)
                {
                    int selectedItemIndex = myDropdownList.getSelectedItemIndex();
                    if (selectedItemIndex > 0)
                    {
                        Dot dot = myDots[selectedItemIndex - 1];
                        CheatManager.getLevelEditor().selectDot(dot);
                    }
                    else
                    {
                        CheatManager.getLevelEditor().reSelectEntity(selEntity);
                    }
                }
            });

            listenEvents(((DotSelectedEvent evt) =>
            {
                if (myDots != null)
                {
                    int ind = myDots.IndexOf(evt.dot);
                    // A dot that is not in the current list, or an event arriving before
                    // initialize has set myDots, leaves the dropdown untouched.
                    if (ind != -1)
                    {
                        myDropdownList.setSelectedItemIndex(ind + 1);
                    }
                }
            }), false);
        }

        public void initialize(List<Dot> dots)
        {
            // While the panel is folded, the list is not rebuilt and myDots keeps its previous
            // value.
            if (checkIsFolded())
            {
                return;
            }
            myDots = dots;
            List<Str> list = new List<Str>();
            list.Add(str_SelectDot);
            for (int i = 0; i < dots.Count; i++)
            {
                // Label example: myData Gate, hidden in the editor, id 7 gives "Gate (hidden)
                // id#7".
                list.Add(Str.create(dots[i].myData + (dots[i].myIsVisibleInEditor ? string.Empty : " (hidden)") + " id#" + dots[i].myId));
            }
            myDropdownList.initialize(list);

            Dot dot = CheatManager.getLevelEditor().mySelectedDot;
            if (dot != null)
            {
                int ind = myDots.IndexOf(dot);
                if (ind != -1)
                {
                    myDropdownList.setSelectedItemIndex(ind + 1);
                }
            }
            else
            {
                myDropdownList.setSelectedItemIndex(0);
            }
        }
    }
}
