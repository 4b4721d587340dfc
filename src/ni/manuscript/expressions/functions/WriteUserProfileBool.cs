/*
 * The "writeUserProfileBool" command resolves the key and the value through getVar, so either can
 * be a literal. It stores true only when the value is exactly "true", saves the profile on every
 * run, and completes in one tick.
 */
namespace ni.manuscript.expressions.functions
{
	public class WriteUserProfileBool : BinaryFunctionExpression
	{
		public WriteUserProfileBool() : base("writeUserProfileBool")
		{
		}

		public override IManuscriptExpression create()
		{
			return new WriteUserProfileBool();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			var key = script.getVar(myVar1);
			var value = script.getVar(myVar2);
			
			// The key is the variable's value, not its name, so an undeclared key name is used
			// literally.
			Core.userProfile.setBool(key.getValue(), value.getValueAsBool ());
			Core.userProfile.save(false);
			return true;
		}
	}
}
