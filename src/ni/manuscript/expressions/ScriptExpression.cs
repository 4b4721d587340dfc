/*
 * The "script" command runs a named script from ManuscriptEngine as a nested step, advancing it by
 * one step per tick. The parent link is set only during that step, so the nested script's getVar
 * can see the caller's variables. The command completes when the nested script finishes. The
 * nested Manuscript is the shared instance held by the engine.
 */
using ni.manuscript;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class ScriptExpression : BaseExpression
	{
		private string myName;
		private Manuscript myScript;

		public ScriptExpression() : base("script")
		{
		}

		public override IManuscriptExpression create()
		{
			return new ScriptExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
            base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			if (myScript == null)
			{
				myScript = ManuscriptEngine.getScript(myName);
				// The reset happens only on the first fetch, so each run of this command starts
				// the nested script from its first command.
				myScript.reset();
			}
			myScript.setParentScript(script);
			myScript.execute(deltaTime);
			myScript.setParentScript(null);
			if (myScript.isMarkedToRemove())
			{
				// Dropping the reference makes the next run of this command fetch and reset the
				// script again.
				myScript = null;
				return true;
			}
			return false;
		}
	}
}
