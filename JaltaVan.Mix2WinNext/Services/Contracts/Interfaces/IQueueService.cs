using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Dispense;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Interface for queueing dispense jobs.
    /// </summary>
    public interface IQueueService
    {
        /// <summary>
        /// Enqueues the specified job.
        /// </summary>
        /// <param name="job">The job.</param>
        void Enqueue(IUdcpDispenseJob job);

        /// <summary>
        /// Gets the queue.
        /// </summary>
        /// <value>
        /// The queue.
        /// </value>
        IEnumerable<IUdcpDispenseJob> Queue { get; }

        /// <summary>
        /// Updates the specified job.
        /// </summary>
        /// <param name="job">The job.</param>
        void Update(IUdcpDispenseJob job);

        /// <summary>
        /// Dequeues the specified job based on identifier.
        /// </summary>
        /// <param name="job">The job.</param>
        void Dequeue(IUdcpDispenseJob job);

        /// <summary>
        /// Dequeues the specified jobs, based on identifiers.
        /// </summary>
        /// <param name="jobs">The jobs.</param>
        void Dequeue(IEnumerable<IUdcpDispenseJob> jobs);

        /// <summary>
        /// Persists the queue upon completion of the last dispense job.
        /// </summary>
        /// <remarks>When the Queue is empty, no file is saved.</remarks>
        void Persist();
    }
}
