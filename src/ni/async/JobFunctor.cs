/*
 * Delegate taking two JobCallback arguments, accept and reject, and returning nothing.
 */
namespace ni.async
{
	public delegate void JobFunctor(JobCallback accept, JobCallback reject);
}
