/*
 * Reads every queued job row from the main database in order of queue date. Each row's JSON data
 * is turned back into a dispense job of the matching kind.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using Newtonsoft.Json;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Reads back the dispense jobs that <c>PersistQueueJobCommandHandler</c> stored, oldest first.
    /// </summary>
    public class FindQueuedJobsQueryHandler : QueryHandler<MainDbContext, IEnumerable<IUdcpDispenseJob>>
    {
        public FindQueuedJobsQueryHandler(IContextFactory<MainDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override IEnumerable<IUdcpDispenseJob> HandleInternal(MainDbContext context)
        {
            // The first ToList runs the ordered query in SQL, so deserialisation happens in
            // memory. Rows of JobType.History become HistoryUdcpDispenseJob, and rows of any other
            // job type become ManualUdcpDispenseJob.
            return context.QueuedJobs.OrderBy(j => j.DateQueued).ToList()
                .Select(j => j.JobType == JobType.History
                    ? (IUdcpDispenseJob)JsonConvert.DeserializeObject<HistoryUdcpDispenseJob>(j.Data)
                    : JsonConvert.DeserializeObject<ManualUdcpDispenseJob>(j.Data))
                .ToList();
        }
    }
}
