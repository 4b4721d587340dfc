/*
 * Runs a list of child commands side by side on the same script, in list order, each tick. In the
 * default mode the command finishes as soon as any child returns true: the children after it are
 * skipped that tick and every child is cleared. With executeAll set, every child runs once and the
 * command finishes after that single pass, whatever the children return. Children receive the
 * owning script, so a child's jump moves the parent's index.
 */
using ni.manuscript;
using ni.serialization;

namespace ni.manuscript.expressions
{
	public class ParallelExecution : BinaryFunctionExpression
	{
		/// <summary>
		/// Stays empty when "commands" is missing. With no children and executeAll off, execute
		/// returns false on every tick.
		/// </summary>
		IManuscriptExpression[] myCommands = new IManuscriptExpression[0];
		private bool executeAll = false;

		public ParallelExecution() : base("parallel")
		{
		}

		public override IManuscriptExpression create()
		{
			return new ParallelExecution();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("executeAll", executeAll);
			// The array is written only when there are children, which matches unSerialize keeping
			// the empty array when "commands" is absent.
			if (myCommands.Length > 0)
			{
                var array = serializer.addArray("commands");
                for (var i = 0; i < myCommands.Length; i++)
				{
					var command = myCommands[i];
					command.serialize(array.addItem());
				}
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
            base.unSerialize(serializer);
            executeAll = serializer.getBool("executeAll", false);
			var array = serializer.getArray("commands");
			if (array != null)
			{
                myCommands = new IManuscriptExpression[array.size()];
                for (var i = 0; i < array.size(); i++)
				{
					var cmd = array.getItem(i);
					// Children are built through the shared registry, so an unknown child command
					// becomes a NOPExpression.
					myCommands[i] = Manuscript.createExpression(cmd);
					myCommands[i].unSerialize(cmd);
				}
			}
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			for (var i = 0; i < myCommands.Length; i++)
            {
                var command = myCommands[i];
                var rr = command.execute(script, deltaTime);
                if (rr && !executeAll)
				{
                    // Clears every child, including the ones that did not finish, so their timers
                    // and listeners start fresh next time.
                    clear();
					return true;
                }
			}

			// This path returns without calling clear, so the children keep their state.
			if (executeAll == true)
			{
				return true;
			}

            return false;
        }


        public override void clear()
        {
            base.clear();
            for (var i = 0; i < myCommands.Length; i++)
            {
                var command = myCommands[i];
                command.clear();
            }
        }
    }
}
