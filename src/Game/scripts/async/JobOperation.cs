/*
 * A singly linked record of a pending insert or cancel, queued by AsyncProcessor and consumed by
 * its worker.
 */
namespace ni.async {
    internal class JobOperation<TJob> {
        public TJob myJob;
        public bool myIsCancel;
        public JobOperation<TJob> myNext;

        public JobOperation(TJob job, bool isCancel, JobOperation<TJob> next) {
            myJob = job;
            myIsCancel = isCancel;
            myNext = next;
        }
    }
}
