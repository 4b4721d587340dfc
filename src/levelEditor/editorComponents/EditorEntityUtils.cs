/*
 * Static helpers that apply level-editor behaviour to an entity through whichever of its
 * SpotComponent and MeshAnimatorComponent are present, acting on both when both exist. They toggle
 * or add hover colliders, attach spots for dots, and wire click, drag-and-drop and hover
 * delegates. They also mark selection with a child selector spot or an outline material. Dot spots
 * belong to the IDotEditor: its getSpotsForDots list is emptied and its spots destroyed before
 * dots are rebuilt or when selection ends. addSpotForDot is then called once per dot in
 * DotsComponent.myDots to rebuild them.
 */
using ni.animation.mesh;
using ni.ee.components;
using ni.ee;
using ni.game.spots;
using ni.utils.str;
using ni.ui.dragdrop;
using ni.@async;
using ni.algo.collection;
using ni.game.based;
using UnityEngine;

namespace ni.leveleditor
{
    public class EditorEntityUtils
    {
        public EditorEntityUtils()
        {
        }

        /// <summary>
        /// An existing hover collider is simply enabled or disabled. A collider is added only when
        /// enabling and none exists, so disabling an entity that has no collider does nothing.
        /// </summary>
        public static void _editor_enableCollider(ni.ee.Entity entity, bool isEnabled = true)
        {
            SpotComponent spotComp = entity.getComponent<SpotComponent>(SpotComponent.index);
            MeshAnimatorComponent meshAnimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (spotComp != null)
            {
                Collider collider = spotComp.mySpot.getHoverCollider();
                if (collider != null)
                {
                    collider.enabled = isEnabled;
                }
                else
                {
                    if (isEnabled)
                    {
                        spotComp.mySpot.addCollider();
                    }
                }
            }
            if (meshAnimatorComp != null)
            {
                MeshAnimator mesh = meshAnimatorComp.meshAnimator;
                Collider collider = mesh.getBaseObject().getHoverCollider();
                if (collider != null)
                {
                    collider.enabled = isEnabled;
                }
                else
                {
                    if (isEnabled)
                    {
                        mesh.addCollider();
                    }
                }
            }
        }

        public static void _editor_addSpotForDotAsChild(ni.ee.Entity entity, Spot spot)
        {
            SpotComponent spotComp = entity.getComponent<SpotComponent>(SpotComponent.index);
            MeshAnimatorComponent meshAnimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (spotComp != null)
            {
                spotComp.mySpot.addChild(spot);
            }
            if (meshAnimatorComp != null)
            {
                MeshAnimator mesh = meshAnimatorComp.meshAnimator;
                mesh.getBaseObject().addChild(spot);
            }
        }

        /// <summary>
        /// A spot takes the click delegate as a field and the hover delegates on the spot itself. A
        /// mesh takes the click through setLBClickListener and hover through its base object.
        /// Drag-and-drop is enabled on each only after its listeners are set.
        /// </summary>
        public static void _editor_setDelegates(ni.ee.Entity entity, VoidDelegate clickDelegate, VoidDelegate startDD, DragDropHelper.DragDelegate dragDD,
                                                VoidDelegate stopDD, VoidDelegate hoverEnterDelegate, VoidDelegate hoverLeaveDelegate)
        {
            MeshAnimatorComponent meshAnimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            SpotComponent spotComponent = entity.getComponent<SpotComponent>(SpotComponent.index);
            if (spotComponent != null)
            {
                spotComponent.mySpot.myClickDelegate = clickDelegate;
                spotComponent.mySpot.setDDListeners(startDD, dragDD, stopDD);
                spotComponent.mySpot.addOnHoverEnterDelegate(hoverEnterDelegate);
                spotComponent.mySpot.addOnHoverLeaveDelegate(hoverLeaveDelegate);
                spotComponent.mySpot.enableDD(true);
            }
            if (meshAnimatorComp != null)
            {
                MeshAnimator mesh = meshAnimatorComp.meshAnimator;
                mesh.setLBClickListener(clickDelegate);
                mesh.setDDListeners(startDD, dragDD, stopDD);
                mesh.enableDD(true);
                mesh.getBaseObject().addOnHoverEnterDelegate(hoverEnterDelegate);
                mesh.getBaseObject().addOnHoverLeaveDelegate(hoverLeaveDelegate);
            }
        }

