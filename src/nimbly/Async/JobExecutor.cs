/*
 * Runs a chain of Job objects on a stack, where a step can return another Job that runs nested
 * before the outer one continues. Each job first runs its body functor, which reports back through
 * the accept or reject callbacks. Later iterations call the job's runStep with the current result
 * and error plus four continuation callbacks. Every callback re-enters iteration, so a chain that
 * completes synchronously recurses, and iteration hands the next step to Core.jobProcessor once
 * nesting depth or elapsed time passes its limit. When the stack empties, the stored error or
 * result goes to the matching callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ni.async
{
    internal class JobExecutor
    {
        /// <summary>
        /// Deepest synchronous iteration nesting allowed; past it the next step is deferred to the
        /// job processor so the call stack stops growing.
        /// </summary>
        private const int MAX_YIELD_ITERATIONS = 100;

        private Stack<Job> myJobStack = new Stack<Job>();
        /// <summary>
        /// Error and result carried from step to step; runStep receives both, and a result persists
        /// until a later body or step replaces it.
        /// </summary>
        private object myError;
        private object myResult;

        private Job myCurrentJob;
        /// <summary>
        /// Blackboard of the job given to execute; it is passed to the done and error callbacks at
        /// the end.
        /// </summary>
        private JobBlackboard myBlackboard;
        private JobCallback myDoneCallback;
        private JobCallback myUnhandledErrorCallback;

        /// <summary>
        /// Depth of nested iteration calls; zero means none is on the call stack, which is when the
        /// time watcher restarts.
        /// </summary>
        private int myLockCounter;
        /// <summary>
        /// True after a push: the next iteration runs the job's body rather than its next step.
        /// </summary>
        private bool myRunJobBody = true;

        private ni.time.TimeWatcher myWatcher = new ni.time.TimeWatcher("JobTimeWatcher");
        /// <summary>
        /// The default of infinity leaves only the depth limit in effect.
        /// </summary>
        private float myTimeQuoteInMilliseconds = float.PositiveInfinity;

        public JobExecutor(JobCallback doneCallback, JobCallback unhandledErrorCallback, float timeQuoteInMilliseconds = float.PositiveInfinity)
        {
            this.myDoneCallback = doneCallback;
            this.myUnhandledErrorCallback = unhandledErrorCallback;
            this.myTimeQuoteInMilliseconds = timeQuoteInMilliseconds;
        }

        private void setError(object error)
        {
            this.myError = error;
        }

        private void clearError()
        {
            this.myError = null;
        }

        private void acceptJobBody(object result)
        {
            this.myResult = result;
            this.iteration();
        }

        private void rejectJobBody(object error)
        {
            this.setError(error);
            this.iteration();
        }

        private object _accept(object result, JobBlackboard blackboard)
        {
            this.acceptJobBody(result);
            return null;
        }

        private object _reject(object result, JobBlackboard blackboard)
        {
            this.rejectJobBody(result);
            return null;
        }

        private void executeJobBody()
        {
            try
            {
                // Cleared before the functor runs so that an accept or reject fired synchronously
                // inside it moves on to runStep instead of rerunning the body.
                myRunJobBody = false;
                this.myCurrentJob.myFunctor(_accept, _reject);
            }
            catch (Exception e)
            {
                // A throwing body is treated as a rejection with the exception as the error.
                Debug.LogError(e);
                this.rejectJobBody(e);
            }
        }

        private void _errorRecovered(object value = null)
        {
            this.clearError();
            this.iteration();
        }

        private void _errorOccurred(object error)
        {
            this.setError(error);
            this.iteration();
        }

        private void _performCompleted(object result)
        {
            // Only an object whose exact type is Job is pushed as a nested job; a subclass
            // instance is stored as a plain result. A null result keeps the previous one.
            if (result != null && result.GetType() == typeof(Job))
            {
                this.pushJob((Job)result);
            }
            else
            {
                if (result != null)
                {
                    this.myResult = result;
                }
            }
            this.iteration();
        }

        private void _lastStep(object result)
        {
            // Popping returns to the enclosing job, which continues with whatever result or error
            // the nested job left.
            this.popJob();
            if (this.myCurrentJob != null)
            {
                this.iteration();
            }
            else
            {
                // With an error left and no error callback set, neither callback runs.
                if (this.myError != null && this.myUnhandledErrorCallback != null)
                {
                    this.myUnhandledErrorCallback(this.myError, this.myBlackboard);
                }
                else
                {
                    if (this.myError == null && this.myDoneCallback != null)
                    {
                        this.myDoneCallback(this.myResult, this.myBlackboard);
                    }
                }
            }
        }

        private void runJobStep()
        {
            this.myCurrentJob.runStep(this.myResult, this.myError, this._errorRecovered, this._errorOccurred, this._performCompleted, this._lastStep);
        }

        private void pushJob(Job job)
        {
            // The root job's blackboard is parented to the executor's blackboard; a nested job's
            // is parented to the job that produced it, which is current at push time.
            if (this.myCurrentJob == null)
            {
                job.getBlackboard().setParent(this.myBlackboard);
            }
            else
            {
                job.getBlackboard().setParent(this.myCurrentJob.getBlackboard());
            }
            this.myJobStack.Push(job);
            this.myCurrentJob = job;
            this.myRunJobBody = true;
        }

        private void popJob()
        {
            if (this.myJobStack.Count > 0)
            {
                this.myJobStack.Pop();
                this.myCurrentJob = this.myJobStack.Count > 0 ? this.myJobStack.Peek() : null;
            }
            else
            {
                this.myCurrentJob = null;
            }
        }

        private void _iteration()
        {
            if (myRunJobBody)
            {
                this.executeJobBody();
            }
            else
            {
                this.runJobStep();
            }
        }

		void iteration()
		{
			// Elapsed time is measured from the outermost iteration call of the current burst.
			if (myLockCounter == 0)
			{
				myWatcher.start();
			}

			myLockCounter++;

			float curTime = myWatcher.check();		

			// Example: with the default quota, 100 nested calls run inline and the 101st is queued
			// with zero delay; the queued call enters _iteration directly, after this stack has
			// unwound and the counter has dropped back.
			if (curTime > myTimeQuoteInMilliseconds 
				|| myLockCounter > MAX_YIELD_ITERATIONS)
			{
				Core.jobProcessor.queueJob(0, _iteration, "JobChainIteration", false);
			}
			else
			{
				_iteration();
			}
				
			myLockCounter--;
		}

		public void execute(Job job)
		{			
			// Stored before pushing so pushJob parents the first job's blackboard to it.
			this.myBlackboard = job.myBlackboard;
			this.pushJob(job);
			iteration();
		}
	}
}
