/*
 * Adds a barcode element's type, rotation, wide width, height, human-readable flag and format
 * string to the shared print item fields.
 */
namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal class LabelBarcode : PrintItem
    {
        public int BarCodeType { get; set; }
        public int BarCodeRotation { get; set; }
        public double BarCodeWideWidth { get; set; }
        public double BarCodeHeight { get; set; }
        public bool BarCodeHumanReadable { get; set; }
        public string BarcodeFormat { get; set; }
    }
}
