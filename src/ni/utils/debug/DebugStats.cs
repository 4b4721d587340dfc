/*
 * A MonoBehaviour that shows a text panel of engine counters in the top-left corner: frame rate,
 * job counts of the three Core processors, frame listeners and updaters. The text is built in
 * Start and again on each onFutureIntervalUpdated call, while OnGUI only draws the cached string,
 * so the numbers are as old as the last rebuild.
 */
using System.Text;
using ni.core;
using UnityEngine;

namespace ni.utils.debug
{
	public class DebugStats : MonoBehaviour
	{
		private string myText = string.Empty;

		void Start()
		{
			onFutureIntervalUpdated();
		}

		void OnGUI()
		{
			GUI.Label(new Rect(10, 10, 400, 120), myText);
		}

		public void onFutureIntervalUpdated()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("FPS: ").Append(BaseBootManager.Fps.ToString("0.0")).AppendLine();
			sb.Append("Jobs: ").Append(Core.jobProcessor.jobsCount())
				.Append(" / gameplay: ").Append(Core.gameplayProcessor.jobsCount())
				.Append(" / async: ").Append(Core.asyncProcessor.jobsCount()).AppendLine();
			sb.Append("Frame listeners: ").Append(Core.jobProcessor.getFrameListenersCount())
				.Append(" / gameplay: ").Append(Core.gameplayProcessor.getFrameListenersCount()).AppendLine();
			// Updater counts add the job and gameplay processors together; the async processor is
			// not counted here.
			sb.Append("Updaters: ").Append(Core.jobProcessor.getObjectsInUpdaterCount() + Core.gameplayProcessor.getObjectsInUpdaterCount())
				.Append(" / fixed: ").Append(Core.jobProcessor.getObjectsInFixedUpdaterCount() + Core.gameplayProcessor.getObjectsInFixedUpdaterCount());
			myText = sb.ToString();
		}
	}
}
