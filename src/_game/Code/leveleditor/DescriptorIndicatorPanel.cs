/*
 * Shows, for the entity selected in the level editor, whether game object descriptors exist at
 * three levels of detail: the animator name, the animator plus its current sequence, and that
 * sequence plus the entity's name. onCreated loads the panel layout and finds the three indicator
 * objects. initialize then looks up each descriptor key and updates the matching indicator.
 * onCreated must run before initialize, because initialize uses the indicator fields it sets.
 */
using UnityEngine;
using ni.ee.components;
using ni.utils.str;
using ni.game.based;
using ni.game.logic;
using ni.utils;
using ni.io.file;

namespace ni.leveleditor
{
    public class DescriptorIndicatorPanel : EditorPropertiesPanel
    {
        /// <summary>
        /// Layout file that onCreated loads into the panel window; the three indicator children
        /// below are found by name inside it.
        /// </summary>
        static readonly Str strEditorDescriptorIndicatorPanelPath = Str.create("Data/Windows/EditorDescriptorIndicatorPanel");
        /// <summary>
        /// Indicator for the key made of the animator name alone; the next two fields cover the
        /// sequence key and the object-name key.
        /// </summary>
        private MeshAnimatorObject myDescriptorIndicatorName;
        private MeshAnimatorObject myDescriptorIndicatorSequence;
        private MeshAnimatorObject myDescriptorIndicatorObjName;

        public DescriptorIndicatorPanel()
        {
        }

        /// <summary>
        /// Creates the window, loads its layout and attaches it before calling getChildByName. The
        /// indicators only exist as children once the layout is loaded and added.
        /// </summary>
        protected override void onCreated()
        {
            myPanel = Core.windowManager.createAsControl<ni.ui.UIWindowBaseObject>("DescriptorIndicatorPanel");
            myPanel.loadFromFile(strEditorDescriptorIndicatorPanelPath);
            addChild(myPanel);
            myDescriptorIndicatorName = getChildByName<MeshAnimatorObject>("DescriptorIndicatorName");
            myDescriptorIndicatorSequence = getChildByName<MeshAnimatorObject>("DescriptorIndicatorSequence");
            myDescriptorIndicatorObjName = getChildByName<MeshAnimatorObject>("DescriptorIndicatorObjName");
        }

        public void initialize()
        {
            ni.ee.Entity selEntity = CheatManager.getLevelEditor().getSelectedEntity();
            // With nothing selected, it logs an error and returns, leaving every indicator as it
            // was.
            if (selEntity == null)
            {
                Debug.LogError("Error in DescriptorIndicatorPanel init: Selected Entity is null");
                return;
            }
            MeshAnimatorComponent meshAnimatorComp = selEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            // An entity without a mesh animator returns quietly, so the indicators keep their
            // previous state.
            if (meshAnimatorComp == null)
            {
                return;
            }

            NameComponent objNameComp = CheatManager.getLevelEditor().getSelectedEntity().getComponent<NameComponent>(NameComponent.index); // hack!

            Str animatorName = meshAnimatorComp.meshAnimator.getName();
            // Example: animator "Door" playing sequence "Open" on an object named "D1" gives
            // "Door#Open" here and "Door#Open$D1" on the next line.
            string sequenceName = animatorName.String + "#" + meshAnimatorComp.meshAnimator.getCurrentSequenceName();
            string objName = sequenceName + "$" + objNameComp.Name;

            // If the full key "Door#Open$D1" has no descriptor, it falls back to "Door$D1", which
            // skips the sequence part.
            GameObjectDescriptor descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create(objName)) ?? Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create(animatorName.String + "$" + objNameComp.Name));
            if (descriptor != null)
            {
                // A found descriptor gets a positive 99.7 hue value, while a missing one gets the
                // negated value. A collider is added so the click listener can fire, and the click
                // opens the descriptor's .txt file under Application.dataPath.
                myDescriptorIndicatorObjName.myMeshAnimator.setHSBA(new Vector4(99.7f, 0, 0, 1));
                myDescriptorIndicatorObjName.myMeshAnimator.addCollider();
                string file = Core.getBootManager().getGameDataModel().getGameObjectDescriptorFileName(descriptor);
                myDescriptorIndicatorObjName.myMeshAnimator.setLBClickListener(() =>
                {
                    FileUtils.showInExplorer(Application.dataPath + "/" + file + ".txt");
                });
            }
            else
            {
                // Removing the collider stops the indicator from taking clicks while no descriptor
                // exists.
                myDescriptorIndicatorObjName.myMeshAnimator.setHSBA(new Vector4(-99.7f, 0, 0, 1));
                myDescriptorIndicatorObjName.myMeshAnimator.removeCollider();
            }

            // Reuses descriptor for the sequence-level key, for example "Door#Open".
            descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create(sequenceName));
            if (descriptor != null)
            {
                myDescriptorIndicatorSequence.myMeshAnimator.setHSBA(new Vector4(99.7f, 0, 0, 1));
                myDescriptorIndicatorSequence.myMeshAnimator.addCollider();
                string file = Core.getBootManager().getGameDataModel().getGameObjectDescriptorFileName(descriptor);
                myDescriptorIndicatorSequence.myMeshAnimator.setLBClickListener(() =>
                {
                    FileUtils.showInExplorer(Application.dataPath + "/" + file + ".txt");
                });
            }
            else
            {
                myDescriptorIndicatorSequence.myMeshAnimator.setHSBA(new Vector4(-99.7f, 0, 0, 1f));
                myDescriptorIndicatorSequence.myMeshAnimator.removeCollider();
            }

            // Last lookup uses only the animator name, for example "Door".
            descriptor = Core.gameObjectDescriptorManager.getGameObjectDescriptor(animatorName);
            if (descriptor != null)
            {
                myDescriptorIndicatorName.myMeshAnimator.setHSBA(new Vector4(99.7f, 0, 0, 1));
                myDescriptorIndicatorName.myMeshAnimator.addCollider();
                string file = Core.getBootManager().getGameDataModel().getGameObjectDescriptorFileName(descriptor);
                myDescriptorIndicatorName.myMeshAnimator.setLBClickListener(() =>
                {
                    FileUtils.showInExplorer(Application.dataPath + "/" + file + ".txt");
                });
            }
            else
            {
                myDescriptorIndicatorName.myMeshAnimator.setHSBA(new Vector4(-99.7f, 0, 0, 1f));
                myDescriptorIndicatorName.myMeshAnimator.removeCollider();
            }
        }
    }
}
