/*
 * The "waitForClick" command waits for a click reported by Core.windowManager.isAnyClicked, but
 * only after an initial delay. The delay comes from "delay" in milliseconds and defaults to 0.75
 * seconds. Once the delay has passed, each tick checks for a click and then advances the timeout.
 * On timeout the command jumps to the label held in the "goto" variable, or completes when none is
 * given. clear resets both timers, so the next run waits out the delay again.
 */
using System;
using ni.manuscript.expressions;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
    public class WaitForClick : BinaryFunctionExpression
    {
        string myGoto;
        string myTimeout;
        string myDelay;
        /// <summary>
        /// Default delay, in seconds.
        /// </summary>
        const float defaultDelay = 0.75f;
        float myTimeoutFloat;
        float myDelayFloat;
        float myCurrentTimeout = 0.0f;
        float myCurrentDelay;

        public WaitForClick() : base("waitForClick")
        {
        }

        public override IManuscriptExpression create()
        {
            return new WaitForClick();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if(!string.IsNullOrEmpty(myGoto))
                serializer.add("goto", myGoto);
            if (!string.IsNullOrEmpty(myTimeout))
                serializer.add("timeout", myTimeout);
            if (!string.IsNullOrEmpty(myDelay))
                serializer.add("delay", myDelay);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);
            myDelay = serializer.getString("delay", string.Empty);
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = Single.MaxValue;
            }
            else
            {
                myTimeoutFloat = ni.utils.math.NIMathUtils.ParseToFloat(myTimeout) / 1000;
            }
            if (string.IsNullOrEmpty(myDelay))
            {
                myDelayFloat = defaultDelay;
            }
            else
            {
                myDelayFloat = ni.utils.math.NIMathUtils.ParseToFloat(myDelay) / 1000;
            }
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // Clicks are ignored during the delay. At 60 frames per second, 0.75 seconds takes
            // about 45 ticks.
            if (myCurrentDelay < myDelayFloat)
            {
                myCurrentDelay += deltaTime;
                return false;
            }
            if (Core.windowManager.isAnyClicked())
            {
                clear();
                return true;
            }
            // The timeout starts only after the delay, so the longest wait is the delay plus the
            // timeout.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!String.IsNullOrEmpty(myGoto))
                {
                    var gotoVar = script.getVar(myGoto);
                    // clear runs before gotoLabel so that a jump back to this command starts with
                    // a fresh delay.
                    clear();
                    return script.gotoLabel(gotoVar.getValue());
                }
                clear();
                return true;
            }
            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0.0f;
            myCurrentDelay = 0.0f;
        }
    }
}
