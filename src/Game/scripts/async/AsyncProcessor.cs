/*
 * Runs named jobs on one background thread at scheduled times. Callers never touch the
 * time-ordered tree directly: queueJob and cancelJob append insert or cancel records to a linked
 * list under one lock, then signal the tree lock's condition. Inside ThreadFunction, the worker
 * thread runs every due job, applies the pending records, then sleeps until the nearest job is due
 * or a new record arrives. Jobs run, and repeatable ones are re-queued, on that worker thread
 * while the tree lock is held. start must be called before anything runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ni.algo.tree;
using UnityEngine;

namespace ni.async {

    public delegate void ExceptionHandler(Exception exc);

    public class AsyncProcessor {
        /// <summary>
        /// Ticks are 100 ns, so dividing DateTime ticks by 10000 yields milliseconds.
        /// </summary>
        const int MILLISECONDS_IN_TICK = 10000;

        private Thread myProcessorThread;
        private RedBlackTree myJobsQueue = new RedBlackTree();
        private ReentrantLock myJobsQueueLock = new ReentrantLock();

        private JobOperation<FunctionJob> myQueueOperations;
        private JobOperation<FunctionJob> myQueueOperationsTail;
        private ReentrantLock myQueueOperationsLock = new ReentrantLock();
        private HashSet<int> myDeletedJobs = new HashSet<int>();

        private ExceptionHandler myExceptionHandler;

        /// <summary>
        /// Volatile so the worker loop sees stop() from another thread. The loop checks it only
        /// between ThreadFunction passes, after any wait inside a pass ends.
        /// </summary>
        private volatile bool myIsStopped;

        public AsyncProcessor(ExceptionHandler exceptionHandler = null) {
            myProcessorThread = new Thread(new ThreadStart(ProcessorThread));
            myProcessorThread.IsBackground = true;

            log.i("blue", "core", "AsyncProcessor is up");

            if (exceptionHandler == null) {
                myExceptionHandler = exc => {
                                         Debug.LogError("Exception = " + exc.Message + "\n");
                                         Debug.LogError("stackTrace = " + exc.StackTrace + "\n");
                                         Debug.LogError("type = " + exc.GetType() + "\n");
                                     };
            } else {
                myExceptionHandler = exceptionHandler;
            }
        }

        public void start() {
            myProcessorThread.Start();
        }

        public void stop() {
            myIsStopped = true;
        }

        /// <summary>
        /// timeInMilliSeconds is the first delay and, when repeatable, also the repeat interval. A
        /// repeatable job with repeatCount 0 repeats until cancelled. A null or empty name throws.
        /// </summary>
        public FunctionJob queueJob(long timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0) {
            if (jobName == null || jobName.Length == 0) {
                throw new ArgumentNullException("Please, specify job name");
            }

            var functionJob = new FunctionJob(job, jobName, repeatable ? timeInMilliSeconds : 0, repeatCount);
            return _queueFunctionJob(timeInMilliSeconds, functionJob);
        }

        public void cancelJob(FunctionJob functionJob) {
            if (functionJob == null) {
                return;
            }

            _queueOperation(functionJob, true);
        }

        public void setExceptionHandler(ExceptionHandler exceptionHandler) {
            if (exceptionHandler != null) {
                myExceptionHandler = exceptionHandler;
            }
        }

        /// <summary>
        /// Drops both the records not yet applied and every scheduled job. jobsCount counts only
        /// the tree, not pending records.
        /// </summary>
        public void cancelAllJobs() {
            try {
                myQueueOperationsLock._lock();
                myQueueOperations = null;
                myQueueOperationsTail = null;
            } finally {
                myQueueOperationsLock._unlock();
            }

            try {
                myJobsQueueLock._lock();
                myJobsQueue.Clear();
            } finally {
                myJobsQueueLock._unlock();
            }
        }

        public int jobsCount() {
            return myJobsQueue.Count;
        }

        /// <summary>
        /// Stores only the delay; the worker converts it to an absolute execution time when it
        /// applies the record. The delay therefore counts from that pass rather than from this
        /// call.
        /// </summary>
        private FunctionJob _queueFunctionJob(long timeInMillisec, FunctionJob functionJob) {
            functionJob.myGeneration++;
            functionJob.myInTime = timeInMillisec;
            _queueOperation(functionJob, false);
            return functionJob;
        }

        private void _queueOperation(FunctionJob functionJob, bool isCancel) {
            try {
                myQueueOperationsLock._lock();

                if (myQueueOperations == null) {
                    myQueueOperations = new JobOperation<FunctionJob>(null, false, null);
                    myQueueOperationsTail = myQueueOperations;
                } else {
                    var operation = new JobOperation<FunctionJob>(null, false, null);
                    myQueueOperationsTail.myNext = operation;
                    myQueueOperationsTail = operation;
                }

                myQueueOperationsTail.myJob = functionJob;
                myQueueOperationsTail.myIsCancel = isCancel;
            } finally {
                myQueueOperationsLock._unlock();
            }

            // Signalling wakes the worker from await or awaitMilliseconds, so the new record is
            // applied without waiting for the current sleep to end.
            try {
                myJobsQueueLock._lock();
                myJobsQueueLock.signalAll();
            } finally {
                myJobsQueueLock._unlock();
            }
        }

        private void ProcessorThread() {
            while (myProcessorThread.IsAlive && !myIsStopped) {
                ThreadFunction();
            }
        }

        protected void ThreadFunction() {
            // The clock is read once per pass, so all due checks and new execution times in this
            // pass share one value.
            long currentTime = System.DateTime.Now.Ticks / MILLISECONDS_IN_TICK;

            try {
                myJobsQueueLock._lock();
                RBNode node = myJobsQueue.GetMinimumNode();
                while (node != null) {
                    var functionJob = (FunctionJob)node.Key;
                    if (functionJob.myExecutionTime <= currentTime) {
                        myJobsQueue.RB_Delete(node);

                        // Re-queueing happens before execute, so a job that throws still repeats.
                        // With myRepeatCount 3, the first run drops it to 2 and re-queues, the
                        // second drops it to 1 and re-queues, and the third drops it to 0 and
                        // stops: three runs in total.
                        if (functionJob.myRepeatIn != 0) {
                            if (functionJob.myRepeatCount == 0) {
                                _queueFunctionJob(functionJob.myRepeatIn, functionJob);
                            } else {
                                functionJob.myRepeatCount--;
                                if (functionJob.myRepeatCount > 0) {
                                    _queueFunctionJob(functionJob.myRepeatIn, functionJob);
                                }
                            }
                        }
                        try {
                            functionJob.execute();
                        } catch (Exception exc) {
                            myExceptionHandler(exc);
                        }
                    } else {
                        break;
                    }

                    node = myJobsQueue.GetMinimumNode();
                }

                try {
                    myQueueOperationsLock._lock();
                    if (myQueueOperations != null) {
                        myDeletedJobs.Clear();
                        // Records apply in arrival order. A cancel removes the job from the tree
                        // and marks its id, so any later insert of the same job in this batch is
                        // skipped, such as a repeat queued by the loop above.
                        for (JobOperation<FunctionJob> operation = myQueueOperations; operation != null; operation = operation.myNext) {
                            FunctionJob job = operation.myJob;
                            if (operation.myIsCancel) {
                                myJobsQueue.RB_Delete(job);
                                myDeletedJobs.Add(job._id);
                                continue;
                            }

                            if (myDeletedJobs.Contains(job._id)) {
                                continue;
                            }

                            job.myStartTime = currentTime;
                            job.myExecutionTime = currentTime + job.myInTime;
                            myJobsQueue.RB_Insert(job);
                        }

                        myQueueOperations = null;
                    }
                } finally {
                    myQueueOperationsLock._unlock();
                }

                // An empty tree waits until signalled. Otherwise the worker waits for the gap to
                // the earliest job: a job due at 1500 with now at 1200 means a 300 ms sleep. A job
                // that is already due skips the wait.
                if (myJobsQueue.Count == 0) {
                    myJobsQueueLock.await();
                } else {
                    node = myJobsQueue.GetMinimumNode();
                    var nearestFunctionJob = (FunctionJob)node.Key;
                    int timeMilliSeconds = (int)(nearestFunctionJob.myExecutionTime - currentTime);

                    if (timeMilliSeconds > 0) {
                        myJobsQueueLock.awaitMilliseconds(timeMilliSeconds);
                    }
                }
            } finally {
                myJobsQueueLock._unlock();
            }
        }
    }
}
