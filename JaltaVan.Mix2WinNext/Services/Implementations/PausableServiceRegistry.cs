/*
 * Pauses and resumes all registered services as a group.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    public class PausableServiceRegistry : IPausableServiceRegistry
    {
        private List<IPausableService> _pausableServices = new List<IPausableService>();

        public void Continue()
        {
            foreach (var item in _pausableServices)
            {
                item.Continue();
            }
        }

        public bool Pause()
        {
            // Services are paused in registration order; when one refuses, the registry calls
            // Continue on every registered service, including those not yet paused, and returns
            // false.
            foreach (var item in _pausableServices)
            {
                bool paused = item.Pause();
                if (!paused)
                {
                    this.Continue();
                    return false;
                }
            }

            return true;
        }

        public void Register(IPausableService service)
        {
            // Duplicates are not filtered, so a service registered twice is paused and continued
            // twice.
            _pausableServices.Add(service);
        }
    }
}
