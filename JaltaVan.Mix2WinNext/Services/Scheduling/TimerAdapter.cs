/*
 * Exposes a System.Timers.Timer as an IScheduler; each explicit interface member forwards to the
 * timer's own Elapsed event, Start, Stop or Interval.
 */
namespace JaltaVan.Mix2WinNext.Services.Scheduling
{
    using System.ComponentModel;
    using System.Timers;

    [DesignerCategory("Code")]
    public class TimerAdapter : Timer, IScheduler
    {
        event ElapsedEventHandler IScheduler.Elapsed
        {
            add
            {
                this.Elapsed += value;
            }

            remove
            {
                this.Elapsed -= value;
            }
        }

        void IScheduler.Start()
        {
            this.Start();
        }

        void IScheduler.Stop()
        {
            this.Stop();
        }

        /// <summary>
        /// Write-only through the interface; the value goes straight to the timer's Interval, which
        /// is in milliseconds.
        /// </summary>
        double IScheduler.Interval
        {
            set
            {
                this.Interval = value;
            }
        }
    }
}
