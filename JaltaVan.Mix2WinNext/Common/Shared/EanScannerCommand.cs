/*
 * Carries a scanned barcode string as a plain settable object.
 */
using JaltaVan.Mix2WinNext.ViewModels.Shared.Enums;

namespace JaltaVan.Mix2WinNext.Common.Shared
{
    public class EanScannerCommand
    {
        public string Barcode { get; set; }
    }
}
