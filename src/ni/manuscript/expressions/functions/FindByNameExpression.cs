/*
 * Resolves a script variable to an object name, searches the scene hierarchy for a transform with
 * that name, and stores its GameObject in the result variable. On a miss, the frame delta is added
 * to a running timeout and false is returned, so the search repeats on later calls. Once the
 * timeout is reached, it jumps to the label held in the goto variable, or logs an error and
 * finishes. Each finishing path calls clear, which resets the running timeout so the next run
 * starts from zero.
 */
using ni.game.based;
using ni.serialization;
using ni.utils.math;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class FindByNameExpression : BinaryFunctionExpression
	{
		private string myGoto;

		private string myTimeout;

		/// <summary>
		/// Timeout in seconds, taken from the millisecond string. 0 gives up on the first miss and
		/// float.MaxValue keeps searching indefinitely.
		/// </summary>
		private float myTimeoutFloat;

		private float myCurrentTimeout;

		public FindByNameExpression()
			: base("findByName")
		{
		}

		public override IManuscriptExpression create()
		{
			return new FindByNameExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			if (!string.IsNullOrEmpty(myGoto))
			{
				serializer.add("goto", myGoto);
			}
			if (!string.IsNullOrEmpty(myTimeout))
			{
				serializer.add("timeout", myTimeout);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myGoto = serializer.getString("goto", string.Empty);
			myTimeout = serializer.getString("timeout", string.Empty);
			if (string.IsNullOrEmpty(myTimeout))
			{
				myTimeoutFloat = 0f;
			}
			else if (myTimeout == "-1")
			{
				myTimeoutFloat = float.MaxValue;
			}
			else
			{
				// Milliseconds become seconds, so "2500" gives 2.5.
				myTimeoutFloat = NIMathUtils.ParseToFloat(myTimeout) / 1000f;
			}
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			Debug.Log("Search by name: " + var.getValue());
			Transform transform = BaseObject.findChildByNameDeep(null, var.getValue());
			if (transform != null)
			{
				Debug.Log("FOUND by name: " + var.getValue());
				VarExpression var2 = script.getVar(myResultVarName);
				var2.setObjectValue(transform.gameObject);
				clear();
				return true;
			}
			myCurrentTimeout += deltaTime;
			if (myCurrentTimeout >= myTimeoutFloat)
			{
				if (!string.IsNullOrEmpty(myGoto))
				{
					VarExpression var3 = script.getVar(myGoto);
					clear();
					return script.gotoLabel(var3.getValue());
				}
				Debug.LogError("FindByNameExpression: cannot find object by name - " + var.getValue());
				clear();
				return true;
			}
			return false;
		}

		public override void clear()
		{
			base.clear();
			myCurrentTimeout = 0f;
		}
	}
}
