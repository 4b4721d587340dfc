/*
 * Adds the name of the script variable that receives a function's result, stored under "result"
 * and read back as an empty string when missing. Subclasses resolve this name through
 * script.getVar when they execute. The result key is written before the base fields.
 */
namespace ni.manuscript.expressions
{
	using ni.serialization;

	public class BaseFunctionExpression : BaseExpression
	{
		protected string myResultVarName;

		public BaseFunctionExpression(string command) : base(command)
		{
		}

		#region Implementation of IManuscriptExpression

		public override IManuscriptExpression create()
		{
			return new BaseFunctionExpression(getCommand());
		}

		public override void serialize(JsonSerializer serializer)
		{
			if (!string.IsNullOrEmpty(myResultVarName))
			{
				serializer.add("result", myResultVarName);
			}
			base.serialize(serializer);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myResultVarName = serializer.getString("result", string.Empty);
			base.unSerialize(serializer);
		}

		#endregion
	}
}
