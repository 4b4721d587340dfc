/*
 * Runs a list of expression commands read from JSON, one command per tick. unSerialize reads each
 * entry's "cmd" string and looks it up in a static registry of prototype expressions that the
 * static constructor fills. It creates a fresh instance with create() and then fills that instance
 * from the entry. execute runs the command at the current index and moves on only when that
 * command returns true; jump commands move the index through gotoLabel instead. Variables live in
 * a per-script map by name, and lookups fall back to a parent script while this one runs nested
 * inside another.
 */
using System;
using System.Collections.Generic;
using ni.async;
using ni.manuscript.expressions.functions;
using ni.serialization;
using UnityEngine;

namespace ni.manuscript
{
	public class Manuscript : ISerializable
	{
		private string myName;
		private string myType;
		private bool myAutorun;
		/// <summary>
		/// Commands in script order; myCurrentCommand indexes into this list.
		/// </summary>
		private List<expressions.IManuscriptExpression> myExpressions = new List<expressions.IManuscriptExpression>();
        /// <summary>
        /// Variables by name, filled when VarExpression commands execute and call addVar.
        /// </summary>
        private Dictionary<string, expressions.VarExpression> myVars = new Dictionary<string, expressions.VarExpression>();
		/// <summary>
		/// Index of the next command to run; a value equal to the command count means the script
		/// has finished.
		/// </summary>
		private int myCurrentCommand = 0;
        /// <summary>
        /// Set by ScriptExpression only for the duration of one nested step, so that getVar can
        /// reach the caller's variables.
        /// </summary>
        private Manuscript myParentScript;

		private VoidDelegate myCompletedDelegate;
		/// <summary>
		/// Prototypes keyed by command string and shared by every script; createExpression calls
		/// create() on them and never hands out the prototype itself.
		/// </summary>
		private static Dictionary<string, expressions.IManuscriptExpression> myClasses = new Dictionary<string, expressions.IManuscriptExpression>();

