/*
 * Shows a dialog box whose text comes from a script variable, keeps it for a delay, then lets the
 * script continue. The first call of a run, detected by the remaining time still equaling the full
 * delay, builds the box, optionally sets its target distance and, for the speakBalloon type,
 * places it beside the first tutorial entity. It then registers the box with the tutorial manager
 * and as a tooltip window. Later calls only count down, and when the countdown drops below zero
 * the remaining time is reset so the instance can show a box again.
 */
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.briefings;
using ni.game.tutorial;
using ni.serialization;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class OpenDialogBox : BinaryFunctionExpression
	{
		private DialogBox myMessageBox;

		private string myText;

		private string myTime;

		/// <summary>
		/// Counts down from myFloatTime; while it equals myFloatTime, the box for this run has not
		/// been created yet.
		/// </summary>
		private float myRemainingTime;

		private string myDistance;

		private string myType;

		private float myFloatTime = 1f;

		public OpenDialogBox()
			: base("dialogBox")
		{
		}

		public override IManuscriptExpression create()
		{
			return new OpenDialogBox();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("text", myText);
			if (!string.IsNullOrEmpty(myTime))
			{
				serializer.add("delay", myTime);
			}
			if (!string.IsNullOrEmpty(myDistance))
			{
				serializer.add("distance", myDistance);
			}
			if (!string.IsNullOrEmpty(myType))
			{
				serializer.add("type", myType);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myText = serializer.getString("text", string.Empty);
			myDistance = serializer.getString("distance", string.Empty);
			myType = serializer.getString("type", string.Empty);
			myTime = serializer.getString("delay", string.Empty);
			if (string.IsNullOrEmpty(myTime))
			{
				myFloatTime = 0f;
			}
			else
			{
				// The delay is given in milliseconds, so "1500" gives 1.5 seconds. An empty delay
				// gives 0, so the box is created and the step finishes in the same call whenever
				// deltaTime is positive.
				myFloatTime = NIMathUtils.ParseToFloat(myTime) / 1000f;
			}
			myRemainingTime = myFloatTime;
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			if (myRemainingTime == myFloatTime)
			{
				VarExpression var = script.getVar(myText);
				myMessageBox = BaseObject.createObject<DialogBox>(null, true);
				myMessageBox.setBoxText(var.getValue());
				if (StringUtils.isValidString(myDistance))
				{
					// Distance is given in hundredths, so "50" gives 0.5.
					float num = NIMathUtils.ParseToFloat(myDistance) / 100f;
					myMessageBox.setTargetDistance(num);
				}
				myMessageBox.setup(null);
				if (myType == "speakBalloon")
				{
					// Only the first tutorial entity is used as the speaker. With none, the box
					// keeps the position that setup gave it.
					List<VersionedEntity> entities = TutorialManager.getEntities();
					if (entities.Count > 0)
					{
						Entity entity = entities[0];
						TransformDataComponent component = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						MeshAnimatorComponent component2 = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
						if (component2 != null && component != null)
						{
							ni.animation.mesh.MeshAnimator meshAnimator = component2.meshAnimator;
							meshAnimator.recalculateBounds();
							// x starts a quarter of the frame width left of the frame's right
							// edge, and y sits one box height above the frame top, capped at 4.
							// With right edge 5, frame width 2, left edge 3 and box width 3: x is
							// 4.5, its end 7.5 exceeds 6.2, so x becomes 3 - 3 = 0 and the box
							// sits left of the frame.
							float num2 = meshAnimator.getFrameRightX(component) - meshAnimator.getFrameWidth(component) / 4f;
							float num3 = meshAnimator.getFrameTopY(component) + myMessageBox.getWindowHeight();
							if (num3 > 4f)
							{
								num3 = 4f;
							}
							float num4 = num2 + myMessageBox.getWindowWidth();
							if (num4 > 6.2f)
							{
								num2 = meshAnimator.getFrameLeftX(component) - myMessageBox.getWindowWidth();
							}
							myMessageBox.transform.position = new Vector3(num2, num3, myMessageBox.transform.position.z);
						}
					}
				}
				TutorialManager.addBalloon(myMessageBox.gameObject);
				Core.windowManager.addWindow(myMessageBox, WindowType.Tooltip);
			}
			// Strictly below zero ends the wait; the reset lets the next run create a fresh box.
			myRemainingTime -= deltaTime;
			if (myRemainingTime < 0f)
			{
				myRemainingTime = myFloatTime;
				return true;
			}
			return false;
		}
	}
}
