/*
 * Selects whether Saunderson background correction applies; the values are fixed integers.
 */
namespace JaltaVan.Valviza.ColorCalculations.Interop
{
    public enum BackgroundCorrection : int
    {
        NoSaundersonBackgroundCorrection = 0,
        SaundersonBackgroundCorrection = 1
    }
}
