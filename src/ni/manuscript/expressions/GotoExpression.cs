/*
 * The "goto" command stores its label in "operand1" and uses it literally, without resolving it
 * through getVar. execute always returns false, so the script's index stays on the jump target.
 * For "endOfScript" the index is already at the count, so the script still ends.
 */
using ni.manuscript;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class GotoExpression : BaseExpression
	{
		private string myLabelOperand;

		public GotoExpression() : base("goto")
		{
		}

		public override IManuscriptExpression create()
		{
			return new GotoExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("operand1", myLabelOperand);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
            myLabelOperand = serializer.getString ("operand1", string.Empty);
            base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
            script.gotoLabel(myLabelOperand);
            return false;
		}
    }
}
