/*
 * Drives timed callbacks, per-frame listeners and per-frame object updates from a single _tick
 * call. Scheduling, cancelling and resuming a FunctionJob never touch the red-black tree directly:
 * each appends an operation to a linked list that _tick applies in order at its start, so changes
 * made while jobs run take effect on a later tick. Frame listener additions and removals and
 * object removals are deferred the same way. Times are milliseconds from
 * TimeManager.getRealtimeSinceStartup, gameplay or real time as chosen at construction, and
 * myAwaitingTime caches the earliest execution time so a tick with nothing due skips the tree
 * walk.
 */
using System;
using System.Collections.Generic;
using ni.algo.tree;
using ni.exceptions;
using ni.game.based;
using ni.utils.math;

namespace ni.async
{
	public class JobProcessor
	{	
		/// <summary>
		/// Scheduled jobs; the code treats the minimum node as the job due soonest.
		/// </summary>
		private RedBlackTree myJobsQueue = new RedBlackTree();
		
		private float FLOAT_MAX_VALUE = Single.PositiveInfinity;
		/// <summary>
		/// Execution time of the job due soonest, or infinity when none is scheduled.
		/// </summary>
		private float myAwaitingTime = float.PositiveInfinity;
				
		/// <summary>
		/// Head and tail of the pending operation list; a null head means nothing is pending, and
		/// the tail makes each append constant time.
		/// </summary>
		private JobOperation<FunctionJob> myQueueOperations;
		private JobOperation<FunctionJob> myQueueOperationsTail;
        
		private List<FrameListener> myFrameListeners = new List<FrameListener>();		
		private List<FrameListenerOperation> myFrameListenersOperations = new List<FrameListenerOperation>();
		
		/// <summary>
		/// Millisecond timestamp of the previous tick, used for the delta passed to frame
		/// listeners.
		/// </summary>
		private float myLastTimeStamp;
		private bool myIsGameplayTime;

		/// <summary>
		/// Removals are collected in the sets and applied during the next pass, so a removal
		/// requested during an update does not shift indices mid-loop.
		/// </summary>
		private List<BaseObject> myObjectsUpdateQueue = new List<BaseObject>();
		private HashSet<BaseObject> myObjectsRemoveFromUpdater = new HashSet<BaseObject>();
        
		private List<BaseObject> myFixedObjectsUpdateQueue = new List<BaseObject>();
		private HashSet<BaseObject> myFixedObjectsRemoveFromUpdater = new HashSet<BaseObject>();

		/// <summary>
		/// Ids of jobs cancelled in the batch being applied; cleared at the start of each batch.
		/// </summary>
		private HashSet<int> myDeletedJobs = new HashSet<int>();
        
		private ExceptionHandler myExceptionHandler;
        
		private class FrameListenerOperation
		{
			public bool myIsAdded;
			public FrameListener myFrameListener;
			
			public FrameListenerOperation(bool isAdded, FrameListener frameListener)
			{
				myIsAdded = isAdded;
				myFrameListener = frameListener;
			}
		}
        
		public JobProcessor (bool isGameplayTime = false, ExceptionHandler exceptionHandler = null)
		{
			myIsGameplayTime = isGameplayTime;
			// Starting from construction time makes the first tick's delta the time since
			// construction.
			myLastTimeStamp = ni.time.TimeManager.getRealtimeSinceStartup(myIsGameplayTime) * 1000;
			myAwaitingTime = FLOAT_MAX_VALUE;
            
			log.i("blue", "core", "JobProcessor is up");

			if (exceptionHandler == null)
			{
				myExceptionHandler = delegate(Exception exc) 
				{
					UnityEngine.Debug.LogError("Exception = " + exc.Message + "\n");
					UnityEngine.Debug.LogError("stackTrace = " + exc.StackTrace + "\n");
					UnityEngine.Debug.LogError("type = " + exc.GetType().ToString() + "\n");
				};
			}
			else
			{
				myExceptionHandler = exceptionHandler;
			}
		}
        
		//
		//JOBS
		//
        
		public FunctionJob queueJob(int timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0)
		{
			// An empty name fails the same way as null.
			if (jobName == null || jobName.Length == 0)
			{
				throw new System.ArgumentNullException("Please, specify job name");
			}
            
			// A repeatable job gets its delay as repeat interval; otherwise the interval is 0,
			// which the tick treats as run once. repeatCount 0 with a non-zero interval repeats
			// without limit.
			FunctionJob functionJob = new FunctionJob(job, jobName, repeatable ? timeInMilliSeconds : 0, repeatCount);
			
			return _queueFunctionJob(timeInMilliSeconds, functionJob);
		}
        
