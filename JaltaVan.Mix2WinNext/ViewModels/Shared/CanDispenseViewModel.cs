namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Extensions;
    using JaltaVan.Mix2WinNext.Models.Shared;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.History;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
    using JaltaVan.Mix2WinNext.Services.Udcp;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Enums;

    /// <summary>
    /// Provides the dispense screen
    /// </summary>
    public abstract class CanDispenseViewModel : ViewModelController
    {
        /// <summary>
        /// The can size service
        /// </summary>
        private readonly ICanSizeService canService;

        /// <summary>
        /// Gets the delivery service.
        /// </summary>
        /// <value>
        /// The delivery service.
        /// </value>
        protected IDeliveryService DeliveryService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanDispenseViewModel"/> class.
        /// </summary>
        /// <param name="dependencies">The dependencies.</param>
        /// <param name="deliveryService">The delivery service.</param>
        /// <param name="canService">The can service.</param>
        protected CanDispenseViewModel(IViewModelControllerDependencies dependencies, IDeliveryService deliveryService, ICanSizeService canService)
            : base(dependencies)
        {
            // Handlers are attached in the base constructor, before any derived constructor body
            // runs. They stay registered for every message of these types.
            DeliveryService = deliveryService;
            this.canService = canService;
            MessengerService.RegisterAsync<UdcpResultWrapper<IUdcpDispenseJob>>(this, OnUdcpResult);
            MessengerService.RegisterAsync<RefillCanisterMessage>(this, RespondToRefillMessage);
        }

        /// <summary>
        /// Responds to refill message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>The task</returns>
        protected abstract Task RespondToRefillMessage(RefillCanisterMessage message);

        /// <summary>
        /// Queues the job to be dispensed.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>
        /// The task
        /// </returns>
        protected virtual async Task DispenseAsync(IUdcpDispenseJob job)
        {
            // The delivery prompt runs before dispensing starts, so OrderReference and Comment are
            // on the history job when it reaches the dispenser. ConfigureAwait(true) keeps dialog
            // code on the UI context.
            await this.CheckDeliveryCommentTriggerAsync(job)
                .ConfigureAwait(true);
            // The dispenser calls this callback before each can with the zero-based can index. A
            // false result is the refusal for that can.
            await this.OnDispenseAsync(job, currentCan => this.OnConfirmNextCanAsync(job, currentCan))
                .ConfigureAwait(true);
        }

        /// <summary>
        /// Handles the confirmation for the next can
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="currentCan">The current can.</param>
        /// <returns>
        /// The answer
        /// </returns>
        protected virtual async Task<bool> OnConfirmNextCanAsync(IUdcpDispenseJob job, int currentCan)
        {
            // The scan check comes first. A failed scan returns false without showing the next-can
            // question and without calling BeforeDispensing.
            if (!await this.ScanBasepaintCanAsync(job, currentCan)
                    .ConfigureAwait(true))
            {
                return false;
            }

            // First throws if the next-can option is absent. An unrecognised or empty value maps
            // to Unknown, which shows the question only when the job asks for it.
            var messageOption = StringToNextCanMessageOption(
                this.SettingsService
                .GetDispenserOptions()
                .First(o => o.OptionName == Settings.DISPENSEROPTIONNEXTCANMSG)
                .AsString(string.Empty));

            // None means no question was shown, and that counts as consent. Any shown answer other
            // than Yes stops the can.
            MessageBoxResult messageBoxResult = MessageBoxResult.None;
            if (job.ShowNextCanMessage ||
                messageOption == NextCanMessageOption.EveryCan ||
                (messageOption == NextCanMessageOption.FirstCan && currentCan == 0))
            {
                messageBoxResult = await this.MessageBoxDialogService.ShowAsync(MessageBoxIcon.Question, MessageBoxButtons.YesNo, string.Empty, GetDispenseJobInfo(job, currentCan))
                    .ConfigureAwait(true);
            }

            if (messageBoxResult != MessageBoxResult.None && messageBoxResult != MessageBoxResult.Yes)
            {
                return false;
            }

            // This runs only once the can is confirmed.
            this.BeforeDispensing(currentCan);

            return true;
        }

        /// <summary>
        /// Scans the basepaint can.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="currentCan">The current can.</param>
        /// <returns>The response for the color can</returns>
        protected async Task<bool> ScanBasepaintCanAsync(IUdcpDispenseJob job, int currentCan)
        {
            var histDispJob = job as IHistoryUdcpDispenseJob;
            // Only history jobs carry brand, product and can size, so other jobs never require a
            // scan.
            if (histDispJob == null)
            {
                return true;
            }

            string scanBasepaintSetting = this.SettingsService.GetGeneralSettingString(Settings.GENERALSCANBASEPAINT);
            // These are exact, case-sensitive string matches. Any other setting value means no
            // scan. Index 0 is the first can.
            if ((scanBasepaintSetting == "FirstCan" && currentCan == 0) ||
                (scanBasepaintSetting == "Yes"))
            {
                var cansize = this.canService.GetCanSizes(new FindCansizesQuery(histDispJob.Brand, histDispJob.Product, histDispJob.ProductBasepaint.Name))
                    .FirstOrDefault(e => e.CansizeId == histDispJob.Cansize.CansizeId);

                // When no can size matches the id, or it has no barcode, there is nothing to scan
                // and the can proceeds.
                if (cansize != null && !string.IsNullOrEmpty(cansize.Barcode))
                {
                    return await this.MessageBoxDialogService.ShowScanCanDialogAsync(cansize.Barcode).ConfigureAwait(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Handles the confirmation of the dispense job.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="confirm">The confirmation for the next can</param>
        /// <returns>The task</returns>
        protected virtual Task OnDispenseAsync(IUdcpDispenseJob job, Func<int, Task<bool>> confirm)
        {
            // The cast throws InvalidCastException unless DispenserService also implements
            // IUdcpService.
            return ((IUdcpService)this.DispenserService).DispenseAsync(job, confirm);
        }

        /// <summary>
        /// Does things before the dispensing goes forward.
        /// </summary>
        /// <param name="currentCan">The current can.</param>
        protected virtual void BeforeDispensing(int currentCan)
        {
        }

        /// <summary>
        /// Respond to the result of a dispensing task.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <returns>The task</returns>
        protected virtual async Task OnUdcpResult(UdcpResultWrapper<IUdcpDispenseJob> msg)
        {
            // The setting is compared with the enum names. Any other value suppresses both the
            // completion and the error messages.
            string showAlways = this.SettingsService.GetGeneralSettingString(Settings.GENERALJOBCOMPLETIONMESSAGES);
            bool messageOptionYes = showAlways == Enum.GetName(typeof(JobCompletionMessageOptions), JobCompletionMessageOptions.Yes);
            bool messageOptionErrorsOnly = showAlways == Enum.GetName(typeof(JobCompletionMessageOptions), JobCompletionMessageOptions.ErrorsOnly);

            if (msg.UdcpResult.ResultCode == ServiceResultCodes.Succeeded)
            {
                // A successful result with fewer cans dispensed than ordered shows nothing, even
                // when the setting is Yes.
                if (msg.Input.ActuallyDispensedCans == msg.Input.NrOfCans)
                {
                    if (messageOptionYes)
                    {
                        await this.MessageBoxDialogService.ShowAsync(
                                MessageBoxIcon.Information,
                                MessageBoxButtons.OK,
                                this.LocalizationService.Translate(Translations.DOSINGJOBCOMPLETED),
                                this.LocalizationService.Translate(Translations.DOSINGJOBCOMPLETED))
                            .ConfigureAwait(true);
                    }
                }
            }
            else if (messageOptionErrorsOnly || messageOptionYes)
            {
                await this.DealWithUdcpResultErrorAsync(msg.UdcpResult).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Gets the dispense job information.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="currentCan">The current can.</param>
        /// <returns>A string</returns>
        private static string GetDispenseJobInfo(IUdcpDispenseJob job, int currentCan)
        {
            if (job is IHistoryUdcpDispenseJob histJob)
            {
                return
                    "Job ID: " + Environment.NewLine +
                    "Color code: " + histJob.ColorNumber1 + Environment.NewLine +
                    "Color: " + histJob.ColorName + Environment.NewLine +
                    "BasePaint: " + histJob.BasepaintName + Environment.NewLine +
                    "Brand: " + histJob.Brand.MainBrand.BrandName + Environment.NewLine +
                    "Product: " + histJob.ProductName + Environment.NewLine +
                    "CanSize: " + histJob.Cansize.GetBrandCansizeName() + Environment.NewLine +
                    string.Format("CansDone: {0}/{1}{2}", currentCan, histJob.NrOfCans, Environment.NewLine);
            }

            string result = "Job ID: " + Environment.NewLine;

            string colorList = job.BasepaintName;
            foreach (DispenseColorant colorant in job.Colorants)
            {
                // This appends ",name:shots" with three decimals in the current culture. Basepaint
                // "Base A" with Red at 1.25 shots gives "Base A,Red:1.250".
                colorList += string.Format(",{0}:{1:F3}", colorant.Name, colorant.Shots);
            }

            result += "Recipe: " + colorList + Environment.NewLine;
            result += "CanSize: " + job.CansizeName + Environment.NewLine;
            // currentCan counts the cans already finished, so the first prompt of a three-can job
            // reads "CansDone: 0/3".
            result += string.Format("CansDone: {0}/{1}{2}", currentCan, job.NrOfCans, Environment.NewLine);

            return result;
        }

        /// <summary>
        /// Strings to next can message option.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>A message option.</returns>
        private static NextCanMessageOption StringToNextCanMessageOption(string type)
        {
            // The name check stops Enum.Parse from throwing on unknown text. It also rejects
            // numeric strings such as "1", which Enum.Parse would accept. The check is
            // case-sensitive.
            if (Enum.GetNames(typeof(NextCanMessageOption)).Contains(type))
            {
                return (NextCanMessageOption)Enum.Parse(typeof(NextCanMessageOption), type);
            }

            return NextCanMessageOption.Unknown;
        }

        /// <summary>
        /// Check if a delivery comment dialog should be shown and show if needed
        /// </summary>
        /// <param name="job">Job to check</param>
        /// <returns>task</returns>
        protected async Task CheckDeliveryCommentTriggerAsync(IUdcpDispenseJob job)
        {
            var histDispJob = job as IHistoryUdcpDispenseJob;
            // Only history jobs have fields to hold the reference and comment.
            if (histDispJob == null)
            {
                return;
            }

            // get display info settings
            var deliveryCommentEnbaled = this.SettingsService.GetGeneralSettingBool(Settings.GENERALPROMPTDELIVERYCOMMENT);
            var orderRefEnabled = this.SettingsService.GetGeneralSettingBool(Settings.GENERALPROMPTFORORDERREFERENCE);
            
            // exit if both didnt return true
            if (deliveryCommentEnbaled == false && 
                orderRefEnabled == false)
            {
                return;
            }

            // ok there is a display so prompt for the order ref and comment
            this.Logger.Info("Dispense: ask user for delivery comment");
            // Both fields are overwritten from the prompt even when only one of the two settings
            // is enabled.
            DispenseEntity dispenseInfo = await this.MessageBoxDialogService.ShowDeliveryPromptAsync().ConfigureAwait(true);

            // give history the recorded order reference
            histDispJob.OrderReference = dispenseInfo.OrderReference;
            histDispJob.Comment = dispenseInfo.Comment;
        }
    }
}
