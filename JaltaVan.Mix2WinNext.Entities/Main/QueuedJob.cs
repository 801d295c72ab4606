/*
 * A queued job: Guid identifier, queue time, job type and text data.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class QueuedJob
	{
		public Guid Identifier { get; set; }
		public DateTime DateQueued { get; set; }
		public JobType JobType { get; set; }
		public string Data { get; set; }
	}
}
