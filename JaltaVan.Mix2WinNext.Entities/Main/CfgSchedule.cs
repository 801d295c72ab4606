/*
 * A named schedule: type, hour and minute, interval, weekday, day of month and occurrence, plus
 * seven per-weekday flags; which fields apply to which schedule type is not decided here.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgSchedule
	{
		public string Name { get; set; }
		public ScheduleType ScheduleType { get; set; }
		public int Hour { get; set; }
		public int Minute { get; set; }
		public int Interval { get; set; }
		public System.DayOfWeek DayOfWeek { get; set; }
		public int DayOfMonth { get; set; }
		public DayOccurence DayOccurence { get; set; }
		public bool ActiveOnMonday { get; set; }
		public bool ActiveOnTuesday { get; set; }
		public bool ActiveOnWednesday { get; set; }
		public bool ActiveOnThursday { get; set; }
		public bool ActiveOnFriday { get; set; }
		public bool ActiveOnSaturday { get; set; }
		public bool ActiveOnSunday { get; set; }
	}
}
