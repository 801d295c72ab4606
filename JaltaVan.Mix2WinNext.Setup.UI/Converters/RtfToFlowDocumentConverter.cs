/*
 * A WPF value converter that parses RTF text into a new FlowDocument; it works in one direction
 * only.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using JaltaVan.Mix2WinNext.UI.Shared.Converters;

namespace JaltaVan.Mix2WinNext.Setup.UI.Converters
{
    /// <summary>
    /// Turns an RTF text (the licence) into a document a document viewer shows.
    /// </summary>
    public class RtfToFlowDocumentConverter : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var document = new FlowDocument();
            // A null value becomes an empty stream; the text is encoded as UTF-8 bytes because
            // TextRange.Load reads from a stream.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(value?.ToString() ?? string.Empty)))
            {
                new TextRange(document.ContentStart, document.ContentEnd).Load(stream, DataFormats.Rtf);
            }

            return document;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always throws, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
