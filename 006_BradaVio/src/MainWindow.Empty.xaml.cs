using System.Windows;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.HDon;
using Library;
using AutoMapper;
using DevExpress.Xpf.PdfViewer;
using Library.Web;
using AutoUpdaterDotNET;
using System.IO.Compression;
using BradaVio.Models;

namespace BradaVio
{
    public partial class MainWindow : Window
    {
    }
}
