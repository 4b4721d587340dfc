/*
 * The "waitForAction" command waits for an ActionEvent that matches an action name. On its first
 * tick it reads the name from the variable given in "action" and registers a handler with
 * Core.eventRouter. The handler sets the caught flag and stores the event target's gameObject in
 * the result variable. Later ticks check the timeout, then the caught flag, and on a catch can
 * jump to the label held in the "goto" variable. clear unregisters the handler and resets all
 * state so the command can run again.
 */
using System;
using ni.events;
using ni.game.gameresources.events;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
    public class WaitForAction : BinaryFunctionExpression
    {
        string myGoto;
        string myAction;
        string myTimeout;
        /// <summary>
        /// Timeout in seconds; Single.MaxValue when none is given.
        /// </summary>
        float myTimeoutFloat;

        string myActionName;
        /// <summary>
        /// Guards registration so the handler is added only once per run.
        /// </summary>
        bool myHasListener;
        bool myCaught = false;
        IListenerHolder myListenerHolder;
        float myCurrentTimeout = 0.0f;
        /// <summary>
        /// Script saved at registration so the handler can resolve the result variable outside
        /// execute.
        /// </summary>
        private Manuscript myScript;

        public WaitForAction() : base("waitForAction")
        {
        }


        public override IManuscriptExpression create()
        {
            return new WaitForAction();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("action", myAction);
            if(!String.IsNullOrEmpty(myGoto))
                serializer.add("goto", myGoto);
            if (!String.IsNullOrEmpty(myTimeout))
                serializer.add("timeout", myTimeout);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString("goto", String.Empty);
            myAction = serializer.getString("action", String.Empty);
            myTimeout = serializer.getString("timeout", String.Empty);
            if (String.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = Single.MaxValue;
            }
            else
            {
                // Milliseconds are converted to seconds: "2500" gives 2.5.
                myTimeoutFloat = ni.utils.math.NIMathUtils.ParseToFloat(myTimeout) / 1000;
            }
            base.unSerialize(serializer);
        }

        void eventHandler(ActionEvent evt)
        {
            // myActionName was resolved on the first tick, so changes to the variable afterwards
            // are not seen.
            if (evt.check(myActionName))
            {
                myCaught = true;
                if (evt.myTarget != null)
                {
                    var targetVar = myScript.getVar(myResultVarName);
                    targetVar.setObjectValue(evt.myTarget.gameObject);
                }
            }
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // The timeout is checked before the caught flag, so an action caught on the tick the
            // timeout expires counts as a timeout and takes no jump.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                clear();
                return true;
            }
            if (myCaught)
            {
                clear();
                if (!String.IsNullOrEmpty(myGoto))
                {
                    // The goto value goes through getVar, so it can be either a variable holding
                    // the label or the label itself.
                    var gotoVar = script.getVar(myGoto);
                    return script.gotoLabel(gotoVar.getValue());
                }
                return true;
            }

            if (!myHasListener)
            {
                myHasListener = true;
                // Resets the time that the first tick already added, so the timeout counts from
                // registration.
                myCurrentTimeout = 0.0f;
                var actionVar = script.getVar(myAction);
                myActionName = actionVar.getValue();
                myScript = script;
                myListenerHolder = Core.eventRouter.registerListener<ActionEvent>(eventHandler, true);
            }
            return false;
        }

        public override void clear()
        {
                base.clear();
                if (myListenerHolder != null)
                {
                    myListenerHolder.unlisten();
                    myListenerHolder = null;
                }
                myCaught = false;
                myHasListener = false;
                myCurrentTimeout = 0.0f;
                myScript = null;
        }
    }
}
