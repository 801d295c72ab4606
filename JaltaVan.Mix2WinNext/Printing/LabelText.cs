/*
 * Adds font name, bold, italic, underline, charset and size to the shared print item fields, plus
 * a maximum text length, a Position value, a multi-line flag and a hide flag.
 */
namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal class LabelText : PrintItem
    {
        public string FontName { get; set; }
        public bool FontBold { get; set; }
        public int FontCharset { get; set; }
        public bool FontItalic { get; set; }
        public double FontSize { get; set; }
        public bool FontUnderline { get; set; }
        public int MaxTextLength { get; set; }
        public int Position { get; set; }
        public bool IsMultiLine { get; set; }
        public bool Hide { get; set; }
    }
}
