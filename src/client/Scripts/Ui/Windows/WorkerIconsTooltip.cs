/*
 * Shows a row of worker icons in one lazily created tooltip window. getWorkerIconsTooltip builds
 * it once from a layout file, and setWorkersAmount reuses a static pool of mesh icons, growing it
 * when needed.
 */
using System.Collections.Generic;
using ni;
using ni.@async;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using UnityEngine;


namespace dracula.ui
{
	public class WorkerIconsTooltip : UIWindowBase
	{
		private static WorkerIconsTooltip myWorkerIconsTooltip;
		static List<MeshAnimatorObject> myIcons = new List<MeshAnimatorObject>();
		private static NIContainer myIconsContainer;
		private static float xOffset = 0.24f;

		private static readonly Str str_zombiinbase = Str.create("zombiinbase");
		private static readonly Str strWorkerIconsTooltipPath = Str.create("Data/Windows/WorkerIconsTooltip");
		public WorkerIconsTooltip()
		{
		}

		protected override void onCreated()
		{
			myIconsContainer = getChildByName<NIContainer>("IconsContainer");
		}

		public void setWorkersAmount(int workersAmount)
		{
			// Zero or negative counts hide the whole row and leave the pool untouched.
			if (workersAmount <= 0)
			{
				myIconsContainer.setActive(false);
				return;
			}
			myIconsContainer.setActive(true);
			// The pool only grows; icons beyond the count stay and are deactivated.
			if (workersAmount > myIcons.Count)
			{
				growPool(workersAmount);
			}
			for (int i = 0; i < myIcons.Count; i++)
			{
				myIcons[i].setActive(i < workersAmount);
			}
			// Shifts the row left by half its width: 4 workers give x = -4 * 0.24 / 2 = -0.48.
			myIconsContainer.transform.localPosition = myIconsContainer.transform.localPosition.SetX(-workersAmount * xOffset / 2f);
		}

		/// <summary>
		/// Needs myIconsContainer, which onCreated assigns. Each new icon sits at i * xOffset along
		/// x, so index 2 is at 0.48.
		/// </summary>
		public static void growPool(int size)
		{
			for (int i = myIcons.Count; i < size; i++)
			{
				MeshAnimatorObject animatorObject = BaseObject.createObject<MeshAnimatorObject>(null, true);
				animatorObject.setMesh(str_zombiinbase);
				animatorObject.setActive(false);
				myIcons.Add(animatorObject);
				myIconsContainer.addChild(animatorObject, new Vector3(i * xOffset, 0f, 0f));
			}
		}
		
		public static WorkerIconsTooltip getWorkerIconsTooltip()
		{
			// The instance is cached statically, so later calls return the same window.
			if (myWorkerIconsTooltip == null)
			{
				myWorkerIconsTooltip = Core.windowManager.createAsControl<WorkerIconsTooltip>("WorkerIconsTooltip");
				myWorkerIconsTooltip.loadFromFile(strWorkerIconsTooltipPath);
				Core.park(myWorkerIconsTooltip.transform);
			}
			return myWorkerIconsTooltip;
		}
	}
}
