/*
 * Defines the dialog contracts: a sender-plus-EventArgs callback delegate, a cancellation
 * interface, and IDialog, which combines cancellation, MvvmLight cleanup and a completion event.
 */
using System;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces
{
    public delegate void DialogCommandDelegate(object sender, EventArgs e);

    public interface ICancellable
    {
        void Cancel();
    }

    public interface IDialog : ICancellable, ICleanup
    {
        // Event fired when/if Dialog is completed
        event DialogCommandDelegate OnDialogCompleted;
    }
}
