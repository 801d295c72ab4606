namespace JaltaVan.Mix2WinNext.Services.Scheduling
{
    using System.Timers;

    /// <summary>
    /// Defines a scheduling service
    /// </summary>
    public interface IScheduler
    {
        /// <summary>
        /// Occurs when the timer's elapsed.
        /// </summary>
        event ElapsedEventHandler Elapsed;

        /// <summary>
        /// Starts the scheduled job(s)
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the scheduled job(s)
        /// </summary>
        void Stop();

        /// <summary>
        /// Sets the time interval between consecutive scheduling events, in ms
        /// </summary>
        double Interval { set; }
    }
}
