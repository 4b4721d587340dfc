/*
 * Wraps a job delegate with its name, repeat settings and timing, and orders jobs for
 * AsyncProcessor's tree by execution time.
 */
using System;
using UnityEngine;

namespace ni.async {
    public class FunctionJob: IComparable {
        private static int _lastId = 0;

        private JobDelegate myJob;
        internal string myJobName;
        internal long myRepeatIn;
        internal int myRepeatCount;
        internal int myGeneration;

        internal long myStartTime;
        internal long myInTime;
        internal long myExecutionTime;
        internal long myRemainingTime;
        internal bool mySuspended;
        public int _id;

        public FunctionJob(JobDelegate job, string jobName, long repeatIn = 0, int repeatCount = 0) {
            myJob = job;
            myJobName = jobName;
            myRepeatIn = repeatIn;
            myRepeatCount = repeatCount;
            // Ids come from a static counter, so jobs created later get larger ids.
            _id = _lastId++;
        }

        public string name { get { return myJobName; } }

        /// <summary>
        /// Logs the job name, then passes the exception on to the caller.
        /// </summary>
        public void execute() {
            try {
                myJob();
            } catch (Exception exc) {
                Debug.LogError("There was exception in FunctionJob: " + myJobName);
                throw exc;
            }
        }

        /// <summary>
        /// Sorts by myExecutionTime and breaks ties by _id, so two distinct jobs never compare
        /// equal and same-time jobs run in creation order. For example, two jobs both due at 500
        /// with ids 4 and 9 put id 4 first.
        /// </summary>
        public int CompareTo(object obj) {
            if (this == obj) {
                return 0;
            }

            var job = (FunctionJob)obj;
            int result;
            if (myExecutionTime < job.myExecutionTime) {
                result = -1;
            } else if (myExecutionTime == job.myExecutionTime) {
                result = _id.CompareTo(job._id);
            } else {
                result = 1;
            }

            return result;
        }
    }
}
