/*
 * Switches the dispenser driver into and out of training mode.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public interface IUdcpDriverSwitcher
    {
        void EnterTrainingMode();
        void ExitTrainingMode();
    }
}
