/*
 * Side window showing properties of the entity selected in the mesh animator editor. onCreated
 * creates three panels (transform, sequence parts and mesh animator component), hidden at first.
 * setupComponents then adds to the show list each panel whose initialize accepts the entity or its
 * MeshAnimator. The panels are rebuilt whenever a panel is folded or unfolded, or when
 * EditorSequencePartSelectedEvent arrives. Editing is locked unless the current frame is a key
 * frame. Dragging clamps the window's X to the camera edges and saves it under the same key the
 * layers window uses.
 */
using UnityEngine;
using ni.events;
using ni.@async;
using ni.screen;
using ni.game.gameresources.events;

using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.leveleditor;

using ni.ui;
using ni.animation.mesh;
using ni.ee.components;
using ni.ee;
using ni.utils;
using ni.utils.str;
using ni.camera;

namespace ni.leveleditor.meshanimator 
{
public class MeshAnimatorEditorPropertiesWindow : EditorComponentsWindow 
{

    private MeshAnimatorEditor myMeshAnimatorEditor;

    private MeshAnimatorSequencePartsPanel myMeshAnimatorSequencePartsPanel;
    private MeshAnimatorComponentPanelMAEditor myMeshAnimatorComponentPanelMAEditor;

    private TransformPropertiesPanel myTransformPropertiesPanel;

    public MeshAnimatorEditorPropertiesWindow ()
    {
    }

    protected override void onCreated()
    {
        base.onCreated();
        
        myMeshAnimatorEditor = CheatManager.getMeshAnimatorEditor();
        // Each panel is created once and parented here but left inactive. setupComponents decides
        // which ones go on the show list.
        myMeshAnimatorSequencePartsPanel = createObject<MeshAnimatorSequencePartsPanel>(null, true);
        addChild(myMeshAnimatorSequencePartsPanel);
        myMeshAnimatorSequencePartsPanel.setActive(false);

        myMeshAnimatorComponentPanelMAEditor = createObject<MeshAnimatorComponentPanelMAEditor>(null, true);
        addChild(myMeshAnimatorComponentPanelMAEditor);
        myMeshAnimatorComponentPanelMAEditor.setActive(false);

        myTransformPropertiesPanel = createObject<TransformPropertiesPanel>(null, true);
        addChild(myTransformPropertiesPanel);
        myTransformPropertiesPanel.setActive(false);

        NIButton copyToClipboardButton = getChildByName<NIButton>("CopyToClipboardButton");
        if (copyToClipboardButton != null)
        {
            copyToClipboardButton.addListener(delegate (NIButtonBase btn)
            {
                TextObjectTMP titleText = getChildByName<TextObjectTMP>("TitleText");
                if (titleText != null)
                {
                    // Copies the title text to the system clipboard through Unity's GUIUtility.
                    GUIUtility.systemCopyBuffer = titleText.getText();
                }
            });
        }

        NIButton layersButton = getChildByName<NIButton>("LayersButton");
        if (layersButton != null)
        {
            layersButton.addListener(delegate (NIButtonBase btn)
            {
                // Switches the main panel's side window over to the layers view and fills it in.
                myMeshAnimatorEditor.mainWindow.setAdditionalWindowType(AdditionalWindowType.LAYERS);
                myMeshAnimatorEditor.mainWindow.setupAdditionalWindow(); 
            });
        }

        listenEvents<FoldPanelEvent>(delegate (FoldPanelEvent evt) { setupComponents(); });
        listenEvents<UnfoldPanelEvent>(delegate (UnfoldPanelEvent evt) { setupComponents(); });
        listenEvents<EditorSequencePartSelectedEvent>(delegate (EditorSequencePartSelectedEvent evt) { setupComponents(); });
    }

    public override void clearProperties()
    {
        base.clearProperties();
        setTextAsIs("TitleText", string.Empty);
    }

    public override void setupComponents()
    {
        base.setupComponents();

        // Resets the base class's myCurrentComponentY to 4.3 before any panel is added.
        myCurrentComponentY = 4.3f;
        Entity entity = CheatManager.getMeshAnimatorEditor().getSelectedEntity();

        MeshAnimator meshAnimator = null;
        if (entity != null)
        {
            // The entity's MeshAnimatorComponent is read directly, and its meshAnimator decides
            // whether the last two panels are offered.
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            meshAnimator = meshAnimatorComponent.meshAnimator;
        }

        // The panels are tried in a fixed order: transform, sequence parts, then component. Each
        // one is added only if its initialize returns true.
        if (entity != null && myTransformPropertiesPanel.initialize(entity))
        {
            addPanelToShowList(myTransformPropertiesPanel);
        }
        // The sequence-parts panel is initialized with the entity, but it is tried only when a
        // MeshAnimator was found.
        if (meshAnimator != null && myMeshAnimatorSequencePartsPanel.initialize(entity))
        {
            addPanelToShowList(myMeshAnimatorSequencePartsPanel);
        }
        if (meshAnimator != null && myMeshAnimatorComponentPanelMAEditor.initialize(meshAnimator))
        {
            addPanelToShowList(myMeshAnimatorComponentPanelMAEditor);
        }

        // Properties can only be edited on a key frame, the same rule the layers window uses.
        setReadOnly(!myMeshAnimatorEditor.isCurrentFrameisKeyFrame());
    }

    /// <summary>
    /// Refreshes only the transform panel's position fields, without rebuilding the other panels.
    /// </summary>
    public void updateTransformProperty()
    {
        if (myTransformPropertiesPanel != null)
        {
            myTransformPropertiesPanel.updatePosition();
        }
    }

    protected override void onDrag(Vector3 delta, Vector3 mouse)
    {
        // Uses only the mouse's world X, clamped between the camera's left and right edges, and
        // saves it so the side window reopens at that X.
        float mouseX = Core.mainCamera.ScreenToWorldPoint(mouse).x;

        if (mouseX > CameraUtils.getRightTopPoint().x)
            mouseX = CameraUtils.getRightTopPoint().x;
        else if (mouseX < CameraUtils.getLeftTopPoint().x)
            mouseX = CameraUtils.getLeftTopPoint().x;

        transform.position = transform.position.SetX(mouseX);
        LevelEditorConfig.setFloat("AdditionalWindowPositionX", mouseX, true);
    }

}
}
