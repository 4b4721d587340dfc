/*
 * Shows a tutorial box whose text comes from a script variable and whose pointer aims at an entity
 * or GameObject held in another script variable, then waits a delay before the script continues.
 * Creation happens on the first call of a run, detected by the remaining time still equaling the
 * full delay. Each call then subtracts deltaTime, and below zero the remaining time is reset so
 * the instance can run again. The mouse-icon flag defaults to true and is written only when false,
 * so a save and load keep its value.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.tutorial;
using ni.serialization;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class OpenTutorialBox : BinaryFunctionExpression
	{
		private TutorialBox myMessageBox;

		private string myText;

		private string myTime;

		/// <summary>
		/// Equality with myFloatTime marks that the box has not yet been created in this run.
		/// </summary>
		private float myRemainingTime;

		private string myDistance;

		private string myTargetObjectVarName;

		private float myFloatTime = 1f;

		private bool myShowMouseIcon = true;

		public OpenTutorialBox()
			: base("tutorialBox")
		{
		}

		public override IManuscriptExpression create()
		{
			return new OpenTutorialBox();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("text", myText);
			if (!string.IsNullOrEmpty(myTime))
			{
				serializer.add("delay", myTime);
			}
			if (!string.IsNullOrEmpty(myTargetObjectVarName))
			{
				serializer.add("target", myTargetObjectVarName);
			}
			if (!string.IsNullOrEmpty(myDistance))
			{
				serializer.add("distance", myDistance);
			}
			if (!myShowMouseIcon)
			{
				serializer.add("showMouseIcon", myShowMouseIcon);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myText = serializer.getString("text", string.Empty);
			myTargetObjectVarName = serializer.getString("target", string.Empty);
			myDistance = serializer.getString("distance", string.Empty);
			myTime = serializer.getString("delay", string.Empty);
			if (string.IsNullOrEmpty(myTime))
			{
				myFloatTime = 0f;
			}
			else
			{
				// "2000" milliseconds becomes 2 seconds; an empty delay becomes 0.
				myFloatTime = NIMathUtils.ParseToFloat(myTime) / 1000f;
			}
			myShowMouseIcon = serializer.getBool("showMouseIcon", defaultValue: true);
			myRemainingTime = myFloatTime;
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			if (myRemainingTime == myFloatTime)
			{
				VarExpression var = script.getVar(myText);
				myMessageBox = BaseObject.createObject<TutorialBox>(null, true);
				myMessageBox.setBoxText(var.getValue());
				if (StringUtils.isValidString(myDistance))
				{
					// Distance is given in hundredths, so "75" gives 0.75.
					float num = NIMathUtils.ParseToFloat(myDistance) / 100f;
					myMessageBox.setTargetDistance(num);
				}
				// Stays at the origin when no target is named, or when the variable holds neither
				// an entity nor a GameObject.
				Vector2 targetPosition = Vector2.zero;
				if (StringUtils.isValidString(myTargetObjectVarName))
				{
					VarExpression var2 = script.getVar(myTargetObjectVarName);
					// An entity is tried first, then a GameObject.
					Entity entity = var2.getValueAsObject() as Entity;
					if (entity == null)
					{
						GameObject gameObject = var2.getValueAsObject() as GameObject;
						if (gameObject == null)
						{
							Debug.LogError("Cannot find entity by variable = " + myTargetObjectVarName);
						}
						else
						{
							targetPosition = gameObject.transform.position;
						}
					}
					else
					{
						TransformDataComponent component = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
						// For an entity, the target is the absolute position of its base-center
						// dot, shifted back by the transform pivot.
						targetPosition = DotsComponent.getDotAbsolutePositionForEntity(entity, DotsComponent.getBaseCenterDotForEntity(entity), component, false) - new Vector3(component.pivot.x, component.pivot.y);
					}
				}
				myMessageBox.setTargetPosition(targetPosition);
				myMessageBox.setShowMouseIcon(myShowMouseIcon);
				myMessageBox.setup(null);
				TutorialManager.addBalloon(myMessageBox.gameObject);
				Core.windowManager.addWindow(myMessageBox, WindowType.Tooltip);
			}
			myRemainingTime -= deltaTime;
			if (myRemainingTime < 0f)
			{
				// The reset to the full delay makes the next call create a new box.
				myRemainingTime = myFloatTime;
				return true;
			}
			return false;
		}
	}
}
