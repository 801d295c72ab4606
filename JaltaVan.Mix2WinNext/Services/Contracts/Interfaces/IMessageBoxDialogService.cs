using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common.Models;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
using JaltaVan.Mix2WinNext.Services.Contracts.Models;
using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
using CSharpFunctionalExtensions;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Interface for showing various messageboxes.
    /// </summary>
    public interface IMessageBoxDialogService
    {
        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="icon">The icon.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="timeout">Optional timeout delay for the message box</param>
        /// <returns>The result of the messagebox.</returns>
        Task<MessageBoxResult> ShowAsync(MessageBoxIcon icon, MessageBoxButtons buttons, string title, string description, TimeSpan? timeout = null);

        /// <summary>
        /// Shows the message box with translatable OK and Cancel button text.
        /// </summary>
        /// <param name="icon">The icon.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="okTranslationId">The translation id for the OK button.</param>
        /// <param name="cancelTranslationId">The translation id for the cancel button.</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="timeout">Optional timeout delay for the message box</param>
        /// <returns>The result of the messagebox.</returns>
        Task<MessageBoxResult> ShowAsync(MessageBoxIcon icon, MessageBoxButtons buttons, long? okTranslationId, long? cancelTranslationId, string title, string description, TimeSpan? timeout = null);

        /// <summary>
        /// Shows the specified message box.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="timeout">Optional timeout delay for the message box</param>
        /// <returns></returns>
        Task<MessageBoxResult> ShowAsync(string image, MessageBoxButtons buttons, string title, string description, TimeSpan? timeout = null);

        /// <summary>
        /// Shows the specified view model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        Task ShowAsync(object viewModel);

        /// <summary>
        /// Closes all message boxes.
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Shows the select canister asynchronous.
        /// </summary>
        /// <param name="showAll">if set to <c>true</c> [show all].</param>
        /// <returns>
        /// The selected canister.
        /// </returns>
        Task<CfgCanisterColorant> ShowSelectCanisterAsync(bool showAll = true);

        /// <summary>
        /// Shows the enter password asynchronous.
        /// </summary>
        /// <returns>
        /// The password.
        /// </returns>
        Task<string> ShowEnterPasswordAsync();

        /// <summary>
        /// Shows the select user level and password asynchronous.
        /// </summary>
        /// <returns>The selected level and the password if successfull; Otherwise false</returns>
        Task ShowSelectUserLevelAndPasswordAsync();

        /// <summary>
        /// Shows the enter text asynchronous.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="defaultText">The default text.</param>
        /// <returns>The entered text.</returns>
        Task<string> ShowEnterTextAsync(string title, string description, string defaultText);

        /// <summary>
        /// Shows the login asynchronous.
        /// </summary>
        /// <returns>If succesfull was entered, true otherwise false</returns>
        Task<bool> ShowLoginAsync();

        /// <summary>
        /// Shows the license expired dialog asynchronous.
        /// </summary>
        /// <returns>If succesfull was entered, true otherwise false</returns>
        Task<bool> ShowLicenseExpiredDialogAsync();
        
        /// <summary>
        /// Shows the select language asynchronous.
        /// </summary>
        Task ShowSelectLanguageAsync();

        /// <summary>
        /// Shows the select opacity asynchronous.
        /// </summary>
        /// <returns>The selected opacity</returns>
        Task<double> ShowSelectOpacityAsync();

        /// <summary>
        /// Shows the delivery prompt asynchronous.
        /// </summary>
        /// <returns>
        /// The delivery entity from the user. If the user
        /// had cancelled this request null is returned instead.
        /// </returns>
        Task<DispenseEntity> ShowDeliveryPromptAsync();

        /// <summary>
        /// Shows the select delivery asynchronous.
        /// </summary>
        /// <returns>The selected delivery</returns>
        Task<OrderDeliveryCustomer> ShowSelectDeliveryAsync();

        /// <summary>
        /// Shows the save color asynchronous.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>The color view model context.</returns>
        Task<SaveColorContext> ShowSaveColorAsync(DispenseEntity entity);

        /// <summary>
        /// Shows the select customer dialog asynchronous.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>The selected customer</returns>
        Task<Customer> ShowSelectCustomerDialogAsync(Customer entity);

        /// <summary>
        /// Shows the add customer asynchronous.
        /// </summary>
        /// <returns>The selected/added customer</returns>
        Task<Customer> ShowAddCustomerAsync();

        /// <summary>
        /// Shows the combo box dialog asynchronous.
        /// </summary>
        /// <typeparam name="TItem">The type of the item.</typeparam>
        /// <param name="title">The title.</param>
        /// <param name="description">The description.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="options">The options.</param>
        /// <returns>
        /// The selected item of type {TItem}
        /// </returns>
        Task<TItem> ShowComboBoxDialogAsync<TItem>(string title, string description, TItem defaultValue, IEnumerable<TItem> options);

        /// <summary>
        /// Shows the ingredient dialog asynchronous.
        /// </summary>
        /// <param name="colorants">The colorants.</param>
        /// <returns>The message box result.</returns>
        Task<MessageBoxResult> ShowIngredientDialogAsync(IEnumerable<DispenseColorant> colorants);

        /// <summary>
        /// Shows the scan can dialog asynchronous.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <returns>True if the barcode was a CAN?PRODUCT ELSE FALSE</returns>
        Task<bool> ShowScanCanDialogAsync(string barcode);

        /// <summary>
        /// Shows the updated brands dialog.
        /// </summary>
        void ShowUpdatedBrandsDialog();

        /// <summary>
        /// Allows user to setup a temporary colorant set.
        /// </summary>
        /// <param name="initialSet">The initial colorants set.</param>
        /// <returns>The custom selection of colorants by the user or null if no valid connectant mapping is found.</returns>
        Task<ColorantSet> ShowSelectColorantsDialogAsync(ColorantSet initialSet);

        /// <summary>
        /// Shows the enter anti counterfit dialog.
        /// </summary>
        /// <param name="canisters">The canisters.</param>
        /// <returns>An empty list if reading the cans failed, otherwise the given cans.</returns>
        Task<IEnumerable<IRefillCanisterContainer>> ShowEnterAntiCounterfitDialogAsync(IEnumerable<IRefillCanisterContainer> canisters);

        /// <summary>
        /// Shows the select gloss level dialog.
        /// </summary>
        /// <returns></returns>
        Task<GlossLevel> ShowSelectGlossLevelDialogAsync();

        /// <summary>
        /// Shows the gdpr consent dialog.
        /// </summary>
        /// <param name="customer">Customer to show the dialog for.</param>
        Task ShowGdprConsentDialogAsync(Customer customer);

        /// <summary>
        /// Shows the gdpr statement dialog.
        /// </summary>
        Task ShowGdprStatementDialogAsync();

        /// <summary>
        /// Shows the edit schedule dialog.
        /// </summary>
        /// <param name="schedule">The schedule to edit.</param>
        Task EditScheduleDialogAsync(CfgSchedule schedule);

        /// <summary>
        /// Returns a Result, so callers check IsSuccess before reading the value, because Value
        /// throws on failure.
        /// </summary>
        Task<Result<double>> ShowLeftOverDetailsDialogAsync(Delivery delivery);

        /// <summary>
        /// Needs both the leftover and the job it would be used in. The same IsSuccess check
        /// applies before reading the LeftOverUsage.
        /// </summary>
        Task<Result<LeftOverUsage>> ShowUseLeftOverInstructionDialogAsync(
            LeftOver leftOver,
            IHistoryUdcpDispenseJob dispenseJob);
    }
}
