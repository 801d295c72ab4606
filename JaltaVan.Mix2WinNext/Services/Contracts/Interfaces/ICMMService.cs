/*
 * Notification hooks: void calls for backups, boot, expiry and last-update events, plus a printer
 * status refresh.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;

    public interface ICMMService
    {
        void OnUserDatabaseBackupped();

        void OnMainDatabaseBackupped();

        void OnSetExpiryDate(DateTime date);

        void OnBooted();

        void OnSetLastUpdated();

        void UpdatePrinterStatus();
    }
}
