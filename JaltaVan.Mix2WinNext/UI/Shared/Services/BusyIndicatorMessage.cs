namespace JaltaVan.Mix2WinNext.UI.Shared.Services
{
    using System;
    using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;

    /// <summary>
    /// The message a service or view model sends to show or hide the busy spinner and to dim or undim the GUI.
    /// Each sender holds its own instance; every message it sends carries the instance's <see cref="Guid"/>.
    /// </summary>
    public class BusyIndicatorMessage : IBusyIndicatorMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BusyIndicatorMessage" /> class.
        /// </summary>
        public BusyIndicatorMessage()
            : this(Guid.NewGuid(), false, false)
        {
        }

        /// <summary>
        /// Only the public constructor creates a new Guid. Every message derived from this one goes
        /// through here and keeps the same Guid.
        /// </summary>
        private BusyIndicatorMessage(Guid guid, bool isBusy, bool dimGui)
        {
            this.Guid = guid;
            this.IsBusy = isBusy;
            this.DimGui = dimGui;
        }

        public Guid Guid { get; }

        public bool IsBusy { get; set; }

        public bool DimGui { get; set; }

        public IBusyIndicatorMessage ShowSpinnerAndDimGui()
        {
            return new BusyIndicatorMessage(this.Guid, true, true);
        }

        public IBusyIndicatorMessage HideSpinnerAndUnDimGui()
        {
            return new BusyIndicatorMessage(this.Guid, false, false);
        }

        /// <summary>
        /// Each method returns a new message and leaves this instance unchanged. A flag the method
        /// does not name is copied from this instance, not from an earlier returned message. For
        /// example, calling DimGraphicalUserInterface() and then ShowSpinner() on the same instance
        /// yields DimGui false.
        /// </summary>
        public IBusyIndicatorMessage ShowSpinner(bool busy = true)
        {
            return new BusyIndicatorMessage(this.Guid, busy, this.DimGui);
        }

        public IBusyIndicatorMessage HideSpinner()
        {
            return new BusyIndicatorMessage(this.Guid, false, this.DimGui);
        }

        public IBusyIndicatorMessage DimGraphicalUserInterface(bool dimGui = true)
        {
            return new BusyIndicatorMessage(this.Guid, this.IsBusy, dimGui);
        }

        public IBusyIndicatorMessage UnDimGraphicalUserInterface()
        {
            return new BusyIndicatorMessage(this.Guid, this.IsBusy, false);
        }
    }
}
