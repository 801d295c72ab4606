/*
 * Adds a picture reference and its scale to the shared print item fields.
 */
namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal class LabelImage : PrintItem
    {
        public double PictureScale { get; set; }
        public string Picture { get; set; }
    }
}
