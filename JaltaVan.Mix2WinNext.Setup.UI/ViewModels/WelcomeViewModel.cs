namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    using System.Windows.Input;
    using JaltaVan.Mix2WinNext.Setup.UI.Enums;
    using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
    using Stateless;

    /// <summary>
    /// Defines the <see cref="WelcomeViewModel" />
    /// </summary>
    public class WelcomeViewModel : InstallerViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeViewModel"/> class.
        /// </summary>
        /// <param name="stateMachine">The stateMachine<see cref="StateMachine{InstallerStates, InstallerTriggers}"/></param>
        public WelcomeViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine)
            : base(stateMachine)
        {
        }

        /// <summary>
        /// Gets the NextCommand.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                // Built from the WelcomeNext trigger on the shared state machine on every read
                // rather than cached, so each binding evaluation calls CreateCommand again.
                return StateMachine.CreateCommand(InstallerTriggers.WelcomeNext);
            }
        }
    }
}
