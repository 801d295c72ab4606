using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.AntiCounterfit;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    /// <summary>
    /// Antie counterfit Dialog View Model
    /// </summary>
    /// <seealso cref="GalaSoft.MvvmLight.ViewModelBase" />
    /// <seealso cref="JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces.IDialog" />
    public class AntiCounterfitDialogViewModel : ViewModelBase, IDialog
    {
        private readonly ILocalizationService _localization;
        private readonly IEnumerable<IRefillCanisterContainer> _canisters;
        private ObservableCollection<AntiCounterfitGridModel> _codes;
        private INamedRelayCommand _cmdCancel;
        private INamedRelayCommand _cmdOK;

        public AntiCounterfitDialogViewModel(
            IEnumerable<IRefillCanisterContainer> canisters,
            ILocalizationService localization,
            IAntiColorantCounterfitValidator antiColorantCounterfitValidator)
        {
            _localization = localization;
            // Materialised once so that the grid models built below and the lookup in
            // GetRefillCanisterContainers see the same container instances. Re-enumerating a lazy
            // sequence could yield new objects, and the codes written back would then be lost.
            canisters = canisters.ToList();
            _canisters = canisters;
            Codes = canisters.Select(c =>
                {
                    var antiCounterfitGridModel = new AntiCounterfitGridModel(antiColorantCounterfitValidator, c.CombinedCanister.CanisterColorant.ColorantId, c.CombinedCanister.CanisterColorant.CfgColorant.ColorantName);
                    // Each row's validity change re-raises the dialog-level IsValid, so anything
                    // bound to it re-evaluates as the user types.
                    antiCounterfitGridModel.PropertyChanged += (sender, args) => { RaisePropertyChanged(nameof(IsValid)); };
                    return antiCounterfitGridModel;
                })
                .ToObservableCollection();
        }

        public ObservableCollection<AntiCounterfitGridModel> Codes
        {
            get => _codes;
            set
            {
                _codes = value;
                RaisePropertyChanged(nameof(Codes));
            }
        }

        public delegate AntiCounterfitDialogViewModel Factory(IEnumerable<IRefillCanisterContainer> canisters);

        /// <summary>
        /// Occurs when [on dialog completed].
        /// </summary>
        public event DialogCommandDelegate OnDialogCompleted;

        /// <inheritdoc/>
        public bool IsValid => _codes.All(c => c.IsValid);

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        /// <value>The Cancel command.</value>
        public INamedRelayCommand CancelCommand
        {
            get
            {
                return _cmdCancel ?? (_cmdCancel = new NamedRelayCommand(
                           _localization.Translate(Translations.CANCEL),
                           Cancel,
                           null,
                           Key.Escape,
                           ModifierKeys.None));
            }
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        /// <value>The ok command.</value>
        public INamedRelayCommand OkCommand
        {
            get
            {
                return _cmdOK ?? (_cmdOK = new NamedRelayCommand(
                           _localization.Translate(Translations.OK),
                           Ok,
                           null,
                           Key.Return,
                           ModifierKeys.None));
            }
        }

        /// <inheritdoc/>
        public void Cancel()
        {
            // Clearing the rows on cancel means GetRefillCanisterContainers afterwards writes no
            // codes and returns the containers untouched.
            Codes.Clear();
            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Oks this instance.
        /// </summary>
        private void Ok()
        {
            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies each entered code onto its container, matched by colorant id. If two containers
        /// share a colorant id, only the first one receives the code. A row with no matching
        /// container makes First throw.
        /// </summary>
        public IEnumerable<IRefillCanisterContainer> GetRefillCanisterContainers()
        {
            foreach (var code in Codes)
            {
                var canister = _canisters.First(c => c.CombinedCanister.CanisterColorant.ColorantId == code.ColorantId);
                canister.AntiCounterfitCode = code.AntiCounterfitCode;
            }

            return _canisters;
        }

        /// <summary>
        /// Closes the specified window.
        /// </summary>
        /// <param name="window">The window.</param>
        private void Close(Window window)
        {
            window.Close();
        }
    }

    /// <summary>
    /// One grid row: a colorant with the anti-counterfeit code entered for it and the validator's
    /// verdict on that code.
    /// </summary>
    public class AntiCounterfitGridModel: ViewModelBase
    {
        private readonly IAntiColorantCounterfitValidator _validator;
        private string _antiCounterfitCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="AntiCounterfitGridModel" /> class.
        /// </summary>
        public AntiCounterfitGridModel(IAntiColorantCounterfitValidator validator, int colorantId, string colorantName)
        {
            _validator = validator;
            ColorantId = colorantId;
            ColorantName = colorantName;
            // Runs once at construction so an empty code already carries a validity result before
            // the user types anything.
            DetermineValidity();
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <value>The color.</value>
        public string ColorantName { get; }

        /// <summary>
        /// Gets or sets the anti counterfit code.
        /// </summary>
        /// <value>The anti counterfit code.</value>
        public string AntiCounterfitCode
        {
            get => _antiCounterfitCode;
            set
            {
                _antiCounterfitCode = value;
                // Every assignment re-runs validation, including assigning the same value again.
                DetermineValidity();
            }
        }

        /// <summary>
        /// Gets the colorant identifier.
        /// </summary>
        /// <value>The colorant identifier.</value>
        public int ColorantId { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is invalid.
        /// </summary>
        /// <value><c>true</c> if this instance is invalid; otherwise, <c>false</c>.</value>
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Determines the validity.
        /// </summary>
        private void DetermineValidity()
        {
            Task.Run(() =>
            {
                // IsValid and IsInvalid are always set as a pair from one validator result, so
                // they stay opposites.
                var isValid = _validator.IsValidAntiCounterfitCode(ColorantId, AntiCounterfitCode);
                IsValid = isValid;
                IsInvalid = !isValid;
                RaisePropertyChanged(nameof(AntiCounterfitCode));
                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged(nameof(IsInvalid));
            });
        }
    }
}
