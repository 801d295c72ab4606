/*
 * Base view model for every installer screen. It keeps the shared Stateless state machine that the
 * subclasses use to create their commands, and it offers Close and Back commands plus a cached
 * version string for display.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using GalaSoft.MvvmLight;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class InstallerViewModel : ViewModelBase
    {
        private readonly StateMachine<InstallerStates, InstallerTriggers> _stateMachine;

        public InstallerViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine)
        {
            _stateMachine = stateMachine;
        }

        /// <summary>
        /// Subclasses reach the shared machine through this property to fire triggers and create
        /// commands.
        /// </summary>
        protected StateMachine<InstallerStates, InstallerTriggers> StateMachine => _stateMachine;

        /// <summary>
        /// Raising change notices makes the bindings read the Close and Back getters again, so they
        /// get fresh commands.
        /// </summary>
        public void OnFocus()
        {
            RaisePropertyChanged("CloseCommand");
            RaisePropertyChanged("BackCommand");
        }

        private string _version;

        public string Version
        {
            get
            {
                if (_version == null)
                {
                    Version version = typeof(JaltaVan.Mix2WinNext.Common.Settings).Assembly.GetName().Version;
                    _version = version?.ToString(4);
                }

                return _version;
            }
        }

        public ICommand CloseCommand
        {
            get { return StateMachine.CreateCommand(InstallerTriggers.Close); }
        }

        public ICommand BackCommand
        {
            get { return StateMachine.CreateCommand(InstallerTriggers.Back); }
        }
    }
}
