/*
 * Holds one level's runtime data as a component on a "LevelObjects" GameObject: its number, name,
 * start values, triggers and star time limits. Unserializing clears its children and builds three
 * Z-spaced layers (background, grid and foreground). It then publishes the start values as
 * resource events and starts every trigger listening, stopping them when the object is destroyed.
 * It also pauses the game on focus loss and remembers the last created instance in a static field.
 */
namespace ni.game.based
{
	using utils.calc;
	using UnityEngine;
	using System;
	using ni.serialization;
	using ni.algo.collection;
	using ni.exceptions;
	using ni.utils;
	using ni.utils.str;
	using ni.utils.math;
	using ni.game.logic;
    using ni.game.gameresources.events;
    using ni.events;

    public class LevelObject : SceneBaseObject
	{
		public LevelObject ()
		{
		}
		
		public Trigger[] getTriggers ()
		{
			return myTriggers;
		}

		public void setScaleForZ (float scaleForZ)
		{
			myScaleForZ = scaleForZ;
			// Layers sit at Z 0, -s and -2s, so with s = 150 they are at 0, -150 and -300.
			myBackground.gameObject.transform.localPosition = new Vector3 (0, 0, 0 * myScaleForZ);
			myGridground.gameObject.transform.localPosition = new Vector3 (0, 0, -1 * myScaleForZ);
			myForeground.gameObject.transform.localPosition = new Vector3 (0, 0, -2 * myScaleForZ);
		}

		public void setCompleted (bool isCompleted)
		{
			myCompleted = isCompleted;
		}

		public bool isCompleted ()
		{
			return myCompleted;
		}
		
		public override void serialize (JsonSerializer serializer)
        {
			serializer.add ("levelName", myLevelName);
			
			if (myTriggers != null)
			{
				// Triggers are written only if they exist, and base data is written after the
				// level fields.
				JsonSerializer.Array triggersArray = serializer.addArray ("triggers");
				for (int i = 0; i < myTriggers.Length; ++i)
				{
					Trigger trigger = myTriggers [i];
					trigger.serialize (triggersArray.addItem ());
				}
			}
			
			if (myStartValues != null)
			{
				JsonSerializer startValuesSerializer = serializer.addObject ("startConditions");
				myStartValues.serialize (startValuesSerializer);
            }
			
			base.serialize (serializer);
		}

		public VariablesList getStartValues ()
		{
			return myStartValues;
		}

		public int getLevelNum ()
		{
			return myLevelNum;
		}

		public void setLevelNum (int num)
		{
            // Only values of 1 or more are expected here.
            if(num <= 0)
            {
                new IllegalArgumentException("Trying to set zero or negative level num: " + num);
            }
			myLevelNum = num;
		}
		
		public string getLevelName ()
		{
			return myLevelName;
		}

		public void setLevelName (string name)
		{
			myLevelName = name;
        }
        
        public float getLevelMaxTime()
        {
            return myLevelMaxTime;
        }

        public float getLevel3StarsTime()
        {
            return myLevel3StarsTime;
        }

        public JsonSerializer getSerializer()
        {
            return mySerializer;
        }

        protected override void onSetActive(bool isActive)
        {
            base.onSetActive(isActive);
            Core.eventRouter.fireEvent<LevelSetActiveEvent>(new LevelSetActiveEvent(this, isActive));
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (Core.EDITOR_MODE)
            {
                return;
            }

            // The pause fires only outside editor mode, while the level is not completed, and when
            // the tutorial flag converts to 0 or less.
            if (!hasFocus && !isCompleted() && TypeConvert.asInt(Core.logicManager.getVariableValue(SystemStrings.str_IsTutorialActive)) <= 0)
            {
                Core.eventRouter.fireEvent<ActionEvent>(new ActionEvent("PAUSE_GAME"));
            }
        }
        
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
            // Kept so callers can read the raw level data later through getSerializer.
            mySerializer = serializer;
			myLevelName = serializer.getString("levelName", string.Empty);
			if(string.IsNullOrEmpty(myLevelName))
			{
				// If no name is given, the number set before loading is used, e.g. "12".
				myLevelName = myLevelNum.ToString();
			}


			JsonSerializer serStartConds = serializer.getObject ("startConditions");
			if (serStartConds != null)
			{
				myStartValues = new VariablesList ();
				myStartValues.unSerialize (serStartConds);
				// Each start value is broadcast as a ResourceSetEvent when the level is read.
				myStartValues.forEach ((variable) => 
				{
                    Core.eventRouter.fireEvent(new ResourceSetEvent(variable.getName(), variable.getValue()));
				});
			}
            
			// Walks backward because each immediate destroy removes a child and shifts the later
			// indices.
			for (int i = transform.childCount - 1; i >= 0; -- i)
			{
				Transform child = transform.GetChild (i);
				GameObject.DestroyImmediate (child.gameObject);
			}
			prepareStructure (serializer);
			
