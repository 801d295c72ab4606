/*
 * Serves as a base for view models: it copies a bundle of application services into read-only
 * properties and offers helpers that run work behind a busy indicator. Every execute helper
 * funnels into ExecuteTaskAsync(Func<Task>). That method sends a spinner message through the
 * messenger, awaits the work, and always sends the hide message afterwards. The "WhenNotBusy"
 * variants refuse to run while Busy is true, but these helpers never set Busy themselves. UDCP
 * result codes are sorted into parse errors and job failures, each shown as a warning dialog. Any
 * positive code is also logged.
 */
namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
  using System;
  using System.Threading.Tasks;
  using Common;
  using Common.Diagnostics;
  using Common.Interfaces;
  using GalaSoft.MvvmLight;
  using Services.Contracts.Interfaces;
  using Services.Contracts.Spectro;
  using Services.Contracts.TopMenu;
  using Services.Contracts.Udcp;
  using Services.Contracts.Udcp.Enums;
  using Services.Udcp.Enums;

  public class ViewModelController : ViewModelBase, IViewModel
  {
    private bool _busy;
    /// <summary>
    /// Works as a message factory: its Show and Hide methods produce the messages that
    /// ExecuteTaskAsync sends through MessengerService.
    /// </summary>
    public IBusyIndicatorMessage BusyIndicatorMsg;

    /// <summary>
    /// Every service comes from one dependencies object, so derived view models only forward that
    /// object.
    /// </summary>
    public ViewModelController(IViewModelControllerDependencies dependencies)
    {
      this.TrainingMode = dependencies.TrainingMode;
      this.BusyIndicatorMsg = dependencies.BusyIndicatorMsg;
      this.LocalizationService = dependencies.LocalizationService;
      this.TopMenuService = dependencies.TopMenuService;
      this.MessengerService = dependencies.MessengerService;
      this.MessageBoxDialogService = dependencies.MessageBoxDialogService;
      this.SettingsService = dependencies.SettingsService;
      this.DispenserService = dependencies.DispenserService;
      this.NavigationService = dependencies.NavigationService;
      this.SpectroService = dependencies.SpectroService;
      this.BrandsService = dependencies.BrandsService;
      this.ProductService = dependencies.ProductService;
      this.RecipeService = dependencies.RecipeService;
      this.Logger = dependencies.Logger;
    }

    public ITrainingMode TrainingMode { get; }

    public ILocalizationService LocalizationService { get; }

    public ITopMenuService TopMenuService { get; }

    public IMessengerService MessengerService { get; }

    public IMessageBoxDialogService MessageBoxDialogService { get; }

    public ISettingsService SettingsService { get; }

    public IDispenserService DispenserService { get; }

    public INavigationService NavigationService { get; }

    public IBrandsService BrandsService { get; }

    public IProductService ProductService { get; }

    public IRecipeService RecipeService { get; }

    public ILogger Logger { get; }

    public ISpectroService SpectroService { get; }

    /// <summary>
    /// The defaults save nothing and restore nothing; derived view models override them when they
    /// carry state.
    /// </summary>
    public virtual IViewState GetState()
    {
      return null;
    }

    public virtual void Restore(IViewState state)
    {
    }

    public bool Busy
    {
      get
      {
        return this._busy;
      }

      set
      {
        this._busy = value;
        this.RaisePropertyChanged(() => this.Busy);
      }
    }

    /// <summary>
    /// Passes ignoreBusyStatus false, so while Busy is true a short notice is shown instead of
    /// running the task.
    /// </summary>
    protected void BeginExecuteTaskWhenNotBusy(Action task)
    {
      this.BeginExecuteTask(task, false);
    }

    protected void BeginExecuteTaskWhenNotBusy(Func<Task> task)
    {
      this.BeginExecuteTask(task, false);
    }

    protected Task ExecuteTaskWhenNotBusyAsync(Action task, bool dimGui = true)
    {
      return this.ExecuteTaskAsync(task, false, dimGui);
    }

    protected Task ExecuteTaskWhenNotBusyAsync(Func<Task> task, bool dimGui = true)
    {
      return this.ExecuteTaskAsync(task, false, dimGui);
    }

    /// <summary>
    /// async void, so callers cannot await it. An exception from the task surfaces on the captured
    /// synchronization context rather than at the caller.
    /// </summary>
    protected async void BeginExecuteTask(Action task, bool ignoreBusyStatus = true)
    {
      await this.ExecuteTaskAsync(task, ignoreBusyStatus).ConfigureAwait(true);
    }

    protected async void BeginExecuteTask(Func<Task> task, bool ignoreBusyStatus = true)
    {
      await this.ExecuteTaskAsync(task, ignoreBusyStatus).ConfigureAwait(true);
    }

    protected async Task ExecuteTaskAsync(Action task, bool ignoreBusyStatus = true, bool dimGui = true)
    {
      // Wraps the synchronous action in Task.Run so it runs off the calling thread, then reuses
      // the Func<Task> path.
      await this.ExecuteTaskAsync(() => Task.Run(task), ignoreBusyStatus, dimGui).ConfigureAwait(true);
    }

    protected async Task ExecuteTaskAsync(Func<Task> task, bool ignoreBusyStatus = true, bool dimGui = true)
    {
      if (ignoreBusyStatus || !this.Busy)
      {
        // dimGui chooses between dimming the whole GUI with the spinner and only showing the
        // spinner.
        IBusyIndicatorMessage busyMessage = dimGui ? this.BusyIndicatorMsg.ShowSpinnerAndDimGui() : this.BusyIndicatorMsg.ShowSpinner(true);

        await this.MessengerService.SendAsync(busyMessage).ConfigureAwait(true);

        try
        {
          await task().ConfigureAwait(true);
        }
        finally
        {
          // Placed in finally so the spinner and dimming are removed even when the task throws;
          // the exception still propagates to the caller.
          await this.MessengerService.SendAsync(this.BusyIndicatorMsg.HideSpinnerAndUnDimGui()).ConfigureAwait(true);
        }
      }
      else
      {
        // Shows a hand icon with no buttons and a three-second timespan, and the task is not run
        // at all.
        await this.MessageBoxDialogService.ShowAsync(MessageBoxIcon.Hand, MessageBoxButtons.None, "We are really busy. Really, we are...", "We are really busy. Really, we are...", TimeSpan.FromSeconds(3)).ConfigureAwait(true);
      }
    }

    protected void RaisePropertyChanged(string propertyName, Action handle)
    {
      // The PropertyChanged notification is raised before handle runs, so its listeners have
      // already been called when handle executes.
      handle.ThrowArgumentNullIfNull("handle");
      RaisePropertyChanged(propertyName);
      handle();
    }

    protected async Task DealWithUdcpResultErrorAsync(IUdcpResult result)
    {
      // Codes up to E_INTERN_ERROR are treated as command-file parse codes, and codes from
      // JobResult.E_Unknown upward as job failures. Codes between the two ranges show no dialog
      // but are still logged if positive.
      if (result.ResultCode <= (int)CommandFileParseResultCode.E_INTERN_ERROR)
      {
        // Guards the parse: a code in the parse range that the enum does not define gets a generic
        // dialog showing the raw number.
        if (Enum.IsDefined(typeof(CommandFileParseResultCode), result.ResultCode))
        {
          CommandFileParseResultCode resultErrorCode = (CommandFileParseResultCode)Enum.Parse(typeof(CommandFileParseResultCode), result.ResultCode.ToString());

          // Only these five parse codes show a dialog. Any other defined parse code shows nothing,
          // though it is still logged when positive.
          switch (resultErrorCode)
          {
            case CommandFileParseResultCode.E_DSM_NONE_WARNING:
            case CommandFileParseResultCode.E_DSM_UNEXISTING_UI_TEXT:
            case CommandFileParseResultCode.E_DSM_UNKNOWN_TINTER_ADRESS_COMPONENT:
            case CommandFileParseResultCode.E_DSM_WRONG_CYLINDRE_COLOR_TYPE:
            case CommandFileParseResultCode.E_DSM_WRONG_CYLINDRE_COMPONENT_COLOR_TYPE:
            // The title removes every "E_" and turns underscores into spaces, so
            // E_DSM_UNEXISTING_UI_TEXT becomes "DSM UNEXISTING UI TEXT". The body prefers the
            // translation and falls back to the message from the result.
            await this.MessageBoxDialogService.ShowAsync(MessageBoxIcon.Warning, MessageBoxButtons.Ok, "UDCP error: " + resultErrorCode.ToString().Replace("E_", string.Empty).Replace("_", " "), this.GetUDCPTranslation(result.ResultCode, result.MessageResult)).ConfigureAwait(true);
              break;
          }
        }
        else
        {
          await this.MessageBoxDialogService.ShowAsync(MessageBoxIcon.Warning, MessageBoxButtons.Ok, "Unknown UDCP command file parsing error",  string.Format("UDCP result code: {0}",       result.ResultCode)).ConfigureAwait(true);
        }
      }
      else if (result.ResultCode >= (int)JobResult.E_Unknown)
      {
        // When no translation exists for the code, the body falls back to a generic text that
        // carries the number.
        await this.MessageBoxDialogService.ShowAsync(MessageBoxIcon.Warning, MessageBoxButtons.Ok, string.Format("Job failed ({0})", result.ResultCode), this.GetUDCPTranslation(result.ResultCode, string.Format("Job failed, result code: {0}", result.ResultCode))).ConfigureAwait(true);
      }

      // Runs whichever branch handled the code above, including codes that showed no dialog.
      if (result.ResultCode > 0)
      {
        this.Logger.Log(LogLevel.Warning, string.Format("UDCP result code: {0}", result.ResultCode));
        this.Logger.Log(LogLevel.Warning, "UDCP result code translation: " + this.GetUDCPTranslation(result.ResultCode, result.MessageResult));
      }
    }

    protected string GetUDCPTranslation(int id, string fallback = "")
    {
      // The dispenser service maps the UDCP code to a translation key. A null or empty translation
      // yields the fallback, which defaults to an empty string.
      var translation = this.LocalizationService.Translate(DispenserService.GetTranslationId(id));
      if (!string.IsNullOrEmpty(translation))
      {
        return translation;
      }

      return fallback;
    }

    /// <summary>
    /// Cleanup comes from the MVVM Light base. Unregistering afterwards stops the messenger from
    /// delivering further messages to this instance.
    /// </summary>
    public virtual void Dispose()
    {
      this.Cleanup();
      this.MessengerService.Unregister(this);
    }
  }
}
