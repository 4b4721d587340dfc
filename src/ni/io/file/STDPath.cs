/*
 * Constant asset paths under the shared Resources folder, each built by appending to one private
 * base path.
 */
namespace ni.io.file
{
	public static class STDPath
	{
		private const string AssetsResourcesCommonPath = "Assets/Resources/Common";
		public const string AssetsResourcesCommonTexturesPath = AssetsResourcesCommonPath + "/Textures";
		public const string LoggerConfigPath = AssetsResourcesCommonPath + "/Config/loggerConfig.txt";
	}
}