			// callOnCreate is passed as false so onCreated runs once, at the end, after triggers
			// and timings exist.
			base._unSerializeImpl(serializer, false);

            JsonSerializer.Array triggersSer = serializer.getArray("triggers");
			if (triggersSer != null)
			{
				myTriggers = new Trigger[triggersSer.size()];
				for (int i = 0; i < myTriggers.Length; ++i)
				{
					Trigger newTrigger = new Trigger(Core.logicManager);
					// A trigger that refers to an unknown variable is reported but still stored
					// and started.
					try
					{
                        newTrigger.unSerialize(triggersSer.getItem(i));
                        
                    }
					catch (LogicManager.VariableNotFoundException exc)
					{
						Core.errorManager.addException(exc,"Trigger cannot be created: " + newTrigger.getAction(), "Нужно поправить переменную " + exc.myVarName + " для триггера " + newTrigger.getAction() + " в файле уровня"); 
					}
					myTriggers[i] = newTrigger;
					newTrigger.startListen();
                }
                // Stops every trigger's listening when this object is destroyed.
                addDestroyHandler(new HookHandler(() => {
                    for (int i = 0; i < myTriggers.Length; ++i)
                    {
                        myTriggers[i].stopListen();
                    }
                }), null);
            }
            else
                myTriggers = new Trigger[0];

            // Uses the level's own property if present, otherwise the variable's default, then
            // scales it by a system multiplier.
            object val = getPropertyValue(LogicHelper.str_3stars_level_time);
            if (val == null)
                myLevel3StarsTime = TypeConvert.asFloat(Core.logicManager.getVariableDefaultValue(LogicHelper.str_3stars_level_time));
            else
                myLevel3StarsTime = TypeConvert.asFloat(val);
            myLevel3StarsTime *= SystemConstants.ThreeStarsLevelTimeMul;
            // Max time = (TwoStarsTimeRatio + OneStarTimeRatio + 1) × the scaled three-star time.
            myLevelMaxTime = (SystemConstants.TwoStarsTimeRatio + SystemConstants.OneStarTimeRatio + 1) * myLevel3StarsTime;
            // Reapplies layer offsets with the current myScaleForZ after base unserialization.
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0 * myScaleForZ);
			myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -1 * myScaleForZ);
			myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -2 * myScaleForZ);
			if (callOnCreate)
			{
				onCreated();
			}
		}

		/// <summary>
		/// Creates the three layer children in order, and overrides must set myBackground,
		/// myGridground and myForeground, which other methods use.
		/// </summary>
		protected virtual void prepareStructure(JsonSerializer serializer)
		{
			myBackground = createObject<DisplayObject>();
			myBackground.gameObject.name = "background";
			addChild(myBackground);
			myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0 * myScaleForZ);
			
			myGridground = createObject<DisplayObject>();
			myGridground.gameObject.name = "gridground";
			addChild(myGridground);
			myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -1 * myScaleForZ);
			
			myForeground = createObject<DisplayObject>();
			myForeground.gameObject.name = "foreground";
			addChild(myForeground);
			myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -2 * myScaleForZ);
		}

        public virtual void onLoaded()
        {

        }

		public void setStartValue (Str key, IComparable value)
		{
			if (myStartValues == null)
			{
				myStartValues = new VariablesList ();
			}
			myStartValues.addVariable(new Variable(key, value));
		}

		/// <summary>
		/// Creates an empty list on first access, so a lookup never hits a null list.
		/// </summary>
		public object getStartValue (Str key) 
		{
			if (myStartValues == null)
			{
				myStartValues = new VariablesList ();
			}
			return myStartValues.getVariableValue(key);
		}
		

		/// <summary>
		/// Returns the instance made by the most recent createLevelObject, or null before any.
		/// </summary>
		public static LevelObject getLevelObject ()
		{
			if (levelObject != null)
			{
				return levelObject;
			}
			else
			{
				return null;
			}
		}
		
		public static LevelObject createLevelObject (Type levelObjectType)
		{
			// Each call creates a new root and replaces the static instance.
			levelObjects = new GameObject ("LevelObjects");
			levelObject = levelObjects.AddComponent (levelObjectType) as LevelObject;
			return levelObject;
		}

		/// <summary>
		/// Z spacing between layers, 0.2 until setScaleForZ changes it.
		/// </summary>
		protected float myScaleForZ = 0.2f;

		private int myLevelNum;
        private string myLevelName;
        private float myLevelMaxTime;
        private float myLevel3StarsTime;
        private bool myCompleted;
        private Trigger[] myTriggers;
        private VariablesList myStartValues;
        private JsonSerializer mySerializer;
        private static GameObject levelObjects;
        private static LevelObject levelObject;
    }
}
