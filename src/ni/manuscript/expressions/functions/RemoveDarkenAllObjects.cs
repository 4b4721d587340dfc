/*
 * Removes the darken effect from the owner of each entity that has both a mesh animator and a
 * blackboard component. Afterwards it fires a DarkenEvent with false, so listeners learn that
 * darkening is off, and finishes in one call.
 */
using ni.ee;
using ni.ee.components;
using ni.utils;

namespace ni.manuscript.expressions.functions
{
	public class RemoveDarkenAllObjects : BaseFunctionExpression
	{
		public RemoveDarkenAllObjects()
			: base("removeDarkenAllObjects")
		{
		}

		public override IManuscriptExpression create()
		{
			return new RemoveDarkenAllObjects();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			ni.algo.collection.IAutoArrayRO<Entity> entitiesFor = Core.entityEngine.getEntitiesFor(Group.all(typeof(MeshAnimatorComponent), typeof(BlackboardComponent)).get());
			for (int i = 0; i < entitiesFor.size(); i++)
			{
				EntityUtils.removeDarken(entitiesFor[i].getOwner());
			}
			Core.eventRouter.fireEvent(new DarkenEvent(false));
			return true;
		}
	}
}
