/*
 * Lets a paginated document be bound onto a DocumentViewer through an attached property. Setting
 * FixedDocument on an element fires the change callback, which copies the new value into the
 * viewer's Document when the element is a DocumentViewer and does nothing for any other element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JaltaVan.Mix2WinNext.UI.Shared.AttachedProperties
{
    public static class DocumentViewerExtensions
    {
        /// <summary>
        /// Defaults to null. WPF runs the change callback only when the value really changes, so
        /// assigning the same document again does not touch the viewer.
        /// </summary>
        public static readonly DependencyProperty FixedDocumentProperty =
          DependencyProperty.RegisterAttached("FixedDocument",
                                              typeof(IDocumentPaginatorSource),
                                              typeof(DocumentViewerExtensions),
                                              new UIPropertyMetadata(null,
                                                                     OnFixedDocumentPropertyChanged));

        public static IDocumentPaginatorSource GetFixedDocument(DependencyObject obj)
        {
            return (IDocumentPaginatorSource)obj.GetValue(FixedDocumentProperty);
        }

        public static void SetFixedDocument(DependencyObject obj, IDocumentPaginatorSource value)
        {
            obj.SetValue(FixedDocumentProperty, value);
        }

        private static void OnFixedDocumentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var viewer = sender as DocumentViewer;

            // On elements that are not a DocumentViewer the value is stored but never shown.
            if (viewer != null)
            {
                // A null new value clears the viewer's document.
                viewer.Document = e.NewValue as IDocumentPaginatorSource;
            }
        }
    }
}
