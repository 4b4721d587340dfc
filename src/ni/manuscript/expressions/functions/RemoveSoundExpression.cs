/*
 * Removes a sound through the audio manager and finishes in one call. The name is a literal read
 * from the "name" key rather than a script variable, and serialize writes it back unchanged.
 */
using ni.audio;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
	public class RemoveSoundExpression : BaseExpression
	{
		private string myName;

		public RemoveSoundExpression()
			: base("removeSound")
		{
		}

		public override IManuscriptExpression create()
		{
			return new RemoveSoundExpression();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			Core.audioManager.removeSound(myName);
			return true;
		}
	}
}
