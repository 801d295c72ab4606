/*
 * Carries the dispense jobs to persist as an IEnumerable. If a deferred query is passed, it runs
 * only when a handler enumerates it.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Dispense;

    /// <summary>
    /// Command to persist the dispense queue.
    /// </summary>
    public class PersistQueueJobCommand : IM2WNCommand
    {
        public PersistQueueJobCommand(IEnumerable<IUdcpDispenseJob> jobs)
        {
            this.Jobs = jobs;
        }

        public IEnumerable<IUdcpDispenseJob> Jobs { get; }
    }
}
