/*
 * Holds the overall label layout, built from the template section that has neither a MATCH key nor
 * an ItemType key: margins, page size, scale factors, and the YsPerRow, XsPerColumn and
 * Orientation values.
 */
namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal class LabelDefinition
    {
        public int LeftMargin { get; set; }
        public int TopMargin { get; set; }
        public int PageWidth { get; set; }
        public int PageHeight { get; set; }
        public int ScaleFactorX { get; set; }
        public int ScaleFactorY { get; set; }
        public int YsPerRow { get; set; }
        public int XsPerColumn { get; set; }
        public int Orientation { get; set; }
    }
}
