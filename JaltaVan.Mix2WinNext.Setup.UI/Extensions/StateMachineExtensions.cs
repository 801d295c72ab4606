using GalaSoft.MvvmLight.Command;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.Extensions
{
    public static class StateMachineExtensions
    {
        /// <summary>
        /// Creates a command that fires the trigger, executable while the state machine can fire it.
        /// </summary>
        public static RelayCommand CreateCommand<TState, TTrigger>(this StateMachine<TState, TTrigger> stateMachine, TTrigger trigger)
        {
            // The guard only governs CanExecute; firing a trigger the current state does not
            // permit still makes Fire throw.
            return new RelayCommand(() => stateMachine.Fire(trigger), () => stateMachine.CanFire(trigger));
        }
    }
}
