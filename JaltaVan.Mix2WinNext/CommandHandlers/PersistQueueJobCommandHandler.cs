/*
 * Replaces the whole persisted job queue with the jobs in the command. Every existing QueuedJob
 * row is marked for removal and one new row is added for each job, and a single SaveChanges stores
 * both. An empty job list therefore leaves the queue empty.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class PersistQueueJobCommandHandler : CommandHandler<MainDbContext, PersistQueueJobCommand>
	{
		public PersistQueueJobCommandHandler(IContextFactory<MainDbContext> dbContextFactory) 
			: base(dbContextFactory)
		{		
		}

		protected override void HandleInternal(PersistQueueJobCommand command, MainDbContext context)
		{
			context.QueuedJobs.RemoveRange(context.QueuedJobs);
			// Each job is stored as indented JSON, and reference loops are skipped instead of
			// raising an error. History dispense jobs are tagged JobType.History, and all other
			// jobs are tagged JobType.Regular.
			var jobsToAdd = command.Jobs.Select(job => new QueuedJob()
			{
				Identifier = job.Identifier,
				DateQueued = DateTime.UtcNow,
				JobType = job is Entities.Dispense.IHistoryUdcpDispenseJob ? JobType.History : JobType.Regular,
				Data = JsonConvert.SerializeObject(job, Formatting.Indented, new JsonSerializerSettings()
				{
					ReferenceLoopHandling = ReferenceLoopHandling.Ignore
				})
			});
			foreach (var item in jobsToAdd)
			{
				context.QueuedJobs.Add(item);
			}
			context.SaveChanges();
		}
	}
}