		/// <summary>
		/// Registers each built-in command before any script is parsed. Command strings must be
		/// unique: addFactoryClass logs the clash and Dictionary.Add then throws ArgumentException.
		/// </summary>
		static Manuscript()
		{
			myClasses.Clear();
			addFactoryClass(new expressions.VarExpression());
            addFactoryClass(new expressions.ConcatExpression());
			addFactoryClass(new expressions.TraceExpression());
            addFactoryClass(new expressions.GotoExpression());
            addFactoryClass(new expressions.functions.PlaySoundExpression());
            addFactoryClass(new expressions.functions.RemoveSoundExpression());
            addFactoryClass(new expressions.functions.PlayMusicExpression());
            addFactoryClass(new expressions.functions.AddBackgroundMusicExpression());
			addFactoryClass(new expressions.ScriptExpression());
			addFactoryClass(new expressions.IfExpression());
			addFactoryClass(new expressions.ParallelExecution());
			addFactoryClass(new expressions.AllCompletedExecution());
			addFactoryClass(new expressions.AllCompletedExpression());
			addFactoryClass(new expressions.AdditionExpression());
            addFactoryClass(new expressions.CompareExpression());
			addFactoryClass(new expressions.NotEqualsCompareExpression());
            addFactoryClass(new expressions.DelayExpression());
            addFactoryClass(new expressions.functions.ReadUserProfile());
            addFactoryClass(new expressions.functions.WriteUserProfileBool());
            addFactoryClass(new expressions.functions.OpenWindow());
            addFactoryClass(new expressions.functions.WaitForAction());
            addFactoryClass(new expressions.functions.WaitForClick());
            addFactoryClass(new expressions.functions.WaitForCalcVar());
            addFactoryClass(new expressions.functions.WaitAndSetForCalcVar());
            addFactoryClass(new expressions.functions.PauseGameplayExpression());
            addFactoryClass(new expressions.functions.GetCalcVar());
            addFactoryClass(new expressions.functions.SetCalcVar());
            addFactoryClass(new expressions.functions.AddCalcVar());
            addFactoryClass(new expressions.functions.GetFirstNotPassedLevel());
            addFactoryClass(new expressions.functions.DestroyExpression());
            addFactoryClass(new expressions.functions.FindByNameExpression());
            addFactoryClass(new expressions.functions.FindByTagExpression());
            addFactoryClass(new expressions.functions.SetTextObject());
            addFactoryClass(new expressions.functions.SetTextFunction());
			addFactoryClass(new expressions.functions.ShadingInScreen());
			addFactoryClass(new expressions.functions.ShadingOutScreen());
			addFactoryClass(new expressions.functions.CreateMeshAnimatorExpression());
			addFactoryClass(new expressions.functions.FindByNameComponentExpression());
			addFactoryClass(new expressions.functions.FindByLabelComponentExpression());
			addFactoryClass(new expressions.functions.ChangeSequenceExpression());
			addFactoryClass(new expressions.functions.DestroyExpressionMA());
			addFactoryClass(new expressions.functions.DarkenAllObjects());
			addFactoryClass(new expressions.functions.RemoveDarkenAllObjects());
            addFactoryClass(new expressions.functions.CheckPathToEntity());
            addFactoryClass(new expressions.functions.CheckObjectDeleted());
            addFactoryClass(new expressions.functions.CheckSequence());
            addFactoryClass(new expressions.functions.OpenTransparentFogScreen());
            addFactoryClass(new expressions.functions.CloseFogScreen());
            addFactoryClass(new expressions.functions.AddTutorialObject());
            addFactoryClass(new expressions.functions.RemoveTutorialObject());
            addFactoryClass(new expressions.functions.RemoveAllTutorialObjects());
            addFactoryClass(new expressions.functions.AddTutorialArrow());
            addFactoryClass(new expressions.functions.RemoveTutorialArrow());
            addFactoryClass(new expressions.functions.OpenDialogBox());
            addFactoryClass(new expressions.functions.OpenTutorialBox());
            addFactoryClass(new expressions.functions.CloseTutorialBox());
            addFactoryClass(new expressions.functions.SetObjectActive());
            addFactoryClass(new expressions.functions.SetObjectLayer());
            addFactoryClass(new expressions.functions.StartDialog());
        }

		public Manuscript(string name)
		{
			myName = name;
		}


		public static void addFactoryClass(expressions.IManuscriptExpression expressionClass)
		{
			// The error is only logged; the Add below still runs and throws for the duplicate key.
			if (myClasses.ContainsKey(expressionClass.getCommand()))
			{
				Debug.LogError("Expression already in map: " + expressionClass.getCommand());
			}
			myClasses.Add(expressionClass.getCommand(), expressionClass);
		}

		public void addCompletedListener(VoidDelegate completed)
		{
			// Delegates are combined, so several listeners can be attached and all of them fire.
			myCompletedDelegate += completed;
		}

		public void removeCompletedListener()
		{
			// Drops every attached listener at once, not just one.
			myCompletedDelegate = null;
		}

		public void setParentScript(Manuscript parent)
		{
            myParentScript = parent;
		}

		public string getName()
		{
			return myName;
		}

		public bool isAutorun()
		{
			return myAutorun;
		}

		public void setAutorun(bool autorun)
		{
			myAutorun = autorun;
		}

		public string getType()
		{
			return myType;
		}

		public void reset()
		{
            // Rewinds to the first command; variables already in myVars are kept.
            myCurrentCommand = 0;
		}

        public void endOfScript()
        {
            // Setting the index to the count makes isMarkedToRemove true, and execute does nothing
            // from then on.
            myCurrentCommand = myExpressions.Count;
        }

        public void addVar(expressions.VarExpression varExpression)
		{
			// The first variable stored under a name is kept, and a later one with the same name
			// is not stored.
			if (!myVars.ContainsKey(varExpression.getName()))
				myVars.Add(varExpression.getName(), varExpression);
		}

