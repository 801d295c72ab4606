/*
 * Holds the Code and Match pair read from one flexible-barcode template section.
 */
namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal class FlexBarItem
    {
        public long? Code { get; set; }
        public string Match { get; set; }
    }
}