		public FunctionJob randomQueueJob(int minTimeInMilliSeconds, int maxTimeInMilliSeconds, JobDelegate job, string jobName)
		{
			// Delay comes from NIMathUtils.randomNormal over the two bounds; the job is queued as
			// non-repeating.
			return queueJob(NIMathUtils.randomNormal(minTimeInMilliSeconds, maxTimeInMilliSeconds), job, jobName);
		}
        
		public void cancelJob(FunctionJob functionJob)
		{
			if (functionJob == null)
			{
				return;
			}
            
			// Cancelling only queues the operation; the job stays in the tree until the next tick,
			// which saves its remaining time so resumeJob can continue the countdown.
			_queueOperation(functionJob, true);
		}

		public void setExceptionHandler(ExceptionHandler exceptionHandler)
		{
			if (exceptionHandler != null)
			{
				this.myExceptionHandler = exceptionHandler;
			}
		}
        
		public void cancelAllJobs()
		{
			// Pending operations are dropped with the scheduled jobs, so a queueJob call made
			// earlier in the same frame is lost too.
			myQueueOperations = null;
			myQueueOperationsTail = null;

			myJobsQueue.Clear();
			myAwaitingTime = FLOAT_MAX_VALUE;
		}

		public void resumeJob(FunctionJob functionJob)
		{
			if (functionJob == null)
			{
				return;
			}
            
			// Resume queues an insert; a job that was not suspended gets a fresh delay from its
			// stored myInTime instead.
			_queueOperation(functionJob, false);
		}
        
		public int jobsCount()
		{
			return myJobsQueue.Count;
		}
        
		//
		// FRAME LISTENERS
		//
        
		public void addFramesListener(FrameListener frameListener)
		{
			// A listener still registered but queued for removal counts as registered and is
			// rejected.
			if (myFrameListeners.Contains(frameListener))
			{
				throw new IllegalArgumentException("Such listener already registered");
			}

			for (int i = 0; i < myFrameListenersOperations.Count; ++ i)
			{
				FrameListenerOperation op = myFrameListenersOperations[i];
				if (op.myIsAdded && op.myFrameListener == frameListener)
				{
					throw new IllegalArgumentException("Such listener already queued to add");
				}				
			}

			myFrameListenersOperations.Add(new FrameListenerOperation(true, frameListener));
		}
        
		public void removeFramesListener(FrameListener frameListener)
		{
			// Not checked here; List.Remove ignores a listener that is not present when the
			// operation is applied.
			myFrameListenersOperations.Add(new FrameListenerOperation(false, frameListener));
		}
        
		public int getFrameListenersCount()
		{
			return myFrameListeners.Count;
		}
        
		public List<FunctionJob> __getJobsAsList__for_diagnostic_only()
		{
			List<FunctionJob> result = new List<FunctionJob>();

			// Walks the tree in key order starting from its minimum.
			RBNode minNode = myJobsQueue.GetMinimumNode();
			while (minNode != null)
			{
				result.Add((FunctionJob)minNode.Key);				
				minNode = myJobsQueue.GetNext(minNode);
			}
			return result;
		}
        
		public int getObjectsInUpdaterCount()
		{
			return myObjectsUpdateQueue.Count;
		}
        
		public int getObjectsInFixedUpdaterCount()
		{
			return myFixedObjectsUpdateQueue.Count;
		}

		//
		// OBJECTS UPDATER
		//
			
		public void addObjectToUpdater(BaseObject obj)
		{
			if (myObjectsUpdateQueue.Contains (obj))
			{
				throw new IllegalArgumentException("Object already in updater");
			}
            		
			myObjectsUpdateQueue.Add(obj);
		}
        
		public void removeObjectToUpdater(BaseObject obj)
		{			
			// The object stays in the list until the next updater pass takes it out; a request for
			// an object not in the list is simply cleared.
			myObjectsRemoveFromUpdater.Add(obj);
		}

