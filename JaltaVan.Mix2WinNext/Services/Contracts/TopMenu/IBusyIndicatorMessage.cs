/*
 * Describes the state of the busy spinner and the GUI dimming, identified by a Guid. Each show,
 * hide, dim and undim method returns the interface, so calls can be chained.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.TopMenu
{
    using System;

    public interface IBusyIndicatorMessage
    {
        Guid Guid { get; }
        bool IsBusy { get; set; }
        bool DimGui { get; set; }
        IBusyIndicatorMessage ShowSpinnerAndDimGui();
        IBusyIndicatorMessage HideSpinnerAndUnDimGui();
        IBusyIndicatorMessage ShowSpinner(bool busy = true);
        IBusyIndicatorMessage HideSpinner();
        IBusyIndicatorMessage DimGraphicalUserInterface(bool dimGui = true);
        IBusyIndicatorMessage UnDimGraphicalUserInterface();
    }
}
