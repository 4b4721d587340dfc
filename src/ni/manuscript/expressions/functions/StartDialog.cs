/*
 * Runs a named dialog of the current level object through the boot manager and holds the script
 * until the dialog's end callback fires. Without a level object, the step finishes immediately.
 */
using ni.@async;
using ni.game.based;
using ni.game.briefings;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
	public class StartDialog : BinaryFunctionExpression
	{
		private string myDialogName;

		private bool myIsDialogWorking;

		private bool myIsDialogEnded;

		public StartDialog()
			: base("startDialog")
		{
		}

		public override IManuscriptExpression create()
		{
			return new StartDialog();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myDialogName);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myDialogName = serializer.getString("name", string.Empty);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			LevelObject levelObject = LevelObject.getLevelObject();
			if (levelObject != null)
			{
				// The working flag keeps later calls from starting the dialog again while it is
				// still running.
				if (!myIsDialogWorking && !myIsDialogEnded)
				{
					myIsDialogWorking = true;
					Core.getBootManager().processDialog(levelObject.getDialog(myDialogName), delegate
					{
						myIsDialogWorking = false;
						myIsDialogEnded = true;
					});
				}
				if (myIsDialogEnded)
				{
					// Resetting the ended flag lets this instance start the dialog again on its
					// next run. While the dialog runs, the method returns false.
					myIsDialogEnded = false;
					return true;
				}
				return myIsDialogEnded;
			}
			return true;
		}
	}
}
