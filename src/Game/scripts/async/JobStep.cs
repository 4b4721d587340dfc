/*
 * Runs one job step's callback. A catcher's exception is logged and turned into false, meaning not
 * recovered. Other steps' exceptions propagate to Job.runStep, which reports them through
 * errorOccurred.
 */
using System;

namespace ni.async {
    internal class JobStep {
        private JobCallback myCallback;
        private bool myIsCatcher;

        public JobStep(JobCallback callback, bool isCatcher) {
            myCallback = callback;
            myIsCatcher = isCatcher;
        }

        public bool isCatcher() {
            return myIsCatcher;
        }

        public object run(object value, JobBlackboard blackboard) {
            if (myIsCatcher) {
                try {
                    return myCallback(value, blackboard);
                } catch (Exception exc) {
                    UnityEngine.Debug.LogError("" + exc);
                    return false;
                }
            }
            return myCallback(value, blackboard);
        }
    }
}
