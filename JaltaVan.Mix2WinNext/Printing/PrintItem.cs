/*
 * Base for the text, barcode and image label elements, holding coordinates, a print flag, an
 * ItemType number, a name and text.
 */
namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal abstract class PrintItem
    {
        public int X { get; set; }

        public int Y { get; set; }

        public bool WillBePrinted { get; set; }

        public int ItemType { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }
    }
}
