/*
 * Shows a PDF file in a DevExpress PDF viewer window, opening it when the window is created and
 * clearing the viewer's document when the window closes.
 */
using DevExpress.Xpf.PdfViewer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BradaVio
{
    /// <summary>
    /// Interaction logic for ViewPdf.xaml
    /// </summary>
    public partial class ViewPdf : Window
    {
        public ViewPdf(string file)
        {
            InitializeComponent();

            // This must follow InitializeComponent, because pdfViewer is only created once the
            // XAML loads.
            pdfViewer.OpenDocument(@file);
        }

        private void pdfViewer_DocumentLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.pdfViewer.DocumentSource = null;
        }
    }
}
