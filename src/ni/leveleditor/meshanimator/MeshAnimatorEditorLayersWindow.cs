/*
 * Side window for the mesh animator editor that lists the current object's parts as rows, one
 * LayerPartItem per part name. Each row's checkbox selects that part's entity, with only one row
 * checked at a time. The up and down buttons swap a row with its neighbour, then ask the editor to
 * update part Z order. setupLayerPartList rebuilds everything from the editor's part names and
 * must run after onCreated, which fetches the editor and the scroll container. The rows are
 * read-only unless the editor's current frame is a key frame. Dragging moves the window
 * horizontally within the camera's left and right edges and saves its X position.
 */
using UnityEngine;
using System.Collections.Generic;
using ni.leveleditor;
using ni.utils;
using ni.game.based.ui;
using ni.ui;
using ni.ee;
using ni.utils.str;
using ni.screen;
using ni.events;
using ni.@async;
using ni.camera;

namespace ni.leveleditor.meshanimator {

public class MeshAnimatorEditorLayersWindow : EditorComponentsWindow 
{

    /// <summary>
    /// Editor obtained from CheatManager in onCreated; it supplies part names and entities and
    /// receives selection and Z-order requests.
    /// </summary>
    private MeshAnimatorEditor myMeshAnimatorEditor;

    private ScrollContainer myLayerPartContainer;
    /// <summary>
    /// A part with this exact name gets no up or down buttons.
    /// </summary>
    private static readonly Str str_MainPartName = Str.create("Main");
    private static readonly Str str_LayerPartItemPath = Str.create("Data/Windows/MAEditorComponents/LayerPartItem");
    /// <summary>
    /// Kept in the same order as the rows in the container and as the captured partNames list, so
    /// one index refers to the same part in all three.
    /// </summary>
    private List<LayerPartItem> myLayerPartItems = new List<LayerPartItem>();

    public MeshAnimatorEditorLayersWindow()
    {
    }

    protected override void onCreated()
    {
        base.onCreated();

        myMeshAnimatorEditor = CheatManager.getMeshAnimatorEditor();

        // The Properties button swaps the editor's side window over to the properties view and
        // fills it in.
        NIButton propertiesButton = getChildByName<NIButton>("PropertiesButton");
        if (propertiesButton != null)
        {
            propertiesButton.addListener(delegate(NIButtonBase btn)
            {
                myMeshAnimatorEditor.mainWindow.setAdditionalWindowType(AdditionalWindowType.PROPERTIES);
                myMeshAnimatorEditor.mainWindow.setupAdditionalWindow(); 
            });
        }

        myLayerPartContainer = getChildByName<ScrollContainer>("LayerPartContainerScroll");
        myLayerPartContainer.clear();
    }

    public override void setReadOnly(bool value = true)
    {
        base.setReadOnly(value);
        // Passes the flag on to each row so that its checkbox and buttons follow the window's
        // state.
        for (int i = 0; i < myLayerPartItems.Count; i++)
            myLayerPartItems[i].setReadOnly(value);
    }

