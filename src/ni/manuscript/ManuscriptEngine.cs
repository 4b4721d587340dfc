/*
 * Static registry and scheduler for manuscripts. addScript and loadScript put autorun scripts in
 * the running list and all other scripts in a sub-script list, and index every script by name.
 * Engine library scripts come from a config file; they are kept apart and reached only by name
 * through getScript. update runs one step of each running script per call, skips disabled types,
 * and removes finished scripts after firing their completion listeners.
 */
using System;
using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript
{
public static class ManuscriptEngine
{
	/// <summary>
	/// Autorun scripts; only these are stepped by update.
	/// </summary>
	private static List<Manuscript> myScripts = new List<Manuscript>();
	private static Dictionary<string, Manuscript> myScriptsByName = new Dictionary<string, Manuscript>();
	/// <summary>
	/// Non-autorun scripts, which are reached by name, for example by ScriptExpression; update
	/// never steps them.
	/// </summary>
	private static List<Manuscript> mySubScripts = new List<Manuscript>();
	private static Dictionary<string, Manuscript> myEngineScriptsByName = new Dictionary<string, Manuscript>();
	private static List<Manuscript> myEngineScripts = new List<Manuscript>();

	private static bool myExecutionAllowed = true;
	private static readonly Str strLibPath = Str.create ("Config/manuscriptEngineLibrary");

		/// <summary>
		/// update skips any script whose type is in this set, so that script stays paused in the
		/// list until the type is enabled again.
		/// </summary>
		private static HashSet<string> myDisabledScriptTypes = new HashSet<string>();

		/// <summary>
		/// Game scripts shadow engine library scripts that have the same name. Returns null, with a
		/// warning, when neither map has the name.
		/// </summary>
		public static Manuscript getScript(string name)
		{
			Manuscript script;
			myScriptsByName.TryGetValue(name, out script);
			if (script != null)
			{
				return script;
			}

			myEngineScriptsByName.TryGetValue(name, out script);
			if (script == null)
			{
				Debug.LogWarning("ManuscriptEngine: cannot find manuscript with name = " + name);
			}

			return script;
		}

		public static void enableScriptsForType(string type, bool enable)
		{
			if (enable)
			{
				myDisabledScriptTypes.Remove(type);
			}
			else
			{
				myDisabledScriptTypes.Add(type);
			}
		}

		public static Manuscript addScript(Manuscript script)
		{
			if (script.isAutorun())
			{
				myScripts.Add(script);
			}
			else
			{
				mySubScripts.Add(script);
			}
			// A second script with the same name replaces the map entry, but both stay in their
			// lists.
			if (myScriptsByName.ContainsKey(script.getName()))
			{
				myScriptsByName[script.getName()] = script;
			}
			else
			{
				myScriptsByName.Add(script.getName(), script);
			}
			return script;
		}

		public static int getCount()
		{
			return myScripts.Count;
		}

		public static void allowExecution(bool isAllowed)
		{
			myExecutionAllowed = isAllowed;
		}

		/// <summary>
		/// Engine library scripts are left untouched.
		/// </summary>
		public static void removeAll()
		{
			myScripts.Clear();
			mySubScripts.Clear();
			myScriptsByName.Clear();
		}

		public static void update()
		{
			if (!myExecutionAllowed || Core.EDITOR_MODE)
			{
				return;
			}

			// Iterates backwards so that RemoveAt does not shift an unvisited script into the
			// current slot.
			for (var i = myScripts.Count - 1; i >= 0; i--)
			{
				var script = myScripts[i];
				if(myDisabledScriptTypes.Contains(script.getType()))
					continue;

				if (script.isMarkedToRemove())
				{
					script.completed();
					myScripts.RemoveAt(i);
					myScriptsByName.Remove(script.getName());
				}
				else
				{
                    // An exception is logged and the loop goes on; the failing script stays in the
                    // list and retries the same command on the next frame.
                    try 
                    {
					    script.execute(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        Core.errorManager.registerException (e, "");
						Debug.LogError(e.Message);
						Debug.LogError(e.StackTrace);
						Debug.LogError(e.GetType().ToString());
                    }
				}
			}
		}

		public static Manuscript loadScript(JsonSerializer serializer)
		{
			
			var name = serializer.getString("name", string.Empty);
			var script = new Manuscript(name);
			script.unSerialize(serializer);

			addScript(script);
			return script;
		}
		public static void loadEngineScripts()
		{
			var serializer = JsonSerializer.createFromTextFile(strLibPath, false);
			// A missing library file leaves the engine library empty.
			if (serializer == null)
			{
				return;
			}
            var scriptsArray = serializer.getArray("scenarios");
			if (scriptsArray != null)
			{
                for (var i = 0; i < scriptsArray.size(); i++)
				{
					var scriptSerializer = scriptsArray.getItem(i);

					var name = scriptSerializer.getString("name", string.Empty);

					var script = new Manuscript(name);
					script.unSerialize(scriptSerializer);
					addEngineScript(script);
				}
			}
		}

		public static void addEngineScript(Manuscript script)
		{
			myEngineScripts.Add(script);
			if (myEngineScriptsByName.ContainsKey(script.getName()))
			{
				myEngineScriptsByName[script.getName()] = script;
			}
			else
			{
				myEngineScriptsByName.Add(script.getName(), script);
			}
		}
	}
}
