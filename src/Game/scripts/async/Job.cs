/*
 * Builds a chain of steps with perform and _catch, each of which returns the job so calls can be
 * chained. runStep advances through the chain one step per call, and all steps share one
 * blackboard. complete hands the job and its callbacks to a new JobExecutor.
 */
using System;
using System.Collections.Generic;
using ni.algo;
using ni.time;
using ni.utils.debug;
using UnityEngine;

namespace ni.async {
    public class Job {
        private string myName;
        internal JobFunctor myFunctor;
        private List<JobStep> mySteps = new List<JobStep>();
        internal JobBlackboard myBlackboard = new JobBlackboard();
        /// <summary>
        /// Index of the next step to consider. It only moves forward, so a step never runs twice.
        /// </summary>
        private int myCurrentStep;
        private TimeWatcher mySlowStepReporter = new TimeWatcher("SlowStep");

        public Job(JobFunctor functor, string name) {
            myName = name;
            myFunctor = functor;
        }

        public JobBlackboard getBlackboard() {
            return myBlackboard;
        }

        public void runStep(object result, object error, Callback errorRecovered, Callback errorOccurred, Callback performCompleted, Callback lastStep) {
            // On error, skips forward to the first catcher that returns true, steps past it and
            // reports recovery. Catchers that return false are passed over, and if none recovers,
            // lastStep is called.
            if (error != null) {
                int stepsCount = mySteps.Count;
                while (myCurrentStep < stepsCount) {
                    JobStep step = mySteps[myCurrentStep];
                    if (step.isCatcher()) {
                        var isRecovered = (bool)step.run(error, myBlackboard);
                        if (isRecovered) {
                            myCurrentStep++;
                            errorRecovered(null);
                            return;
                        }
                    }
                    myCurrentStep++;
                }
            } else {
                int stepsCount = mySteps.Count;
                // Without an error, runs only the next non-catcher step, skipping catchers, and
                // reports its result or exception. For example, with steps [perform, _catch,
                // perform] and myCurrentStep 1, the catcher is skipped and step 2 runs.
                while (myCurrentStep < stepsCount) {
                    JobStep step = mySteps[myCurrentStep];
                    if (!step.isCatcher()) {
                        myCurrentStep++;

                        mySlowStepReporter.start();
                        try {
                            object res = step.run(result, myBlackboard);
                            performCompleted(res);
                        } catch (Exception e) {
                            UnityEngine.Debug.LogError(e);
                            errorOccurred(e);
                        }

                        // Logs the step as slow when the watcher reading exceeds 0.1.
                        if (mySlowStepReporter.check() > 0.1) {
                            mySlowStepReporter.stopAndLog(myName);
                        }

                        return;
                    } else {
                        myCurrentStep++;
                    }
                }
            }

            lastStep(null);
        }

        public Job _catch(JobCallback fail) {
            var step = new JobStep(fail, true);
            mySteps.Add(step);

            return this;
        }

        public Job perform(JobCallback accept) {
            var step = new JobStep(accept, false);
            mySteps.Add(step);

            return this;
        }

        public void complete(JobCallback doneCallback, JobCallback unhandledErrorCallback, float timeQuoteInMilliseconds = Single.PositiveInfinity) {
            var executor = new JobExecutor(doneCallback, unhandledErrorCallback, timeQuoteInMilliseconds);
            executor.execute(this);
        }
    }
}
