/*
 * Shows a drop-down list where each button carries a small icon: either a mesh built from a
 * resource and scaled to fit given extents, or a spot object of a given type. onCreated sizes two
 * parallel lists with one slot per button, holding the name last shown and the icon object.
 * setMesh and setSpot compare the requested name with the stored one. Only when they differ do
 * they destroy the old icon and attach a new one under the button's "MeshPlaceHolder" child.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ni.ui;
using ni.resources;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;
using ni.game.based.text;
using ni.game.spots;
using ni.game;
using ni.ee;
using ni.animation.mesh;
using ni.ee.components;
using ni.utils.debug;
using JetBrains.Annotations;
using ni.animation;
using ni.utils;
using ni.utils.math;

namespace ni.leveleditor
{
	public class LevelEditorObjectsDropDownList : NIDropDownList
	{
		/// <summary>
		/// Name of the icon currently shown per button, used to skip rebuilding when the same name
		/// is requested again.
		/// </summary>
		private List<Str> myResNames;
		/// <summary>
		/// Icon root object per button, or null when none has been attached; it is destroyed before
		/// being replaced.
		/// </summary>
		private List<BaseObject> myIcons;
        protected override void onCreated()
		{
            base.onCreated();
			
			// Both lists are filled to the button count here, so setMesh and setSpot can index
			// them directly; an index outside the button range throws.
			myResNames = new List<Str>(myDropdownListButtons.Count);
			myIcons = new List<BaseObject>(myDropdownListButtons.Count);
			for (int i = 0; i < myDropdownListButtons.Count; ++ i)
			{
				myResNames.Add(Str.Empty);
				myIcons.Add(null);
			}
		}

		public void setMesh(int index, Str resName, Vector2 extents)
		{
			if(!myResNames[index].Equals(resName))
			{
				if(myIcons[index] != null)
				{
					myIcons[index].destroy();
				}
				// The name is stored even when the placeholder is missing, so a later call with
				// the same name does nothing.
				myResNames[index] = resName;
				DisplayObject placeholder = myDropdownListButtons[index].getChildByName<DisplayObject>("MeshPlaceHolder");
				if(placeholder != null)
				{
					MeshAnimator icon = MeshAnimator.createFromResource(resName, false);
					icon.setSequence(icon.getDefaultSequence());
					placeholder.addChild(icon.getBaseObject(), Vector3.zero);
					Bounds bounds = icon.recalculateBounds();
					float scale = 1;
					// The scale is the tighter of the two axis ratios. For example, target extents
					// (1, 1) and mesh extents (2, 0.5) give min(0.5, 2) = 0.5, so the mesh fits
					// both axes. A zero extent keeps scale 1 and avoids dividing by zero.
					if(bounds.extents.x != 0f && bounds.extents.y != 0)
					{
						scale = Mathf.Min(extents.x / bounds.extents.x, extents.y / bounds.extents.y);
					}
					icon.getBaseObject().transform.localScale *= scale;
					// Shifts the icon by its scaled bounds center, so the mesh's visual center
					// lands on the placeholder origin rather than its pivot.
					icon.getBaseObject().transform.position -= bounds.center * scale;
					myIcons[index] = icon.getBaseObject();
				}
			}
		}
		
		public void setSpot(int index, int spotType)
		{
			// The "spot" prefix plus the type, e.g. type 3 gives "spot3", serves only as the
			// comparison key here; no resource is loaded by this name.
			Str resName = Str.create("spot"+spotType);
			if(!myResNames[index].Equals(resName))
			{
				if(myIcons[index] != null)
				{
					myIcons[index].destroy();
				}
				DisplayObject placeholder = myDropdownListButtons[index].getChildByName<DisplayObject>("MeshPlaceHolder");
				if(placeholder != null)
				{
					// Unlike setMesh, the name is recorded only when a placeholder exists, so a
					// call with the same type after a missing placeholder tries again.
					myResNames[index] = resName;
					Spot spot = BaseObject.createObject<Spot>();
					spot.setup(0.16f, true);
					spot.setType(spotType);
					placeholder.addChild(spot.getBaseObject(), Vector3.zero);
					myIcons[index] = spot.getBaseObject();
				}
			}
        }
    }
}