		private void _processObjectsUpdater()
		{
			// Iterating backwards keeps indices below i valid after RemoveAt, and an object added
			// during an _update is appended past i, so its first update comes on the next pass.
			// Objects whose isAlive is false are dropped without an update.
			for (int i = myObjectsUpdateQueue.Count-1; 0 <= i; -- i)
			{
				BaseObject obj = myObjectsUpdateQueue[i];
				if (myObjectsRemoveFromUpdater.Contains(obj) || obj.isAlive() == false )
				{
					myObjectsUpdateQueue.RemoveAt(i);
					continue;
				}
                
				try
				{
					obj._update();
				}
				catch (Exception exc)
				{
					// An object that throws is removed from the updater before the handler sees
					// the exception.
					myObjectsUpdateQueue.RemoveAt(i);
					log.e("red", "debug", "Error: " + exc.Message + "\n Stack Trace:" + exc.StackTrace + "\n Type:" + exc.GetType().ToString());
					myExceptionHandler(exc);
				}
			}
			// Takes out objects whose removal was requested after their slot was already visited
			// in this pass.
			myObjectsUpdateQueue.RemoveAll(myObjectsRemoveFromUpdater.Contains);
			myObjectsRemoveFromUpdater.Clear();
		}
        		
		//
		// OBJECTS FIXED UPDATER			
		//
        
		public void addObjectToFixedUpdater(BaseObject obj)
		{
			if (myFixedObjectsUpdateQueue.Contains (obj))
			{
				throw new IllegalArgumentException("Object already in updater");
			}
            		
			myFixedObjectsUpdateQueue.Add(obj);
		}
        
		public void removeObjectToFixedUpdater(BaseObject obj)
		{			
			myFixedObjectsRemoveFromUpdater.Add(obj);
		}
        
		/// <summary>
		/// Same as the updater pass but without the isAlive check, so only explicit removals or
		/// exceptions take an object out.
		/// </summary>
		public void _processObjectsFixedUpdater()
		{
			for (int i = myFixedObjectsUpdateQueue.Count-1; 0 <= i; -- i)
			{
				BaseObject obj = myFixedObjectsUpdateQueue[i];
				if (myFixedObjectsRemoveFromUpdater.Contains(obj))
				{
					myFixedObjectsUpdateQueue.RemoveAt(i);
					continue;
				}
                
				try
				{
					obj._fixedUpdate();
				}
				catch (Exception exc)
				{
					myFixedObjectsUpdateQueue.RemoveAt(i);
					log.e("red", "debug", "Error: " + exc.Message + "\n Stack Trace:" + exc.StackTrace + "\n Type:" + exc.GetType().ToString());
					myExceptionHandler(exc);
				}
			}
			myFixedObjectsUpdateQueue.RemoveAll(myFixedObjectsRemoveFromUpdater.Contains);
			myFixedObjectsRemoveFromUpdater.Clear();
		}
        		
		//
		// PRIVATE
		//

		FunctionJob _queueFunctionJob(long timeInMillisec, FunctionJob functionJob)
		{
			functionJob.myGeneration ++;
			// myInTime is only a delay; the absolute execution time is fixed when _tick applies
			// the operation.
			functionJob.myInTime = timeInMillisec;
            
			_queueOperation(functionJob, false);
			return functionJob;
		}
        
		void _queueOperation(FunctionJob functionJob, bool isCancel)
		{
			// The first append creates the head; later ones link after the tail.
			if (myQueueOperations == null)
			{
				myQueueOperations = new JobOperation<FunctionJob>(null, false, null);
				myQueueOperationsTail = myQueueOperations;
			}
			else
			{
				JobOperation<FunctionJob> newJobOperation = new JobOperation<FunctionJob>(null, false, null);
				myQueueOperationsTail.myNext = newJobOperation;
				myQueueOperationsTail = newJobOperation;
			}
			myQueueOperationsTail.myJob = functionJob;
			myQueueOperationsTail.myIsCancel = isCancel;
		}
        
