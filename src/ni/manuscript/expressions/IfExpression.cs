/*
 * The "if" command reads the variable named by myVar1. When its value is exactly "true", it jumps
 * to the literal "goto" label and returns gotoLabel's result, so the index stays on the target;
 * any other value completes the command and moves to the next one.
 */
using ni.manuscript.expressions;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class IfExpression : BinaryFunctionExpression
	{
		private string myGoto;

		public IfExpression() : base("if")
		{
		}

		public override IManuscriptExpression create()
		{
			return new IfExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("goto", myGoto);
		}

        public override void unSerialize(JsonSerializer serializer)
		{
			myGoto = serializer.getString("goto", string.Empty);
            base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			var ifVar = script.getVar(myVar1);
			if (ifVar.getValueAsBool())
			{
				// An unknown label leaves the index unchanged, and the false result makes this if
				// run again on the next tick.
				return script.gotoLabel(myGoto);
			}
			return true;
		}
	}
}
