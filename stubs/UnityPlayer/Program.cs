// Stand-in for the Unity player: the program's entry point. It sets the working directory to src/, names the player window
// through the user32 stand-in, builds the boot scene in code (main camera + the game's boot manager) and hands over to the
// command loop (Commands.cs), which runs the frames.
using System;
using System.IO;
using UnityEngine;

namespace UnityPlayer
{
    public static class Program
    {
        /// <summary>The boot scene's one script: the game's boot manager, found by reflection (the game's build may not have it yet).</summary>
        public const string BootManagerTypeName = "dracula.DraculaBootManager, Game";

        /// <summary>The tween editor's OnGUI tool, started instead of the boot scene by --tween-editor.</summary>
        public const string TweenEditorTypeName = "TweenEditor.BaseGUI, Game";

        public static int Main(string[] args)
        {
            // A command file named on the command line is read relative to the directory the player was started from.
            TextReader commands = Console.In;
            string commandFile = null;
            bool tweenEditor = args.Length > 0 && args[0] == "--tween-editor";
            if (tweenEditor) args = args[1..];
            if (args.Length > 1)
            {
                Console.Error.WriteLine("usage: UnityPlayer [--tween-editor] [COMMAND-FILE]   (commands are read from standard input without a file)");
                return 2;
            }
            if (args.Length == 1)
            {
                commandFile = Path.GetFullPath(args[0]);
                if (!File.Exists(commandFile))
                {
                    Console.Error.WriteLine("UnityPlayer: command file not found: " + commandFile);
                    return 2;
                }
            }

            string src = findSrcFolder();
            if (src == null)
            {
                Console.Error.WriteLine("UnityPlayer: cannot find the src folder (src/Game.csproj) above " + AppContext.BaseDirectory +
                                        " or " + Directory.GetCurrentDirectory());
                return 1;
            }
            Directory.SetCurrentDirectory(src);
            Console.Out.WriteLine("[player] working directory: " + src);

            Type bootType = Type.GetType(tweenEditor ? TweenEditorTypeName : BootManagerTypeName, false);
            if (bootType == null)
            {
                string name = tweenEditor ? TweenEditorTypeName : BootManagerTypeName;
                string typeName = name.Substring(0, name.IndexOf(','));
                Console.Out.WriteLine("[player] " + shortName(typeName) + " is not in the game build yet: " + typeName +
                                      " was not found in Game.dll, so the boot scene cannot be built.");
                Console.Out.Flush();
                return 1;
            }
            if (!typeof(MonoBehaviour).IsAssignableFrom(bootType))
            {
                Console.Out.WriteLine("[player] " + bootType.FullName + " is not a MonoBehaviour: the boot scene cannot be built.");
                Console.Out.Flush();
                return 1;
            }

            WindowTitle.set(Application.productName);

            if (tweenEditor) buildTweenEditorScene(bootType);
            else buildBootScene(bootType);
            Console.Out.Flush();

            if (commandFile != null)
            {
                using (StreamReader reader = new StreamReader(commandFile))
                    return new Commands(reader).run();
            }
            return new Commands(commands).run();
        }

        private static string shortName(string typeName)
        {
            int dot = typeName.LastIndexOf('.');
            return dot < 0 ? typeName : typeName.Substring(dot + 1);
        }

        /// <summary>src/ found from the executable's folder or the current directory, walking up: a folder holding src/Game.csproj, or src itself.</summary>
        private static string findSrcFolder()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                DirectoryInfo dir = new DirectoryInfo(start);
                while (dir != null)
                {
                    if (dir.Name == "src" && File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) return dir.FullName;
                    string candidate = Path.Combine(dir.FullName, "src");
                    if (File.Exists(Path.Combine(candidate, "Game.csproj"))) return candidate;
                    dir = dir.Parent;
                }
            }
            return null;
        }

        /// <summary>
        /// The tween editor's scene: the main camera, an event system, a "cube" (a cube primitive's parts: mesh filter, mesh renderer with the default material, box collider) and
        /// "TweenEditor" carrying BaseGUI with its `cube` field set to the cube's Transform, as the scene file would set it.
        /// </summary>
        private static void buildTweenEditorScene(Type guiType)
        {
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            cameraObject.AddComponent<AudioListener>();

            GameObject cube = new GameObject("cube");
            cube.AddComponent<MeshFilter>();
            cube.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            cube.AddComponent<BoxCollider>();

            // BaseGUI.Update ticks ni.Core, whose window manager asks EventSystem.current: the scene holds one, as Unity's UI scenes do.
            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
            eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();

            GameObject guiObject = new GameObject("TweenEditor");
            try
            {
                Component gui = guiObject.AddComponent(guiType);
                guiType.GetField("cube").SetValue(gui, cube.transform);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Console.Out.WriteLine("[player] tween editor scene built: \"Main Camera\" (orthographic, at (0, 0, -10)), \"EventSystem\", \"cube\" and \"" + guiObject.name +
                                  "\" carrying " + guiType.FullName + " (its cube field set); " + Screen.width + "x" + Screen.height + ", " +
                                  PlayerLoop.frameStep.ToString(System.Globalization.CultureInfo.InvariantCulture) + " s a frame");
        }

        /// <summary>The boot scene as Unity would load it: the main camera, then the object carrying the boot manager (Awake runs as they are made).</summary>
        private static void buildBootScene(Type bootType)
        {
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            cameraObject.AddComponent<AudioListener>();

            GameObject bootObject = new GameObject(bootType.Name);
            try
            {
                bootObject.AddComponent(bootType);
            }
            catch (Exception e)
            {
                // Unity logs an exception thrown in Awake and goes on loading the scene.
                Debug.LogException(e);
            }
            Console.Out.WriteLine("[player] boot scene built: \"Main Camera\" (orthographic, at (0, 0, -10)) and \"" + bootObject.name +
                                  "\" carrying " + bootType.FullName + "; " + Screen.width + "x" + Screen.height + ", " +
                                  PlayerLoop.frameStep.ToString(System.Globalization.CultureInfo.InvariantCulture) + " s a frame");
        }
    }
}