    public void setupLayerPartList()
    {
        // Destroys the old rows first, so calling this again rebuilds the list from scratch
        // instead of adding rows twice.
        clearLayerPartList();

        List<Str> partNames = myMeshAnimatorEditor.getPartNames();
        
        for (int i = 0; i < partNames.Count; i++)
        {
            // ent and item are declared inside the loop body, so each row's listeners capture that
            // row's own entity and item.
            VersionedEntity ent = myMeshAnimatorEditor.getPart(partNames[i]);
            LayerPartItem item = Core.windowManager.createAsControl<LayerPartItem>("LayerPartItem");
            item.loadFromFile(str_LayerPartItemPath);
            item.setItemText(partNames[i]);
            item.getMainCheckbox().addListener(delegate (NIButtonBase btn)
            {
                // The checkbox acts as a radio button: every row is unchecked, then only the
                // clicked row is checked and its entity is selected.
                for (int j = 0; j < myLayerPartItems.Count; j++)
                    myLayerPartItems[j].isMainChecked = false;
                
                item.isMainChecked = true;

                myMeshAnimatorEditor.selectEntity(ent, true);
            });
            if (partNames[i].Equals(str_MainPartName))
            {
                item.getButtonDown().setActive(false);
                item.getButtonUp().setActive(false);
            }
            else
            {
                item.getButtonDown().addListener(delegate (NIButtonBase btn)
                {
                    // Down swaps a row with the next one. For rows [A,B,C], Down on B (index 1)
                    // passes the check 1 < 2 and gives [A,C,B], and the names are swapped in the
                    // same way.
                    int itemIndex = myLayerPartItems.IndexOf(item);
                    if (myLayerPartItems.IndexOf(item) < myLayerPartItems.Count - 1)
                    {
                        int swapIndex = itemIndex + 1;
                        LayerPartItem itemSwap = myLayerPartItems[swapIndex];

                        myLayerPartItems[swapIndex] = item;
                        myLayerPartItems[itemIndex] = itemSwap;

                        // Swapping the names keeps partNames parallel to myLayerPartItems, so
                        // later swaps still match by index.
                        Str strSwap = partNames[swapIndex];
                        partNames[swapIndex] = partNames[itemIndex];
                        partNames[itemIndex] = strSwap;

                        myMeshAnimatorEditor.updatePartsZ();

                        // Only re-adds the existing rows in their new order. The rows are not
                        // destroyed, so their listeners and checked state carry over.
                        resetContainer();
                    }
                });
                item.getButtonUp().addListener(delegate (NIButtonBase btn)
                {
                    // Up is the mirror of Down. It only acts when the row is not already at index
                    // 0 and swaps the row with the previous one.
                    int itemIndex = myLayerPartItems.IndexOf(item);
                    if (myLayerPartItems.IndexOf(item) > 0)
                    {
                        int swapIndex = itemIndex - 1;
                        LayerPartItem itemSwap = myLayerPartItems[swapIndex];

                        myLayerPartItems[swapIndex] = item;
                        myLayerPartItems[itemIndex] = itemSwap;

                        Str strSwap = partNames[swapIndex];
                        partNames[swapIndex] = partNames[itemIndex];
                        partNames[itemIndex] = strSwap;

                        myMeshAnimatorEditor.updatePartsZ();

                        resetContainer();
                    }
                });
            }

            myLayerPartItems.Add(item);
            myLayerPartContainer.addItem(item, 0.45f);
        }

        // Rows can only be edited when the editor's current frame is a key frame.
        setReadOnly(!myMeshAnimatorEditor.isCurrentFrameisKeyFrame());
    }

    /// <summary>
    /// Empties the container and adds the rows back in myLayerPartItems order, using the same 0.45
    /// value as setupLayerPartList.
    /// </summary>
    private void resetContainer()
    {
        myLayerPartContainer.clear();
        for (int i = 0; i < myLayerPartItems.Count; i++)
            myLayerPartContainer.addItem(myLayerPartItems[i], 0.45f);
    }

    /// <summary>
    /// Reordering is done by a full rebuild from the editor's current part names.
    /// </summary>
    public void updateItemOrder()
    {
        setupLayerPartList();
    }

    public void clearLayerPartList()
    {
        myLayerPartContainer.clear();
        for (int i = 0; i < myLayerPartItems.Count; i++)
            myLayerPartItems[i].destroy();

        myLayerPartItems.Clear();
    }

    protected override void onDrag(Vector3 delta, Vector3 mouse)
    {
        // Only the mouse's world X is used. The window's Y stays where it is.
        float mouseX = Core.mainCamera.ScreenToWorldPoint(mouse).x;

        if (mouseX > CameraUtils.getRightTopPoint().x)
            mouseX = CameraUtils.getRightTopPoint().x;
        else if (mouseX < CameraUtils.getLeftTopPoint().x)
            mouseX = CameraUtils.getLeftTopPoint().x;

        transform.position = transform.position.SetX(mouseX);
        // The same key is read by the main panel when it places a side window, so a new side
        // window opens where this one was left.
        LevelEditorConfig.setFloat("AdditionalWindowPositionX", mouseX, true);
    }
}
}