		/// <summary>
		/// Looks in this script, then in the parent chain. If the name is still not found, it
		/// returns a new unstored variable whose value is the name itself, so the result is never
		/// null. For example, getVar("5") with no variable named "5" yields the value "5", which
		/// lets operands be literals. Setting a value on such a temporary is lost.
		/// </summary>
		public expressions.VarExpression getVar(string varName)
		{
			expressions.VarExpression result;
			myVars.TryGetValue(varName, out result);
            if (result == null)
                {
                    if (myParentScript != null)
                {
                    result = myParentScript.getVar(varName);
                    if (result != null)
                        return result;
                }
                var var = new expressions.VarExpression();
				var.setValue(varName);
                return var;
            }
            return result;
        }

		

		/// <summary>
		/// "state" is written only for autorun scripts and "type" only when it is non-empty, which
		/// matches the defaults unSerialize applies.
		/// </summary>
		public void serialize(JsonSerializer serializer)
		{
			serializer.add("name", myName);
			if (myAutorun)
				serializer.add("state", "autorun");
			if (!string.IsNullOrEmpty(myType))
				serializer.add("type", myType);
			var commandsArray = serializer.addArray("script");
			foreach (var expression in myExpressions)
				expression.serialize(commandsArray.addItem());
		}

		/// <summary>
		/// Commands are appended to whatever is already in myExpressions. An unknown "cmd" becomes
		/// a NOPExpression through createExpression.
		/// </summary>
		public void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			myAutorun = serializer.getString("state", string.Empty) == "autorun";
			myType = serializer.getString("type", string.Empty);
			var commandsArray = serializer.getArray("script");
			for (var i = 0; i < commandsArray.size(); i++)
			{
				var cmd = commandsArray.getItem(i);
				var expression = createExpression(cmd);
				expression.unSerialize(cmd);
				myExpressions.Add(expression);
			}
		}

		/// <summary>
		/// Called by ManuscriptEngine.update just before a finished script is removed.
		/// </summary>
		public void completed()
		{
			if (myCompletedDelegate != null)
				myCompletedDelegate();
		}
		/// <summary>
		/// Runs at most one command per call. A command that returns false runs again on the next
		/// tick. If a command jumps through gotoLabel and returns false, the new index is kept, so
		/// a goto from index 4 to a label at index 1 leaves the index at 1.
		/// </summary>
		public void execute(float deltaTime)
		{
			if (myCurrentCommand < myExpressions.Count)
			{
				var current = myCurrentCommand;
                if (myExpressions[current].execute(this, deltaTime))
					myCurrentCommand++;
			}
		}
		/// <summary>
		/// Also true for a script with no commands, so such a script counts as finished at once.
		/// </summary>
		public bool isMarkedToRemove()
		{
			return myCurrentCommand >= myExpressions.Count;
		}

		/// <summary>
		/// A missing or unregistered "cmd" gives a NOPExpression rather than null, so callers can
		/// always call unSerialize on the result.
		/// </summary>
		public static expressions.IManuscriptExpression createExpression(JsonSerializer serializer)
		{
			var cmdName = serializer.getString("cmd", string.Empty);
			expressions.IManuscriptExpression expression;
			myClasses.TryGetValue(cmdName, out expression);
			if (expression == null)
			{
				return new expressions.NOPExpression();
			}
			return expression.create();
		}

        /// <summary>
        /// Returns true only for "endOfScript"; the caller's increment then still leaves the index
        /// at or past the count. For any other label it returns false so the caller does not step
        /// past the jump target. An unknown label leaves the index unchanged.
        /// </summary>
        public bool gotoLabel(string label)
        {
            if (label == "endOfScript")
            {
                endOfScript();
                return true;
            }

            _gotoLabel (label);
            return false;
        }

        private void _gotoLabel(string label)
        {
			// Searches from the top, so the first command carrying the label wins.
			for (var i = 0; i < myExpressions.Count; i++)
			{
				var expression = myExpressions[i];
				if (label == expression.getLabel())
				{
					myCurrentCommand = i;
					return;
				}
			}
        }
	}
}
