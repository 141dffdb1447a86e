// A stand-in for DevExpress.Xpf.PdfViewer.PdfViewerControl (DevExpress WPF PDF viewer), a library
// not served here. It has only the members BradaVio uses; it does not render PDF pages, it shows
// the path of the opened document.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/pdf", "DevExpress.Xpf.PdfViewer")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/pdf", "dxpdf")]

namespace DevExpress.Xpf.PdfViewer
{
    public class PdfViewerControl : ContentControl
    {
        public static readonly DependencyProperty DocumentSourceProperty = DependencyProperty.Register(
            "DocumentSource", typeof(object), typeof(PdfViewerControl),
            new PropertyMetadata(null, (d, e) => ((PdfViewerControl)d).Content = e.NewValue == null ? null : e.NewValue.ToString()));

        public static readonly RoutedEvent DocumentLoadedEvent = EventManager.RegisterRoutedEvent(
            "DocumentLoaded", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(PdfViewerControl));

        /// <summary>The opened document (here its path); setting null closes it.</summary>
        public object DocumentSource
        {
            get { return GetValue(DocumentSourceProperty); }
            set { SetValue(DocumentSourceProperty, value); }
        }

        /// <summary>Raised after OpenDocument has opened a document.</summary>
        public event RoutedEventHandler DocumentLoaded
        {
            add { AddHandler(DocumentLoadedEvent, value); }
            remove { RemoveHandler(DocumentLoadedEvent, value); }
        }

        public void OpenDocument(string filePath)
        {
            DocumentSource = filePath;
            RaiseEvent(new RoutedEventArgs(DocumentLoadedEvent, this));
        }
    }
}
