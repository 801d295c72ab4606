/*
 * Periodically sends a clean command for each customer found idle beyond a configured number of
 * years, but only while the general GDPR consent-required setting is on. Initialize starts a timer
 * whose ticks hand CleanCustomers to the thread pool. CleanCustomers reads the settings, computes
 * the idle start date, asks the idle-customer query for matching customers and sends one clean
 * command per customer. Dispose stops the timer and clears IsInitialized.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    public class CustomerCleanService : ICustomerCleanService, IDisposable
    {
        /// <summary>
        /// Delay before the first run when Initialize is called without a delay.
        /// </summary>
        private readonly TimeSpan InitializeDelay = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Interval between runs after the first one.
        /// </summary>
        private readonly TimeSpan PeriodicallyDelay = TimeSpan.FromHours(12);
        private readonly ISettingsService _settingsService;
        private readonly IQueryHandler<FindCustomersByIdlePeriodQuery, IList<Customer>> _getIdleCustomersQueryHandler;
        private readonly ICommandHandler<CleanCustomerCommand> _cleanCustomerCommandHandler;
        /// <summary>
        /// Keeping the timer in a field keeps it referenced so it goes on firing; it stays null
        /// until Initialize runs.
        /// </summary>
        private System.Threading.Timer cleanTimer;

        public CustomerCleanService(
            ISettingsService settingsService,
            IQueryHandler<FindCustomersByIdlePeriodQuery, IList<Customer>> getIdleCustomersQueryHandler,
            ICommandHandler<CleanCustomerCommand> cleanCustomerCommandHandler)
        {
            _settingsService = settingsService;
            _getIdleCustomersQueryHandler = getIdleCustomersQueryHandler;
            _cleanCustomerCommandHandler = cleanCustomerCommandHandler;
        }

        public bool IsInitialized { get; private set; }

        public void Initialize(TimeSpan? initializeDelay = null)
        {
            // Repeated calls are ignored so only one timer is created; after Dispose the flag is
            // false again and a new timer can be started.
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            // The first tick comes after initializeDelay (ten minutes by default), then one every
            // twelve hours.
            this.cleanTimer = new System.Threading.Timer(this.OnCleanTimerTick, null, initializeDelay ?? this.InitializeDelay, this.PeriodicallyDelay);
        }

        private void OnCleanTimerTick(object state)
        {
            // The tick queues CleanCustomers as a separate task and returns without waiting for
            // it.
            Task.Run(new Action(this.CleanCustomers));
        }

        private void CleanCustomers()
        {
            if (_settingsService.GetGeneralSettingBool(Settings.GENERALGDPRCONSENTREQUIRED))
            {
                var customerExpirationInYears = _settingsService.GetGeneralSettingInt(
                    Settings.GENERALGDPRCUSTOMEREXPIRATIONPERIODYEARS);

                var today = DateTime.Today;
                // Math.Abs makes a setting of 7 and a setting of -7 both give today minus seven
                // years, and that date is what the idle-customer query receives.
                var idlePeriodStartDate = today.AddYears(-Math.Abs(customerExpirationInYears));

                var customers = _getIdleCustomersQueryHandler.Handle(
                    new FindCustomersByIdlePeriodQuery(idlePeriodStartDate));

                foreach (var customer in customers)
                {
                    // Customers are cleaned one at a time, in the order the query returns them.
                    _cleanCustomerCommandHandler.Handle(new CleanCustomerCommand(customer));
                }
            }
        }

        public void Dispose()
        {
            IsInitialized = false;

            cleanTimer?.Dispose();
        }
    }
}
