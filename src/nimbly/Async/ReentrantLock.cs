/*
 * Exposes Monitor locking and signalling on this instance, so a thread can re-enter a lock it
 * already holds.
 */
using System.Threading;

namespace ni.async
{	
	public class ReentrantLock 
	{
		public ReentrantLock()
		{
		}
		
		public void _lock()
		{
			Monitor.Enter (this);
		}
		public void _unlock()
		{
			Monitor.Exit(this);
		}
		
		// Monitors		
		public void signalAll(){
			Monitor.PulseAll(this);
		}
		
		
		public void await(){
			// The caller must hold the lock.
			Monitor.Wait(this);
		}
		
		public void awaitMilliseconds(int milliseconds){
			Monitor.Wait(this, milliseconds);
		}
	}
}
