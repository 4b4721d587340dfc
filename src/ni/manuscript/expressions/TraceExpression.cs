/*
 * The "trace" command resolves "operand1" through getVar and passes "TRACE: " followed by that
 * value to log.i. Because getVar falls back to a temporary holding the name, an undeclared name is
 * printed as itself. It always completes in one tick.
 */
using ni.manuscript;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class TraceExpression : BaseExpression
	{
		private string myVar1;

		public TraceExpression() : base("trace")
		{
		}

		public override IManuscriptExpression create()
		{
			return new TraceExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("operand1", myVar1);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myVar1 = serializer.getString("operand1", string.Empty);
            base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
            log.i("red", "debug", "TRACE: " + script.getVar(myVar1).getValue());
            return true;
		}

	}
}
