/*
 * A manuscript step that starts background music: it reads a track name and a loop flag from JSON,
 * and when run hands both to Core.audioManager and returns true.
 */
namespace ni.manuscript.expressions.functions
{
	using ni.serialization;

	public class AddBackgroundMusicExpression : BaseExpression
	{
		private string myName;
		private bool myLoop;

		public AddBackgroundMusicExpression() : base("addBackgroundMusic")
		{
		}

		public override IManuscriptExpression create()
		{
			return new AddBackgroundMusicExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
			// Loop defaults to true on read, so only a false value needs writing, and a missing
			// key reads back as looping.
			if (!myLoop)
			{
				serializer.add("loop", myLoop);
			}
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			myLoop = serializer.getBool("loop", true);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			Core.audioManager.addBackgroundMusic(myName, myLoop);
			return true;
		}
	}
}
