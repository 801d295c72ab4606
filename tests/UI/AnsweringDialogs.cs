/*
 * Implements IMessageBoxDialogService without any window. Each message box call records its
 * description in Shown and returns Answer at once, so a test sets Answer beforehand and checks
 * Shown afterwards. The three message box overloads all end in the first ShowAsync, and the scan
 * dialog maps Answer to a bool. The licence-expired dialog records its own name and returns false.
 * Every other dialog throws NotSupportedException, so a code path that reaches one fails at once.
 */
namespace Mix2WinNext.Tests.UI
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CSharpFunctionalExtensions;
    using JaltaVan.Mix2WinNext.Common.Models;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Models;
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;

    /// <summary>
    /// In place of the program's WPF dialog service (WPF does not run here): answers each message box with
    /// <see cref="Answer"/> and keeps what it was shown; the other dialogs are not on the tested paths.
    /// </summary>
    public class AnsweringDialogs : IMessageBoxDialogService
    {
        /// <summary>
        /// Ok unless a test changes it, so callers asking for confirmation get a positive answer.
        /// </summary>
        public MessageBoxResult Answer { get; set; } = MessageBoxResult.Ok;

        /// <summary>
        /// Descriptions in call order; titles, icons and buttons are not kept.
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// Returns an already completed task, so code awaiting it continues synchronously.
        /// </summary>
        public Task<MessageBoxResult> ShowAsync(MessageBoxIcon icon, MessageBoxButtons buttons, string title, string description, TimeSpan? timeout = null)
        {
            this.Shown.Add(description);
            return Task.FromResult(this.Answer);
        }

        /// <summary>
        /// The translation ids for the buttons are dropped.
        /// </summary>
        public Task<MessageBoxResult> ShowAsync(MessageBoxIcon icon, MessageBoxButtons buttons, long? okTranslationId, long? cancelTranslationId, string title, string description, TimeSpan? timeout = null) => this.ShowAsync(icon, buttons, title, description, timeout);

        /// <summary>
        /// The image is dropped, and Unspecified is used as the icon.
        /// </summary>
        public Task<MessageBoxResult> ShowAsync(string image, MessageBoxButtons buttons, string title, string description, TimeSpan? timeout = null) => this.ShowAsync(MessageBoxIcon.Unspecified, buttons, title, description, timeout);

        /// <summary>
        /// True only when Answer is Ok; the barcode is not recorded in Shown.
        /// </summary>
        public Task<bool> ShowScanCanDialogAsync(string barcode) => Task.FromResult(this.Answer == MessageBoxResult.Ok);

        /// <summary>
        /// Nothing to close, as no dialog stays open.
        /// </summary>
        public void CloseAll()
        {
        }

        /// <summary>
        /// Each of these throws, so any use of these dialogs fails at once.
        /// </summary>
        public Task ShowAsync(object viewModel) => throw new NotSupportedException();
        public Task<CfgCanisterColorant> ShowSelectCanisterAsync(bool showAll = true) => throw new NotSupportedException();
        public Task<string> ShowEnterPasswordAsync() => throw new NotSupportedException();
        public Task ShowSelectUserLevelAndPasswordAsync() => throw new NotSupportedException();
        public Task<string> ShowEnterTextAsync(string title, string description, string defaultText) => throw new NotSupportedException();
        public Task<bool> ShowLoginAsync() => throw new NotSupportedException();
        /// <summary>The licence-expired dialog: closes with the licence still expired.</summary>
        public Task<bool> ShowLicenseExpiredDialogAsync()
        {
            // Records the method name, so tests can tell this dialog apart from message box
            // descriptions in Shown.
            this.Shown.Add(nameof(this.ShowLicenseExpiredDialogAsync));
            return Task.FromResult(false);
        }

        public Task ShowSelectLanguageAsync() => throw new NotSupportedException();
        public Task<double> ShowSelectOpacityAsync() => throw new NotSupportedException();
        public Task<DispenseEntity> ShowDeliveryPromptAsync() => throw new NotSupportedException();
        public Task<OrderDeliveryCustomer> ShowSelectDeliveryAsync() => throw new NotSupportedException();
        public Task<SaveColorContext> ShowSaveColorAsync(DispenseEntity entity) => throw new NotSupportedException();
        public Task<Customer> ShowSelectCustomerDialogAsync(Customer entity) => throw new NotSupportedException();
        public Task<Customer> ShowAddCustomerAsync() => throw new NotSupportedException();
        public Task<TItem> ShowComboBoxDialogAsync<TItem>(string title, string description, TItem defaultValue, IEnumerable<TItem> options) => throw new NotSupportedException();
        public Task<MessageBoxResult> ShowIngredientDialogAsync(IEnumerable<DispenseColorant> colorants) => throw new NotSupportedException();
        public void ShowUpdatedBrandsDialog() => throw new NotSupportedException();
        public Task<ColorantSet> ShowSelectColorantsDialogAsync(ColorantSet initialSet) => throw new NotSupportedException();
        public Task<IEnumerable<IRefillCanisterContainer>> ShowEnterAntiCounterfitDialogAsync(IEnumerable<IRefillCanisterContainer> canisters) => throw new NotSupportedException();
        public Task<GlossLevel> ShowSelectGlossLevelDialogAsync() => throw new NotSupportedException();
        public Task ShowGdprConsentDialogAsync(Customer customer) => throw new NotSupportedException();
        public Task ShowGdprStatementDialogAsync() => throw new NotSupportedException();
        public Task EditScheduleDialogAsync(CfgSchedule schedule) => throw new NotSupportedException();
        public Task<Result<double>> ShowLeftOverDetailsDialogAsync(Delivery delivery) => throw new NotSupportedException();
        public Task<Result<LeftOverUsage>> ShowUseLeftOverInstructionDialogAsync(LeftOver leftOver, IHistoryUdcpDispenseJob dispenseJob) => throw new NotSupportedException();
    }
}
