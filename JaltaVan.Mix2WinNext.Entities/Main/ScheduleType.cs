/*
 * Four distinct values. WeekByWeek and MonthlyDay are aliases, and MonthlyWeekday and MonthByMonth
 * both equal DayOccurenceOfMonth.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public enum ScheduleType
	{
		Daily,
		Weekly,
		DayOfMonth,
		DayOccurenceOfMonth,
		WeekByWeek = Weekly,
		MonthlyDay = DayOfMonth,
		MonthlyWeekday = DayOccurenceOfMonth,
		MonthByMonth = DayOccurenceOfMonth
	}
}
