/*
 * Holds the command name given by each subclass and an optional label, and supplies defaults:
 * execute completes at once and clear does nothing. serialize writes the command under "cmd" and
 * writes the label only when it is non-empty. unSerialize reads back only the label, since the
 * command is fixed by the constructor.
 */
namespace ni.manuscript.expressions
{
	using ni.serialization;

    /**
	 * Базовый класс для реализации функционала манускриптов разного типа. 
	 */
    public class BaseExpression : IManuscriptExpression, ISerializable
	{
		private string myCommand;
		private string myLabel;

		public BaseExpression(string command)
		{
			myCommand = command;
		}

		public string getCommand()
		{
			return myCommand;
		}

		public string getLabel()
		{
			return myLabel;
		}

		#region Implementation of IManuscriptExpression

		public virtual IManuscriptExpression create()
		{
			return new BaseExpression(myCommand);
		}

		public virtual void serialize(JsonSerializer serializer)
		{
			serializer.add("cmd", myCommand);
			if (!string.IsNullOrEmpty(myLabel))
			{
				serializer.add("label", myLabel);
			}
		}

		public virtual void unSerialize(JsonSerializer serializer)
		{
			myLabel = serializer.getString("label", null);
		}

		public virtual bool execute(Manuscript script, float deltaTime)
		{
			return true;
		}

		public virtual void clear()
		{
		}

		#endregion
	}
}
