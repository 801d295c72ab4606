/*
 * Builds a one-line English description of a CfgSchedule for display, with the wording chosen by
 * ScheduleType. Anything that is not a CfgSchedule, and any schedule type not listed, gives an
 * empty string; ConvertBack throws NotSupportedException.
 */
using JaltaVan.Mix2WinNext.Entities.Main;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    public class ScheduleDescriptionConvertor : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is CfgSchedule schedule)) return string.Empty;
            switch (schedule.ScheduleType)
            {
                case ScheduleType.Daily:
                    // D2 pads hour and minute to two digits, so Hour 7 and Minute 5 print as
                    // 07:05.
                    return $"Ever {schedule.Interval} day(s) at {schedule.Hour:D2}:{schedule.Minute:D2}";
                case ScheduleType.WeekByWeek:
                    // Active days are appended as comma-terminated abbreviations in
                    // Monday-to-Sunday order, and the final comma is cut below; for example,
                    // Monday and Friday give "Mon,Fri".
                    string dow = string.Empty;
                    if (schedule.ActiveOnMonday) dow += "Mon,";
                    if (schedule.ActiveOnTuesday) dow += "Tue,";
                    if (schedule.ActiveOnWednesday) dow += "Wed,";
                    if (schedule.ActiveOnThursday) dow += "Thur,";
                    if (schedule.ActiveOnFriday) dow += "Fri,";
                    if (schedule.ActiveOnSaturday) dow += "Sat,";
                    if (schedule.ActiveOnSunday) dow += "Sun,";
                    // With no active day, dow stays empty and nothing is trimmed.
                    if (dow.EndsWith(","))
                    {
                        dow = dow.Substring(0, dow.Length - 1);
                    }
                    return $"Every {schedule.Interval} week(s) on {dow} at {schedule.Hour:D2}:{schedule.Minute:D2}";
                case ScheduleType.DayOfMonth:
                    return $"Day {schedule.DayOfMonth} every {schedule.Interval} month(s) at {schedule.Hour:D2}:{schedule.Minute:D2}";
                case ScheduleType.MonthByMonth:
                    // DayOccurence and DayOfWeek are printed through their default string
                    // conversion.
                    return $"{schedule.DayOccurence} {schedule.DayOfWeek} of every {schedule.Interval} month(s) at {schedule.Hour:D2}:{schedule.Minute:D2}";
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
