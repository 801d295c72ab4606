using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    /// <summary>
    /// View model for edit schedule screen
    /// </summary>
    public class EditScheduleDialogViewModel : ViewModelBase, IDialog
    {
        private readonly ILocalizationService _localization;
        private readonly IMessageBoxDialogService _messageBoxDialogService;
        private CfgSchedule _schedule;
        private const int TwentyFour = 24;
        private const int ThirtyOne = 31;
        private const int NinetyFive = 59;

        /// <summary>
        /// The delegate for factory
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <returns>and instance of EditScheduleDialogViewModel.</returns>
        public delegate EditScheduleDialogViewModel Factory(CfgSchedule schedule);

        /// <summary>
        /// Occurs when [on dialog completed].
        /// </summary>
        public event DialogCommandDelegate OnDialogCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditScheduleDialogViewModel"/> class.
        /// </summary>
        /// <param name="localization">The localization.</param>
        /// <param name="messageBoxDialogService">The message box dialog service.</param>
        /// <param name="schedule">The schedule.</param>
        public EditScheduleDialogViewModel(ILocalizationService localization, IMessageBoxDialogService messageBoxDialogService, CfgSchedule schedule)
        {
            _localization = localization;
            _messageBoxDialogService = messageBoxDialogService;
            _schedule = schedule;
            OkCommand = new NamedRelayCommand(_localization.Translate(Translations.OK), Ok, null, Key.Return,
                ModifierKeys.None);
            CancelCommand = new NamedRelayCommand(_localization.Translate(Translations.CANCEL), Cancel, null, Key.Escape, ModifierKeys.None);
            // The order must follow the DayOccurence enum values, because SelectedOccurence
            // indexes this list by the enum's integer value. For example, the third entry has
            // index 2 and maps to the third enum member.
            Occurrences = new ObservableCollection<string>(new[] { _localization.Translate(Translations.FIRST), _localization.Translate(Translations.SECOND), _localization.Translate(Translations.THIRD), _localization.Translate(Translations.FOURTH), _localization.Translate(Translations.LAST) });
            // The list starts at Sunday to line up with System.DayOfWeek, where Sunday is 0 and
            // Saturday is 6. SelectedDayOfWeek relies on that index mapping.
            DayOfWeeks = new ObservableCollection<string>(new[] { _localization.Translate(Translations.SUNDAY), _localization.Translate(Translations.MONDAY), _localization.Translate(Translations.TUESDAY), _localization.Translate(Translations.WEDNESDAY), _localization.Translate(Translations.THURSDAY), _localization.Translate(Translations.FRIDAY), _localization.Translate(Translations.SATURDAY) });

        }

        public INamedRelayCommand OkCommand { get; }

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        /// <value>The Cancel command.</value>
        public INamedRelayCommand CancelCommand { get; }

        /// <summary>
        /// Ok returns silently while any field is out of range. OnDialogCompleted is not raised, so
        /// the dialog stays open with no message.
        /// </summary>
        private void Ok()
        {
            if (Schedule.Hour < 0 || Schedule.Hour > TwentyFour)
            {
                return;
            }

            if (Schedule.Minute < 0 || Schedule.Minute > NinetyFive)
            {
                return;
            }

            // Day of month is accepted from 1 to 31 regardless of the month, so 31 passes here
            // even for shorter months.
            if (Schedule.DayOfMonth < 1 || Schedule.DayOfMonth > ThirtyOne)
            {
                return;
            }

            // Interval must be at least 1. Zero or a negative interval blocks completion.
            if (Schedule.Interval < 1)
            {
                return;
            }

            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc/>
        public void Cancel()
        {
            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets or sets the schedule.
        /// </summary>
        /// <value>The schedule.</value>
        public CfgSchedule Schedule
        {
            get => _schedule;
            set
            {
                _schedule = value;
                RaisePropertyChanged(nameof(Schedule));
            }
        }

        /// <summary>
        /// Gets or sets the occurrences.
        /// </summary>
        /// <value>The occurrences.</value>
        public ObservableCollection<string> Occurrences { get; set; }

        /// <summary>
        /// Gets or sets the day of weeks.
        /// </summary>
        /// <value>The day of weeks.</value>
        public ObservableCollection<string> DayOfWeeks { get; set; }

        /// <summary>
        /// Gets or sets the selected occurrence.
        /// </summary>
        /// <value>The selected occurrence.</value>
        public string SelectedOccurence
        {
            // This throws if DayOccurence holds a value outside the five list positions.
            get => Occurrences[(int)Schedule.DayOccurence];
            set
            {
                // A string not found in the list gives index -1, which is cast and stored as is.
                var index = Occurrences.IndexOf(value);
                Schedule.DayOccurence = (DayOccurence)index;
                RaisePropertyChanged(nameof(SelectedOccurence));
            }
        }

        /// <summary>
        /// Gets or sets the selected day of week.
        /// </summary>
        /// <value>The selected day of week.</value>
        public string SelectedDayOfWeek
        {
            get => DayOfWeeks[(int)Schedule.DayOfWeek];
            set
            {
                // The same index mapping as the occurrence list: for example, "Tuesday" at index 2
                // becomes DayOfWeek.Tuesday.
                var index = DayOfWeeks.IndexOf(value);
                Schedule.DayOfWeek = (DayOfWeek)index;
                RaisePropertyChanged(nameof(SelectedDayOfWeek));
            }
        }

        #region Selection controls

        /// <summary>
        /// Gets or sets a value indicating whether [daily schedule].
        /// </summary>
        /// <value><c>true</c> if [daily schedule]; otherwise, <c>false</c>.</value>
        public bool DailySchedule
        {
            get => _schedule.ScheduleType == ScheduleType.Daily;
            set
            {
                // A false value is ignored, because a radio button being unchecked must not change
                // the type. Only the newly checked option sets it.
                if (value)
                {
                    _schedule.ScheduleType = ScheduleType.Daily;
                }

                // All three options are re-raised so the radio buttons that were not clicked
                // refresh their checked state.
                RaisePropertyChanged(nameof(DailySchedule));
                RaisePropertyChanged(nameof(WeeklySchedule));
                RaisePropertyChanged(nameof(MonthlySchedule));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [weekly schedule].
        /// </summary>
        /// <value><c>true</c> if [weekly schedule]; otherwise, <c>false</c>.</value>
        public bool WeeklySchedule
        {
            get => _schedule.ScheduleType == ScheduleType.Weekly;
            set
            {
                if (value)
                {
                    _schedule.ScheduleType = ScheduleType.Weekly;
                }

                RaisePropertyChanged(nameof(DailySchedule));
                RaisePropertyChanged(nameof(WeeklySchedule));
                RaisePropertyChanged(nameof(MonthlySchedule));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [monthly schedule].
        /// </summary>
        /// <value><c>true</c> if [monthly schedule]; otherwise, <c>false</c>.</value>
        public bool MonthlySchedule
        {
            get => _schedule.ScheduleType == ScheduleType.MonthlyDay || _schedule.ScheduleType == ScheduleType.MonthlyWeekday;
            set
            {
                // If the schedule is already monthly, its current monthly type is kept. Otherwise
                // it defaults to a day-of-month schedule.
                if (value && !MonthlySchedule)
                {
                    _schedule.ScheduleType = ScheduleType.MonthlyDay;
                }

                RaisePropertyChanged(nameof(DailySchedule));
                RaisePropertyChanged(nameof(WeeklySchedule));
                RaisePropertyChanged(nameof(MonthlySchedule));

                // The two monthly sub-options depend on the type as well, so they are refreshed
                // together with the top-level choice.
                RaisePropertyChanged(nameof(DayOfMonthSchedule));
                RaisePropertyChanged(nameof(DayOccurenceOfMonthSchedule));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [monthly day schedule].
        /// </summary>
        /// <value><c>true</c> if [monthly day schedule]; otherwise, <c>false</c>.</value>
        public bool DayOfMonthSchedule
        {
            get => _schedule.ScheduleType == ScheduleType.MonthlyDay;
            set
            {
                if (value)
                {
                    _schedule.ScheduleType = ScheduleType.MonthlyDay;
                }

                RaisePropertyChanged(nameof(DailySchedule));
                RaisePropertyChanged(nameof(WeeklySchedule));
                RaisePropertyChanged(nameof(MonthlySchedule));

                RaisePropertyChanged(nameof(DayOfMonthSchedule));
                RaisePropertyChanged(nameof(DayOccurenceOfMonthSchedule));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [monthly week day schedule].
        /// </summary>
        /// <value><c>true</c> if [monthly week day schedule]; otherwise, <c>false</c>.</value>
        public bool DayOccurenceOfMonthSchedule
        {
            get => _schedule.ScheduleType == ScheduleType.MonthlyWeekday;
            set
            {
                if (value)
                {
                    _schedule.ScheduleType = ScheduleType.MonthlyWeekday;
                }

                RaisePropertyChanged(nameof(DailySchedule));
                RaisePropertyChanged(nameof(WeeklySchedule));
                RaisePropertyChanged(nameof(MonthlySchedule));

                RaisePropertyChanged(nameof(DayOfMonthSchedule));
                RaisePropertyChanged(nameof(DayOccurenceOfMonthSchedule));
            }
        }

        #endregion
    }
}
