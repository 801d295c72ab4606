/*
 * Immutable result holding a success flag and a count of newly queued jobs, both set only through
 * the constructor.
 */
namespace JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.DispenseRequests
{
    public class ExternalDispenseProcessorResult
    {
        public ExternalDispenseProcessorResult(bool success, int newlyQueuedJobs)
        {
            Success = success;
            NewlyQueuedJobs = newlyQueuedJobs;
        }

        public bool Success { get; }

        public int NewlyQueuedJobs { get; }
    }
}
