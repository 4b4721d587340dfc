/*
 * Puts the GameObject in the first script variable, through setLayerDeep on its transform, onto
 * the layer named by the second variable.
 */
using ni.game.based;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class SetObjectLayer : BinaryFunctionExpression
	{
		public SetObjectLayer()
			: base("setObjectLayer")
		{
		}

		public override IManuscriptExpression create()
		{
			return new SetObjectLayer();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VarExpression varExpression = script.getVar(myVar2);
			GameObject gameObject = var.getValueAsObject() as GameObject;
			// LayerMask.NameToLayer returns -1 for a name that is not defined as a layer.
			int layer = LayerMask.NameToLayer(varExpression.getValue());
			BaseObject.setLayerDeep(gameObject.transform, layer);
			return true;
		}
	}
}