        /// <summary>
        /// Rebuilds dot spots from scratch: every existing spot is removed and destroyed, the dot
        /// selection is cleared, then one spot per dot is added in order. Entities without a
        /// DotsComponent are left alone.
        /// </summary>
        public static void _editor_recreate_dots(ni.ee.Entity entity, IDotEditor dotEditor)
        {
            ni.ee.components.DotsComponent dots = entity.getComponent<ni.ee.components.DotsComponent>(ni.ee.components.DotsComponent.index);
            if (dots != null)
            {
                AutoArray<Spot> spotsForDots = dotEditor.getSpotsForDots();
                // Removing from the last index down keeps the remaining indices valid while the
                // list shrinks.
                for (int i = spotsForDots.size() - 1; i >= 0; --i)
                {
                    spotsForDots.removeByIndex(i).destroy();
                }
                spotsForDots.clear();
                if (dotEditor != null)
                {
                    dotEditor.clearSelectedDot();
                }
                AutoArray<Dot> autos = dots.myDots;
                for (int i = 0; i < autos.size(); i++)
                {
                    dotEditor.addSpotForDot(entity, autos[i], dotEditor);
                }
            }
        }

        /// <summary>
        /// Selecting adds one spot per dot. Deselecting destroys all of the editor's dot spots and
        /// clears its selected dot.
        /// </summary>
        public static void _editor_setSelected_dots(ni.ee.Entity entity, bool isSelected, IDotEditor dotEditor)
        {
            DotsComponent dots = entity.getComponent<ni.ee.components.DotsComponent>(ni.ee.components.DotsComponent.index);
            if (dots != null)
            {
                AutoArray<Dot> autos = dots.myDots;
                if (isSelected)
                {
                    // to recreate
                    for (int i = 0; i < autos.size(); i++)
                    {
                        dotEditor.addSpotForDot(entity, autos[i], dotEditor);
                    }
                }
                else
                {
                    // to remove
                    AutoArray<Spot> spotsForDots = dotEditor.getSpotsForDots();
                    for (int i = spotsForDots.size() - 1; i >= 0; --i)
                    {
                        spotsForDots.removeByIndex(i).destroy();
                    }
                    spotsForDots.clear();
                    if (dotEditor != null)
                    {
                        dotEditor.clearSelectedDot();
                    }
                }
            }
        }
            
        public static void _editor_setSelected(ni.ee.Entity entity, bool isSelected, IDotEditor dotEditor)
        {
            MeshAnimatorComponent meshAnimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            SpotComponent spotComponent = entity.getComponent<SpotComponent>(SpotComponent.index);
            if (spotComponent != null)
            {
                if (isSelected)
                {
                    // The selection marker is a separate spot named selector, set up with 0.26 and
                    // type 3 and placed 0.001 along z from its parent. Deselection finds it again
                    // by that name, so the two names must match.
                    Spot spot = BaseObject.createObject<Spot>(null, true);
                    spot.gameObject.name = "selector";
                    spot.setup(0.26f, false);
                    spot.setType(3);
                    spotComponent.mySpot.addChild(spot);
                    spot.transform.localPosition = new Vector3(0, 0, 0.001f);
                }
                else
                {
                    var selector = spotComponent.mySpot.getChildByName<Spot>("selector");
                    if (selector != null)
                    {
                        selector.destroy();
                    }
                }
                _editor_setSelected_dots(entity, isSelected, dotEditor);
            }
            if (meshAnimatorComp != null)
            {
                MeshAnimator mesh = meshAnimatorComp.meshAnimator;
                // HSBA and RGBT are read before the material change and set again afterwards, so
                // the mesh keeps its colour settings across the swap.
                Vector4 hsba = mesh.getHSBA();
                Vector4 rgbt = mesh.getRGBT();
                if (isSelected)
                {
                    // Selection works on a copy of the current material with the outline shader
                    // and _Outline set to 1. Deselection only sets _Outline to 0 on the material
                    // the mesh has at that point, leaving the outline shader in place.
                    Material itemMat = new Material(mesh.getMaterial());
                    itemMat.shader = Shader.Find("VellaLio/SimpleOutline");
                    itemMat.SetFloat("_Outline", 1);
                    mesh.setMaterial(itemMat);
                }
                else
                {
                    Material itemMat = mesh.getMaterial();
                    itemMat.SetFloat("_Outline", 0);
                    mesh.setMaterial(itemMat);
                }
                mesh.setHSBA(hsba);
                mesh.setRGBT(rgbt);

                _editor_setSelected_dots(entity, isSelected, dotEditor);
            }            
        }
    }
}
