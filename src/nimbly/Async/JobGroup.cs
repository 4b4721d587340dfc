/*
 * Keeps named jobs on one shared processor, chosen once in the constructor, so callers can
 * replace, check or cancel them by name. The map holds at most one job per name.
 */
using System.Collections.Generic;

namespace ni.async
{
	public class JobGroup 
	{		
		private JobProcessor myJobProcessor;		
		private Dictionary<string, FunctionJob> myJobs = new Dictionary<string, FunctionJob>();
		
		public JobGroup(bool isGameplayJobs)
		{
			if (isGameplayJobs)
			{
				myJobProcessor = Core.gameplayProcessor;
			}
			else
			{
				myJobProcessor = Core.jobProcessor;
			}
		}
		
		public FunctionJob queueJob(int timeInMilliSeconds, JobDelegate job, 
			string jobName, bool repeatable = false, int repeatCount = 0)
		{
			// Cancelling first means that reusing a name stops the earlier job on the processor as
			// well.
			cancelJob(jobName);
            
			FunctionJob returnJob = myJobProcessor.queueJob(timeInMilliSeconds, job, jobName, repeatable, repeatCount);
			myJobs[jobName] = returnJob;
			return returnJob;
		}
		
		public bool hasJob(string jobName)
		{
			return myJobs.ContainsKey(jobName);
		}
		
		public void cancelJob(string jobName)
		{
			FunctionJob job = null;
			myJobs.TryGetValue(jobName, out job);
			if (job != null)
			{
				myJobs.Remove(jobName);
				myJobProcessor.cancelJob(job);
			}
		}
		
		public void cancelAllJobs () 
		{
			// The keys are copied because cancelJob removes entries, and changing a dictionary
			// while enumerating its keys throws.
			List<string> allJobNames = new List<string>(myJobs.Keys);
			for (int i = 0; i < allJobNames.Count; ++ i)
			{
				cancelJob(allJobNames[i]);
			}
		}
	}
}
