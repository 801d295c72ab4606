/*
 * One stored log entry: an id, a timestamp, and severity, category, message and exception text.
 */
using System;

namespace JaltaVan.Mix2WinNext.Entities.Logs
{
	public class Log
	{
		public int LogId { get; set; }
		public DateTime Logged { get; set; }
		public string Severity { get; set; }
		public string Category { get; set; }
		public string Message { get; set; }
		public string Exception { get; set; }
	}
}
