/*
 * Carries the schedules for this command's handler to save.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the schedules.
    /// </summary>
    public class SaveSchedulesCommand : IM2WNCommand
    {
        /// <summary>
        /// The list is stored by reference, so edits made to it after construction are visible
        /// through Schedules.
        /// </summary>
        public SaveSchedulesCommand(IList<CfgSchedule> schedules)
        {
            this.Schedules = schedules;
        }

        public IList<CfgSchedule> Schedules { get; }
    }
}
