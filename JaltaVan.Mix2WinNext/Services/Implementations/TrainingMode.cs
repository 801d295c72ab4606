/*
 * Switches a training mode on and off, keeping the flag in the shared AppSettings.TrainingMode
 * value. Turning it on pauses the registered pausable services, and turning it off resumes them.
 * Each successful switch reinitializes the dispenser with its current configuration and broadcasts
 * this object through the messenger.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class TrainingMode : ITrainingMode
    {
        private readonly IMessengerService _messengerService;
        private readonly IDispenserService _dispenserService;
        private readonly IPausableServiceRegistry _pausableServiceRegistry;

        public TrainingMode(IMessengerService messengerService, IPausableServiceRegistry pausableServiceRegistry, IDispenserService dispenserService)
        {
            _messengerService = messengerService;
            _pausableServiceRegistry = pausableServiceRegistry;
            _dispenserService = dispenserService;
        }

        public bool Active
        {
            get { return AppSettings.TrainingMode; }
            private set { AppSettings.TrainingMode = value; }
        }

        public bool Activate()
        {
            // Returns false when already active. The flag is raised before Pause and set back if
            // Pause returns false, in which case the dispenser is not reinitialized and no message
            // is sent.
            if (!Active)
            {
                Active = true;

                if (_pausableServiceRegistry.Pause())
                {
                    InitializeDispenserAndSendMessage();
                    return true;
                }

                Active = false;
            }

            return false;
        }

        public void Deactivate()
        {
            // Does nothing when inactive; Continue has no result to check, so deactivation always
            // completes.
            if (Active)
            {
                Active = false;

                _pausableServiceRegistry.Continue();

                InitializeDispenserAndSendMessage();
            }
        }

        private void InitializeDispenserAndSendMessage()
        {
            _dispenserService.Initialize(_dispenserService.GetConfiguration());
            _messengerService.BeginSend(this);
        }
    }
}
