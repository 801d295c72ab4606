/*
 * Updates stored schedules from the command, matching each one by Name. For each match it copies
 * the timing fields and the seven weekday flags, then saves all edits with a single SaveChanges.
 */
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SaveSchedulesCommandHandler : CommandHandler<MainDbContext, SaveSchedulesCommand>
    {
        public SaveSchedulesCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveSchedulesCommand command, MainDbContext context)
        {
            foreach (var schedule in command.Schedules)
            {
                // Only the first schedule with this name is changed. A name with no stored row is
                // skipped, so this handler never creates schedules.
                var scheduleToSave = context.CfgSchedules.FirstOrDefault(e => e.Name == schedule.Name);
                if (scheduleToSave != null)
                {
                    // Name is the lookup key and keeps its stored value. The fourteen fields below
                    // are copied whatever they hold, so the command must carry complete schedules
                    // and not only the changed fields.
                    scheduleToSave.ScheduleType = schedule.ScheduleType;
                    scheduleToSave.Hour = schedule.Hour;
                    scheduleToSave.Minute = schedule.Minute;
                    scheduleToSave.Interval = schedule.Interval;
                    scheduleToSave.DayOfWeek = schedule.DayOfWeek;
                    scheduleToSave.DayOfMonth = schedule.DayOfMonth;
                    scheduleToSave.DayOccurence = schedule.DayOccurence;
                    // Each weekday flag is copied on its own, so any mix of active days can be
                    // stored.
                    scheduleToSave.ActiveOnMonday = schedule.ActiveOnMonday;
                    scheduleToSave.ActiveOnTuesday = schedule.ActiveOnTuesday;
                    scheduleToSave.ActiveOnWednesday = schedule.ActiveOnWednesday;
                    scheduleToSave.ActiveOnThursday = schedule.ActiveOnThursday;
                    scheduleToSave.ActiveOnFriday = schedule.ActiveOnFriday;
                    scheduleToSave.ActiveOnSaturday = schedule.ActiveOnSaturday;
                    scheduleToSave.ActiveOnSunday = schedule.ActiveOnSunday;
                }
            }

            context.SaveChanges();
        }
    }
}
