/*
 * A small display object showing a resource icon with a count text to its left, which setAlpha
 * fades together. Each created instance takes a zIndex from a shared static counter. flyingResPool
 * is a static map from Str keys to stacks of instances. The icon mesh is rebuilt only when
 * setResourceIcon gets a new name, and it is scaled to fit a fixed size.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.algo.collection;
using ni.game.based;
using ni.utils.str;


namespace ni.ui
{
	public class FlyingResourceCountWindow : DisplayObject
	{
		/// <summary>
		/// Shared across instances: successive creations give 1, 2 ... 50, then 0, 1 and so on.
		/// </summary>
		private static int z_index = 0;

		private MeshAnimatorObject myResourceIcon;
		private game.based.text.TextObjectTMP myResourceCount;

		private Str myResourceIconName = Str.Empty;

		private Str myResourceName = Str.Empty;

		private static readonly Str str_FlyingResourceCountWindowFontStyle = Str.create("BipsNormalLightBlue26_UnderlayBlue");

		public float zIndex;


		public static HashMap<Str, Stack<FlyingResourceCountWindow>> flyingResPool = new HashMap<Str, Stack<FlyingResourceCountWindow>>();


		public FlyingResourceCountWindow()
		{
		}

		protected override void onCreated()
		{
			z_index += 1;
			if(z_index > 50)
				z_index = 0;
			zIndex = z_index;

			myResourceCount = createObject<game.based.text.TextObjectTMP>(null, true);
			this.addChild(myResourceCount.getBaseObject());
			myResourceCount.name = "ResourceCount";
			
			// Right-aligned text in a rect 1 unit wide keeps its right edge fixed as the count
			// grows.
			myResourceCount.getRectTransform().SetWidth(1.0f);//For proper alignment
			myResourceCount.Alignment = ni.game.based.text.NITextAlignmentOptions.Right;
			myResourceCount.setFontStyle(str_FlyingResourceCountWindowFontStyle);
		}


		public void setResourceIcon(Str resName)
		{
			// The same name does nothing, so repeated calls keep the existing icon.
			if(!myResourceIconName.Equals(resName))
			{
				if(myResourceIcon != null)
				{
					myResourceIcon.destroy();
				}

				myResourceIconName = resName;
				myResourceIcon = createObject<MeshAnimatorObject>(null, false);
				myResourceIcon.loadFromResource(resName);
				myResourceIcon.setSequence(myResourceIcon.myMeshAnimator.getDefaultSequence());
				addChild(myResourceIcon.getBaseObject(), new Vector3());

				// The icon is scaled so its larger side becomes 0.6, and it is placed so its
				// center sits at x 0.25, y 0. A 2 by 1 mesh centered at (1, 0) gets scale 0.3 and
				// local x 0.25 - 0.3 = -0.05.
				Bounds meshBounds = myResourceIcon.myMeshAnimator.recalculateBounds();
				
				Vector3 size = meshBounds.max - meshBounds.min;
				float meshScale = 0.6f / Mathf.Max(size.x, size.y);
				myResourceIcon.transform.localScale = new Vector3(meshScale, meshScale, 1);

				myResourceIcon.transform.localPosition = new Vector3(0.25f - (meshBounds.center.x * meshScale), 0 - (meshBounds.center.y * meshScale), 0);
			}
		}

		public void setResourceCount(string resourceCountText)
		{
			// Puts the count left of the icon.
			myResourceCount.transform.localPosition = new Vector3(-0.55f, 0, 0);
			myResourceCount.setTextAsIs(resourceCountText);
		}

		/// <summary>
		/// Needs a prior setResourceIcon, because the alpha is written into the icon's HSBA as well
		/// as the text.
		/// </summary>
		public override void setAlpha(float value)
		{
			Vector4 hsba = myResourceIcon.myMeshAnimator.getHSBA();
			myResourceIcon.myMeshAnimator.setHSBA(new Vector4(hsba.x, hsba.y, hsba.z, value));
			myResourceCount.setAlpha(value);
		}

		public void setResourceName(Str resourceName)
		{
			myResourceName = resourceName;
		}

		public Str getResourceName()
		{
			return myResourceName;
		}
	}
}
