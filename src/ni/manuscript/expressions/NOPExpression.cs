/*
 * Placeholder that createExpression returns for unregistered command names. Its serialize and
 * unSerialize neither write nor read anything, not even through the base class, so the data of the
 * unrecognised command is not kept.
 */
using ni.manuscript;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class NOPExpression : BaseExpression
	{
		public NOPExpression() : base("nope")
		{
		}

		public override IManuscriptExpression create()
		{
			return new NOPExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
		}

		public override void unSerialize(JsonSerializer serializer)
		{
		}
	}
}
