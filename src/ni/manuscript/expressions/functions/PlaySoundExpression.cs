/*
 * Plays a named sound through the audio manager, choosing the pausable or the ordinary playback
 * call from a flag, and finishes in one call.
 */
using ni.audio;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
	public class PlaySoundExpression : BaseExpression
	{
		private string myName;

		/// <summary>
		/// Defaults to false and is written only when true.
		/// </summary>
		private bool myLoop;

		/// <summary>
		/// Defaults to true and is written only when false; true routes playback through
		/// playSoundPausable.
		/// </summary>
		private bool myIsPausable;

		public PlaySoundExpression()
			: base("playSound")
		{
		}

		public override IManuscriptExpression create()
		{
			return new PlaySoundExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
			if (myLoop)
			{
				serializer.add("loop", myLoop);
			}
			if (!myIsPausable)
			{
				serializer.add("isPausable", myIsPausable);
			}
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			myLoop = serializer.getBool("loop", defaultValue: false);
			myIsPausable = serializer.getBool("isPausable", defaultValue: true);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			if (myIsPausable)
			{
				Core.audioManager.playSoundPausable(myName, myLoop);
			}
			else
			{
				Core.audioManager.playSound(myName, myLoop);
			}
			return true;
		}
	}
}
