/*
 * Tracks achievements by mirroring game variables. loadConfig copies every variable of
 * Core.logicManager into a private LogicManager under a "userprofile." prefix, seeds each copy
 * from the user profile, and links each pair with a ListenerHolder that passes on only increases.
 * Each Achieve read from the config owns a Trigger over that private manager. reset restores
 * values and completion flags for a gameplay mode, startListen arms the triggers of achievements
 * not yet completed, _tick advances the private manager, and save writes the state back. reset,
 * startListen and save act only on what loadConfig has built.
 */
using System;
using System.Collections.Generic;
using ni.algo.types;
using ni.events;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.workqueue;
using ni.resources;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.game.achievements {
    // Achieve class to describe config and current state
    public class Achieve : ISerializable {
        // Trigger that listens to the game's state
        Trigger myTrigger;
        // Achieve id
        string myId;
        // Achieve name localization key
        string myNameKey;
        // Achieve description localization key     
        string myDescriptionKey;
        // Icon
        Str myIcon;
        // Flag: is achieve completed
        bool myIsCompleted;

        /// <summary>
        /// The trigger is bound to the manager passed in, which is AchieveManager's private one, so
        /// its conditions read the mirrored "userprofile." variables rather than the live game
        /// variables.
        /// </summary>
        public Achieve(LogicManager logicManager) {
            myTrigger = new Trigger(logicManager);
        }

        // Set/get method for state
        public void setCompleted(bool isCompleted) {
            myIsCompleted = isCompleted;
        }

        public bool getCompleted() {
            return myIsCompleted;
        }

        // Getter method for fields
        public string getId() {
            return myId;
        }

        public string getNameKey() {
            return myNameKey;
        }

        public string getDescriptionKey() {
            return myDescriptionKey;
        }

        public Str getIcon() {
            return myIcon;
        }

        public void startListen() {
            myTrigger.startListen();
        }

        public void stopListen() {
            myTrigger.stopListen();
        }

        // Serialization. Load achieve from config.
        public void serialize(JsonSerializer serializer) {
        }

        public void unSerialize(JsonSerializer serializer) {
            // Missing keys give empty strings. An exception anywhere in this method is caught by
            // loadConfig, which then leaves this achievement out.
            myId = serializer.getString("id", string.Empty);
            myNameKey = serializer.getString("nameKey", string.Empty);
            myDescriptionKey = serializer.getString("descriptionKey", string.Empty);
            myIcon = serializer.getStr("icon");
            myTrigger.unSerialize(serializer.getObject("trigger"));
            // The trigger gets the achievement id only after its own config has been read.
            myTrigger.setParameter(myId);
        }
    }

    // AchieveManager class to manage Achivements
    public class AchieveManager {        
        // LogicManager to store Achievemnts parameters
        static LogicManager myLogicManager = new LogicManager();

        // Collection of Achievemnts configs
        static List<Achieve> myAchievements = new List<Achieve>();

        // Collection of listener holders
        // Each holder bind source variable (game state) with destination variable (Achievements parameter) 
        static List<ListenerHolder> myHolders = new List<ListenerHolder>();

        // Queue to track last showing windopws
        static Queue<Achieve> showAchievesQueue = new Queue<Achieve>();

        // Listener holder internal class
        public class ListenerHolder : Destroyable {
            // Destination variable - Achievemnt parameter
            public CalcVarBase myDestVar;
            /// <summary>
            /// This is the handle returned by addValueListener, kept so that the handler registered
            /// below can detach exactly this listener.
            /// </summary>
            ulong myId;

            public ListenerHolder(CalcVarBase srcVar, CalcVarBase destVar) : base(null) {
                myDestVar = destVar;
                myId = srcVar.addValueListener(setValueListener);
                // Registers cleanup, so destroying the holder removes the listener from the source
                // variable.
                addHandler(() => { srcVar.removeValueListener(myId); }, null);
            }

            /// <summary>
            /// Only gains are added to the destination variable. If the source goes from 3 to 7,
            /// the destination grows by 4. If it then drops to 2, nothing happens. The destination
            /// therefore holds a running total of increases and never follows a decrease.
            /// </summary>
            public void setValueListener(CalcVarBase calcVar, object oldValue, object newValue) {
                float oldFloat = TypeConvert.asFloat(oldValue);
                float newFloat = TypeConvert.asFloat(newValue);
                float deltaFloat = newFloat - oldFloat;
                // If value is increased than inc Achievemnt's variable       
                if (deltaFloat > 0) {
                    myDestVar.inc(deltaFloat);
                }
            }

            /// <summary>
            /// The profile key is the gameplay mode, "_" and the destination name. loadConfig and
            /// save use the same key, so the three stay consistent.
            /// </summary>
            public void reset(string currGameplayMode) {
                // Ger achieve score from profole
                float userValue = Core.userProfile.getFloat(currGameplayMode + "_" + myDestVar.getName());

                myDestVar.setValue(userValue);
            }
        }

        // Get one achieve that needs to show
        public static Achieve getAchieveToShow() {
            // Returns the oldest queued achievement first. When the queue is empty it logs and
            // returns null, so callers can check isShowQueueEmpty beforehand.
            if (showAchievesQueue.Count > 0) {
                return showAchievesQueue.Dequeue();
            }
            log.e("red", "AchieveManager", "Queue to show is empty!");
            return null;
        }

        public static bool isShowQueueEmpty() {
            return showAchievesQueue.Count == 0;
        }
        
        public static void addAchieveToShowQueue(Achieve achieve) {
            showAchievesQueue.Enqueue(achieve);
        }

        public static void loadConfig(string currGameplayMode) {
            // Reset AchieveManager to the default state
            myHolders.Clear();
            // The private manager and the achievement list are replaced, not cleared. Variables
            // and achievements from a previous gameplay mode do not carry over.
            myLogicManager = new LogicManager();
            myAchievements = new List<Achieve>();

            // Clone all game state variables to Achievemnt parameters variables
            List<CalcVarBase> srcVars = Core.logicManager.getVariables();
            for (int i = 0; i < srcVars.Count; i++)
            {
                // For example, a game variable named gold becomes "userprofile.gold".
                Str varName = Str.create("userprofile." + srcVars[i].getName().String); // res name with user profile prefix

                // The initial value comes from the same mode-prefixed key that save writes.
                myLogicManager.addVariableFloat(
                    varName,
                    ni.utils.str.Str.Empty,
                    Core.userProfile.getFloat(currGameplayMode + "_" + varName)
                );

                // Create binding
                myHolders.Add(
                    new ListenerHolder(
                        srcVars[i],
                        myLogicManager.tryGetVariable(
                            varName
                        )
                    )
                );
            }

            // Load achievements config
            JsonSerializer serializer = JsonSerializer.createFromTextFile(strConfigAchievements, true);
            // If the config has no "achievements" array, the list stays empty.
            JsonSerializer.Array achieveArray = serializer.getArray("achievements");
            if (achieveArray != null) {
                for (int i = 0; i < achieveArray.size(); i++) {
                    Achieve achieve = new Achieve(myLogicManager);
                    // A bad entry is logged and skipped, and the remaining entries are still
                    // loaded.
                    try {
                        achieve.unSerialize(achieveArray.getItem(i));
                        myAchievements.Add(achieve);
                    } catch (Exception e) {
                        UnityEngine.Debug.LogError("Cannot unserialize achievement: " + e.Message);
                    }
                }
            }
        }

        public static int getAchievesCount() {
            return myAchievements.Count;
        }

        public static int getCompletedAchievesCount() {
            int count = 0;
            for(int i = 0; i < myAchievements.Count; i++) {
                if(myAchievements[i].getCompleted()) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// A linear search that returns the first achievement with an equal id, or null when none
        /// matches.
        /// </summary>
        public static Achieve getAchieve(string achieveId) {
            for(int i = 0; i < myAchievements.Count; i++) {
                if(myAchievements[i].getId() == achieveId) {
                    return myAchievements[i];
                }
            }
            return null;
        }

        // Load Achievemnts state from the user profile
        public static void reset(string currGameplayMode) {            
            // Overwrites each mirrored variable with the profile value for the given mode.
            for(int idx = 0; idx < myHolders.Count; idx++) {
                ListenerHolder holder = myHolders[idx];
                holder.reset(currGameplayMode);
            }

            // Load each achieve completeness.
            for(int i = 0; i < myAchievements.Count; i++) {
                // The completion flag is read per mode under the "_ACHIEVE_COMPLETED_" key that
                // save writes.
                myAchievements[i].setCompleted(Core.userProfile.getBool(currGameplayMode + "_ACHIEVE_COMPLETED_" + myAchievements[i].getId()));
            }
        }

        // Kind of event handler method that sets specific achievement complete state and add it to showQueue
        public static void setAchieveCompleted(string achieveId, bool isCompleted) {
            // Only the first achievement with a matching id is changed; ids that match nothing are
            // ignored. Only a true flag queues the achievement and fires the "showAchieveWindow"
            // event; false just clears the flag.
            for(int i = 0; i < myAchievements.Count; i++) {
                if(myAchievements[i].getId() == achieveId) {
                    myAchievements[i].setCompleted(isCompleted);                    
                    if(isCompleted) {
                        log.e("red", "AchieveManager", "AM - addAchieveToShowQueue: " + achieveId);
                        showAchievesQueue.Enqueue(myAchievements[i]);
                        log.e("red", "AchieveManager", "AM - fire showAchieveWindow event");
                        Core.eventRouter.fireEvent(new ActionEvent("showAchieveWindow", null));
                    }                    
                    break;
                }
            }
        }

        // Start listening events
        public static void startListen() {
            // Completed achievements do not start listening, so their triggers stay idle.
            for(int i = 0; i < myAchievements.Count; i++) {
                if(!myAchievements[i].getCompleted())
                    myAchievements[i].startListen();
            }

            // The guard keeps the refund listener registered once, however many times startListen
            // is called.
            if(myRefundCostListenerHolder == null) {
                myRefundCostListenerHolder = 
                    Core.eventRouter.registerListener<RefundCostEvent>(
                        (RefundCostEvent evt) => {
                            // Undoes recorded gains for refunded resources. Destination names are
                            // "userprofile." plus the source name, so a refund of 5 for resource R
                            // lowers the variable mirroring "global.R.incremented.counter" by 5. A
                            // refund cannot be undone through ListenerHolder, because that ignores
                            // decreases.
                            for(int j = 0; j < evt.RESOURCES.Count; j++) {
                                CalcVarBase resVal = evt.RESOURCES[j];
                                for(int i = 0; i < myHolders.Count; i++){
                                    ListenerHolder hldr = myHolders[i];
                                    if(hldr.myDestVar.getName() == Str.create("userprofile.global." + resVal.getName() + ".incremented.counter")) {
                                        hldr.myDestVar.dec(resVal.getValue());
                                    }
                                }                        
                            }   
                        }
                    );
            }
        }

        static IListenerHolder myRefundCostListenerHolder = null;
        // Stop achievements state listening
        public static void stopListen() {
            // Calls stopListen on every achievement, including completed ones that were never
            // started.
            for(int i = 0; i < myAchievements.Count; i++)
                myAchievements[i].stopListen();

            // Clearing the field lets the next startListen register the refund listener again.
            if(myRefundCostListenerHolder != null) {
                myRefundCostListenerHolder.unlisten();
                myRefundCostListenerHolder = null;
            }
        }

        // Save Achievemnts states to the user profile.
        public static void save(string currGameplayMode) {
            List<CalcVarBase> vars = myLogicManager.getVariables();
            for(int i = 0; i < vars.Count; i++) {
                // Only save non-zero variables.
                float tmp = TypeConvert.asFloat(vars[i].getValue());
                // A variable whose value is zero writes nothing, so any value already stored under
                // its key stays in the profile.
                if(tmp != 0) {
                    Core.userProfile.setFloat(currGameplayMode + "_" + vars[i].getName(), tmp);
                }
            }
            // Only true flags are written; a stored completion is never cleared here.
            for(int i = 0; i < myAchievements.Count; i++) {
                if(myAchievements[i].getCompleted()) {
                    Core.userProfile.setBool(currGameplayMode + "_ACHIEVE_COMPLETED_" + myAchievements[i].getId(), true);
                }
            }
            Core.userProfile.save(false);
        }

        /// <summary>
        /// Forwards the tick to the private LogicManager that holds the mirrored variables the
        /// triggers read.
        /// </summary>
        public static void _tick() {
            myLogicManager._tick();
        }

        // Achievemnts config
        readonly static Str strConfigAchievements = Str.create("Config/achievements");
    }
}
