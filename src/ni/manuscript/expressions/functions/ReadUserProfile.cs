/*
 * Reads a boolean from the user profile under the key held in the first script variable and stores
 * it in the result variable.
 */
using ni.utils.debug;

namespace ni.manuscript.expressions.functions
{
	public class ReadUserProfile : BinaryFunctionExpression
	{
		public ReadUserProfile()
			: base("readUserProfile")
		{
		}

		public override IManuscriptExpression create()
		{
			return new ReadUserProfile();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VarExpression var2 = script.getVar(myResultVarName);
			// In debug mode with AlwaysShowTutorials set, keys starting with tutorial_level_ or
			// tutorial_map_ read as false without consulting the profile.
			if (SystemConstants.DebugMode && DebugConfig.getBool("AlwaysShowTutorials", defaultVal: false) && (var.getValue().StartsWith("tutorial_level_") || var.getValue().StartsWith("tutorial_map_")))
			{
				var2.setValue(value: false);
				return true;
			}
			bool value = Core.userProfile.getBool(var.getValue());
			var2.setValue(value);
			return true;
		}
	}
}
