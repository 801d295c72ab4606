/*
 * Initializes the dispenser with a UDCP driver and reports success or failure in UdcpStatus; only
 * success continues to the canister checks.
 */
namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
  using System.Threading.Tasks;
  using Services.Contracts.Udcp;

  public partial class InitializeViewModel
  {
    private async Task InitializeUdcp(IUdcpDriver driver)
    {
      if (_dispenserService.Initialize(driver))
      {
        this.UdcpStatus = "UDCP initialized.";
        _dispenserService.GetCanisterInfo();
        await this.CheckForCanisterMismatchAsync().ConfigureAwait(true);
      }
      else
      {
        this.UdcpStatus = "UDCP initialization failed.";
      }

      // Hides the spinner on both outcomes.
      this.ShowUdcpSpinner = false;
    }
  }
}
