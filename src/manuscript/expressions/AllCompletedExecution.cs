/*
 * Runs a list of child expressions in order and completes only when all of them report completion
 * within the same call. Children are written to and read from the "commands" array, and each is
 * built by Manuscript.createExpression and then unserialized.
 */
namespace ni.manuscript.expressions
{
	using ni.serialization;

	public class AllCompletedExecution : BaseExpression
	{
		private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];

		public AllCompletedExecution() : base("allCompleted")
		{
		}

		public override IManuscriptExpression create()
		{
			return new AllCompletedExecution();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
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
		/// Each call restarts at the first child, so children that already completed are executed
		/// again while a later one is still pending. An empty list completes at once. After full
		/// success, clear resets every child for the next run.
		/// </summary>
		public override bool execute(Manuscript script, float deltaTime)
		{
			for (int i = 0; i < myCommands.Length; i++)
			{
				var command = myCommands[i];
				bool completed = command.execute(script, deltaTime);
				if (!completed)
				{
					return false;
				}
			}

			clear();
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
