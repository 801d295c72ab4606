/*
 * Drives the startup screen: it resolves the dispenser service, restarts elevated for some
 * dispenser configurations, then initializes the spectro and UDCP side by side on thread-pool
 * tasks. Each task reports through its own bound status text and spinner flag. The dispenser
 * instance resolved in Initialize is kept in a field that the canister-mismatch check and BailOut
 * use later. Initialize therefore has to run before those two methods.
 */
namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
  using System;
  using System.Linq;
  using System.Threading.Tasks;
  using Common;
  using Services.Contracts.Interfaces;
  using Services.Contracts.Spectro;
  using Services.Contracts.Udcp.Enums;
  using Services.Udcp.Enums;

  public partial class InitializeViewModel : GalaSoft.MvvmLight.ViewModelBase
  {
    /// <summary>
    /// Its value is first read in Initialize and cached in _dispenserService.
    /// CheckForCanisterMismatchAsync dereferences that field without a null check, so it needs
    /// Initialize to have run; BailOut tolerates null.
    /// </summary>
    private readonly Lazy<IDispenserService> _dispenserServiceFactory;
    private readonly ISettingsService _settingsService;
    private readonly ISpectroService _spectroService;
    private readonly IMessageBoxDialogService _messageBoxDialogService;
    private readonly ILocalizationService _localicationService;
    private readonly IApplicationService _applicationService;
    /// <summary>
    /// These texts and spinner flags are what the screen shows before either initialization task
    /// reports back.
    /// </summary>
    private string _title = "Initializing Mix2WinNext";
    private string _spectroStatus = "Initialize spectro...";
    private string _udcpStatus = "Initialize UDCP...";
    private bool _showSpectroSpinner = true;
    private bool _showUdcpSpinner = true;
    private IDispenserService _dispenserService;

    public InitializeViewModel(ISpectroService spectroService, Lazy<IDispenserService> dispenserServiceFactory, ISettingsService settingsService, IMessageBoxDialogService messageBoxDialogService, ILocalizationService localicationService, IApplicationService applicationService)
    {
      _dispenserServiceFactory = dispenserServiceFactory;
      _settingsService = settingsService;
      _spectroService = spectroService;
      _messageBoxDialogService = messageBoxDialogService;
      _localicationService = localicationService;
      _applicationService = applicationService;
    }

    public string Title
    {
      get
      {
        return _title;
      }

      set
      {
        _title = value;
        RaisePropertyChanged(() => Title);
      }
    }

    public string SpectroStatus
    {
      get
      {
        return _spectroStatus;
      }

      set
      {
        _spectroStatus = value;
        RaisePropertyChanged(() => SpectroStatus);
      }
    }

    public string UdcpStatus
    {
      get
      {
        // A null status falls back to Title, so the UDCP line is never blank.
        return _udcpStatus ?? Title;
      }

      set
      {
        _udcpStatus = value;
        RaisePropertyChanged(() => UdcpStatus);
      }
    }

    public bool ShowSpectroSpinner
    {
      get
      {
        return _showSpectroSpinner;
      }

      set
      {
        _showSpectroSpinner = value;
        RaisePropertyChanged(() => ShowSpectroSpinner);
      }
    }

    public bool ShowUdcpSpinner
    {
      get
      {
        return _showUdcpSpinner;
      }

      set
      {
        _showUdcpSpinner = value;
        RaisePropertyChanged(() => ShowUdcpSpinner);
      }
    }

    public async Task Initialize()
    {
      _dispenserService = _dispenserServiceFactory.Value;
      var driver = _dispenserService.GetConfiguration();
      var udcpConfig = driver.GetUdcpConfig();
      // Elevation is requested only when the manufacturer is Ziber or MixLink, the family code is
      // not 2002, and the process is not already elevated. For example, a MixLink dispenser with
      // family code 2002 is never elevated, and neither is one from any other manufacturer.
      var whitelistedZiberManufacturers = new[] { Manufacturer.Ziber, Manufacturer.MixLink };
      var whitelistedUdcpDispenserFamilyCodes = new[] { 2002 };

      if (whitelistedZiberManufacturers.Contains(udcpConfig.Manufacturer)
          && !whitelistedUdcpDispenserFamilyCodes.Contains(udcpConfig.UdcpDispenserFamilyCode)
          && !_applicationService.IsElevatedProcess())
      {
        // Zibers must have local admin
        _applicationService.Elevate();
      }

      // Both initializations run concurrently on the thread pool, so their status and spinner
      // setters raise change notifications from pool threads. WhenAll completes only after both
      // tasks finish and rethrows if either one faults. ConfigureAwait(true) resumes on the
      // captured context.
      await Task.WhenAll(
        Task.Run(() =>
        {
          this.InitializeSpectro();
        }),
        Task.Run(() => InitializeUdcp(driver))).ConfigureAwait(true);

      await Task.Delay(1).ConfigureAwait(true);
    }

    private void InitializeSpectro()
    {
      var active = _settingsService.GetActiveSpectro();

      // Init is skipped when no spectro is configured, when its name is "none" in any letter case,
      // or when it is already connected. In those cases the status text keeps its previous value.
      if (active != null && active.SpectroName.ToLower() != "none" && !_spectroService.IsConnected())
      {
        _spectroService.Init();

        // Connection is checked again after Init, so the status reports the outcome rather than
        // the attempt.
        this.SpectroStatus = _spectroService.IsConnected()
          ? "Spectro initialized."
          : "Spectro initialization failed.";
      }

      // Runs on every path, so the spinner stops even when Init was skipped.
      this.ShowSpectroSpinner = false;
    }

    private async Task CheckForCanisterMismatchAsync()
    {
      // Only a mismatch prompts the user. Ok deletes the configured canister-colorant mapping and
      // tinting system, and any other result disposes the dispenser and quits the application.
      if (this._dispenserService.CanisterMismatch)
      {
        var messageBoxResult = await this._messageBoxDialogService.ShowAsync(MessageBoxIcon.Information, MessageBoxButtons.OkCancel, this._localicationService.Translate(Translations.DISPENSER), this._localicationService.Translate(Translations.DISPENSERHASLESSCANISTERSABORT), default(TimeSpan?)).ConfigureAwait(true);

        if (messageBoxResult != MessageBoxResult.Ok)
        {
          this.BailOut();
        }
        else
        {
          this._dispenserService.DeleteConfiguredCanisterColorantMappingAndTintingSystem();
        }
      }
    }

    private void BailOut()
    {
      // The dispenser is disposed before Quit; the null-conditional covers a call made before
      // Initialize assigned the service.
      this._dispenserService?.Dispose();
      this._applicationService.Quit();
    }
  }
}
