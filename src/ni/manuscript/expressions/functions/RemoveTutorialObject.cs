/*
 * Removes the tutorial object held in the first script variable and finishes in one call.
 */
using ni.ee;
using ni.game.tutorial;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class RemoveTutorialObject : BinaryFunctionExpression
	{
		public RemoveTutorialObject()
			: base("removeTutorialObject")
		{
		}

		public override IManuscriptExpression create()
		{
			return new RemoveTutorialObject();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VersionedEntity versionedEntity = var.getValueAsObject() as VersionedEntity;
			// A versioned entity is tried first. Any other value is cast to GameObject, which
			// yields null for other types, and that result goes to the GameObject overload.
			if (versionedEntity != null)
			{
				TutorialManager.removeObject(versionedEntity);
				return true;
			}
			GameObject gameObject = var.getValueAsObject() as GameObject;
			TutorialManager.removeObject(gameObject);
			return true;
		}
	}
}
