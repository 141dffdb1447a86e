/*
 * Holds one report row as settable properties with no logic.
 */
using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Customer of an agency in the infused-invoice report.
    /// </summary>
    public class InvoiceInfusedModel
    {
        public int STT { get; set; }
        public int Id { get; set; }
        public string TenCty { get; set; }
        public string MaSoThue { get; set; }
        public string DiaChi { get; set; }
        public string KiHieuMauHD { get; set; }
        public string KiHieuHD { get; set; }
        /// <summary>
        /// TuSo and ToiSo are int bounds and SoLuong a separate int; nothing here ties SoLuong to
        /// the range between them.
        /// </summary>
        public int TuSo { get; set; }
        public int ToiSo { get; set; }
        public int SoLuong { get; set; }
    }
}
