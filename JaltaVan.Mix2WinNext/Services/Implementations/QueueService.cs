/*
 * Keeps an in-memory list of dispense jobs, loaded once at construction from the query handler,
 * and lets callers add jobs, remove or replace them by matching identifier, and hand the whole
 * list to the command handler. Changes stay in memory until Persist is called.
 */
using System.Collections.Generic;
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class QueueService : IQueueService
    {
        private readonly IList<IUdcpDispenseJob> _innerQueue;
        private readonly ICommandHandler<PersistQueueJobCommand> _deleteQueuedJobCommandHandler;

        /// <summary>
        /// Returns the internal list itself, so callers see later changes made through this
        /// service.
        /// </summary>
        public IEnumerable<IUdcpDispenseJob> Queue => _innerQueue;

        public QueueService(
            IQueryHandler<IEnumerable<IUdcpDispenseJob>> queuedJobsQueryHandler,
            ICommandHandler<PersistQueueJobCommand> deleteQueuedJobCommandHandler)
        {
            _deleteQueuedJobCommandHandler = deleteQueuedJobCommandHandler;
            _innerQueue = new List<IUdcpDispenseJob>(queuedJobsQueryHandler.Handle()); 
        }
        public void Enqueue(IUdcpDispenseJob job)
        {
            _innerQueue.Add(job);
        }

        public void Dequeue(IUdcpDispenseJob job)
        {
            Dequeue(new List<IUdcpDispenseJob>{job});
        }

        public void Dequeue(IEnumerable<IUdcpDispenseJob> jobs)
        {
            // Copying first lets callers pass Queue itself without modifying the list while
            // enumerating it.
            foreach (var job in jobs.ToList())
            {
                // Only the first job with a matching identifier is removed for each input job.
                _innerQueue.Remove(_innerQueue.FirstOrDefault(dj => dj.Identifier == job.Identifier));
            }
        }

        public void Persist()
        {
            _deleteQueuedJobCommandHandler.Handle(new PersistQueueJobCommand(_innerQueue));
        }

        public void Update(IUdcpDispenseJob job)
        {
            // With no match, the index is -1 and nothing is replaced.
            var i =_innerQueue.IndexOf(_innerQueue.FirstOrDefault(dj => dj.Identifier == job.Identifier));
            if (i!= -1)
            {
                _innerQueue[i] = job;
            }
        }
    }
}
