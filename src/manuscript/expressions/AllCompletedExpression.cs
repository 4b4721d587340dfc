/*
 * Runs a batch of child expressions in order but never waits on them. It records whether all of
 * them completed in a named script variable and reports itself complete either way.
 */
namespace ni.manuscript.expressions
{
	using ni.serialization;

	/**
	 * Expression for run batch of commands. For calling from trigger.
	 */
	public class AllCompletedExpression : BaseExpression
	{
		/// <summary>
		/// Declared here because this class derives from BaseExpression rather than
		/// BaseFunctionExpression. It is read from the "result" key and is empty when that key is
		/// absent.
		/// </summary>
		protected string myResultVarName;
		private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];

		public AllCompletedExpression() : base("allCompletedExpression")
		{
		}

		public override IManuscriptExpression create()
		{
			return new AllCompletedExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			if (!string.IsNullOrEmpty(myResultVarName))
			{
				serializer.add("result", myResultVarName);
			}
			if (myCommands.Length > 0)
			{
				JsonSerializer.Array commandsArray = serializer.addArray("commands", null);
				for (int i = 0; i < myCommands.Length; i++)
				{
					var command = myCommands[i];
					command.serialize(commandsArray.addItem());
				}
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			myResultVarName = serializer.getString("result", string.Empty);
			JsonSerializer.Array commandsArray = serializer.getArray("commands");
			if (commandsArray != null)
			{
				myCommands = new IManuscriptExpression[commandsArray.size()];
				for (int i = 0; i < commandsArray.size(); i++)
				{
					JsonSerializer commandSerializer = commandsArray.getItem(i);
					myCommands[i] = Manuscript.createExpression(commandSerializer);
					myCommands[i].unSerialize(commandSerializer);
				}
			}
		}

		/// <summary>
		/// Stops at the first child that is not complete and stores false. True is stored only if
		/// every child completes, and an empty list stores true. clear is not called here, so child
		/// state carries over between calls until clear is invoked elsewhere.
		/// </summary>
		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression resultVar = script.getVar(myResultVarName);

			for (int i = 0; i < myCommands.Length; i++)
			{
				var command = myCommands[i];
				bool completed = command.execute(script, deltaTime);
				if (!completed)
				{
					resultVar.setValue(false);
					return true;
				}
			}

			resultVar.setValue(true);
			return true;
		}

		public override void clear()
		{
			base.clear();
			for (int i = 0; i < myCommands.Length; i++)
			{
				myCommands[i].clear();
			}
		}
	}
}
