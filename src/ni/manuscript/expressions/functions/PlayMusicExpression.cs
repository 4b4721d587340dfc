/*
 * Starts a named music track through the audio manager and finishes in one call; the name is a
 * literal from the "name" key, not a script variable.
 */
using ni.audio;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
	public class PlayMusicExpression : BaseExpression
	{
		private string myName;

		/// <summary>
		/// Defaults to true when the key is absent. serialize writes it only when false, so a save
		/// and load keep the same value.
		/// </summary>
		private bool myLoop;

		public PlayMusicExpression()
			: base("playMusic")
		{
		}

		public override IManuscriptExpression create()
		{
			return new PlayMusicExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
			if (!myLoop)
			{
				serializer.add("loop", myLoop);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			myLoop = serializer.getBool("loop", defaultValue: true);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			Core.audioManager.playMusic(myName, myLoop);
			return true;
		}
	}
}