		public void _tick()
		{
			_processObjectsUpdater();
			// Object updates run before any job or frame listener this tick.
			long currentTimestampMs = (long)(ni.time.TimeManager.getRealtimeSinceStartup(myIsGameplayTime) * 1000);
			
			bool recalculateAwaitingTime = false;
			
			RedBlackTree jobsQueue = myJobsQueue;
			
			if (myQueueOperations != null)
			{
				myDeletedJobs.Clear();

				// Operations apply in queue order. Example: cancel then resume of one job in the
				// same frame leaves it cancelled because the resume hits myDeletedJobs; resume
				// then cancel also ends cancelled, with its remaining time saved again.
				for (JobOperation<FunctionJob> queueOperation = myQueueOperations; queueOperation != null; queueOperation = queueOperation.myNext)
				{
					FunctionJob functionJob = queueOperation.myJob;
					if (queueOperation.myIsCancel)
					{
						jobsQueue.RB_Delete(functionJob);
						myDeletedJobs.Add(functionJob._id);

						//Keep remaining time for suspended jobs
						functionJob.myRemainingTime = functionJob.myExecutionTime - currentTimestampMs;
						functionJob.mySuspended = true;
					}
					else
					{
						//make sure not to queue job canceled in the middle of the frame
						if (myDeletedJobs.Contains(functionJob._id))
						{
							continue;
						}
                        
						//If was suspended - use last remaining time for execution
						if (functionJob.mySuspended)
						{
							// Example: a job due at 5000 cancelled at a tick at 4200 saves 800;
							// resumed at a tick at 9000 it becomes due at 9800.
							functionJob.myExecutionTime = currentTimestampMs + functionJob.myRemainingTime;
							functionJob.mySuspended = false;
						}
						else
						{
							functionJob.myStartTime = currentTimestampMs;
							// The delay counts from this tick, not from the queueJob call.
							functionJob.myExecutionTime = currentTimestampMs + functionJob.myInTime;
						}
                        
						jobsQueue.RB_Insert(functionJob);
					}
				}
				myQueueOperations = null;
                
				recalculateAwaitingTime = true;
			}
			
			RBNode node = null;
			// Applied operations may change the earliest job, so the cache is rebuilt from the
			// tree minimum.
			if (recalculateAwaitingTime)
			{
				if (jobsQueue.Count == 0)
				{
					myAwaitingTime = FLOAT_MAX_VALUE;
				}
				else
				{
					node = jobsQueue.GetMinimumNode();
					myAwaitingTime = ((FunctionJob)node.Key).myExecutionTime;
				}
			}
            
			int processCounter = 0;
            
			// Strict comparison: a job due exactly at this timestamp waits for a later tick, but
			// once the walk starts every job due at or before now runs.
			if (myAwaitingTime < currentTimestampMs)
			{
				// Reset first so a tree emptied by this walk leaves no stale wait time.
				myAwaitingTime = FLOAT_MAX_VALUE;
                
				node = jobsQueue.GetMinimumNode();
				while (node != null)
				{
					FunctionJob functionJob = (FunctionJob)node.Key;
					if (functionJob.myExecutionTime <= currentTimestampMs)
					{
						processCounter++;
						jobsQueue.RB_Delete(node);
						// The repeat is queued before execute, so the job body can cancel it, and
						// it is applied on the next tick, so the interval counts from that tick.
						// Example: repeatCount 3 runs three times, dropping to 2, 1 and then 0,
						// which stops requeueing.
						if (functionJob.myRepeatIn != 0)
						{
							if (functionJob.myRepeatCount == 0)
							{
								_queueFunctionJob(functionJob.myRepeatIn, functionJob);
							}
							else
							{
								functionJob.myRepeatCount --;
								if (functionJob.myRepeatCount > 0)
								{
									_queueFunctionJob(functionJob.myRepeatIn, functionJob);
								}
							}
						}
                        
						try
						{
							functionJob.execute();
						}
						catch (Exception exc)
						{
							// A throwing job does not stop the remaining due jobs from running.
							myExceptionHandler(exc);
						}
					}
					else
					{
						// The first job not yet due becomes the new wait time and the walk stops
						// there.
						myAwaitingTime = functionJob.myExecutionTime;
						node = null;
						break;
					}
					// The minimum is re-read after each run because the deletion changed the tree.
					node = jobsQueue.GetMinimumNode();
				}
				
				if (node != null)
				{
					myAwaitingTime = ((FunctionJob)node.Key).myExecutionTime;
				}
			}
			
			// Delta is in milliseconds between tick timestamps.
			float deltaTime = currentTimestampMs - myLastTimeStamp;
			// Queued add and remove requests are applied before listeners run, so a listener added
			// before this tick already receives this tick's delta.
			for (int i = 0; i < myFrameListenersOperations.Count; ++i)
			{
				FrameListenerOperation op = myFrameListenersOperations[i];
				if (op.myIsAdded)
				{
					myFrameListeners.Add(op.myFrameListener);
				}
				else
				{
					myFrameListeners.Remove(op.myFrameListener);
				}
			}
			myFrameListenersOperations.Clear();
			
			// The count is read once; listener changes made inside a callback are queued and
			// applied next tick.
			for (int i = 0, cnt = myFrameListeners.Count; i < cnt; ++ i)
			{
				myFrameListeners[i](deltaTime);
			}
            
			myLastTimeStamp = currentTimestampMs;
		}		
	}
}
