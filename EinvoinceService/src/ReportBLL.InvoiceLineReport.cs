/*
 * Builds a per-line invoice report for one customer. Invoices in a date range are filtered by
 * optional template code, symbol, branch and buyer tax code and projected to ReportInvoiceModel,
 * then each of their detail lines becomes a report row that inherits the invoice's fields. Payment
 * terms, notices and templates are each loaded once into in-memory lists and matched to rows with
 * FirstOrDefault. Before copying, an invoice's signing status may be refreshed through
 * InvoiceBLL.GetInvoiceMessage. The rows are filtered by signing status, rows with template code
 * "6" are dropped, and the rest are sorted by day and invoice number.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// baocao
        /// </summary>
        public List<ReportInvoiceModel> ReportInvoice(int customerId, DateTime fromDate, DateTime toDate,
            string TemptCode = "", string Symbol = "", int branch = 0, string BuyerTaxCode = "", int Status = 0)
        {
            // Both ends of the date range are inclusive, and the comparison includes time of day,
            // so a toDate at midnight leaves out invoices later that day.
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && fromDate <= e.DateofInvoice && e.DateofInvoice <= toDate);
            if (!string.IsNullOrEmpty(TemptCode))
            {
                query = query.Where(e => e.TemptCode == TemptCode);
            }
            if (!string.IsNullOrEmpty(Symbol))
            {
                query = query.Where(e => e.Symbol == Symbol);
            }
            if (branch > 0)
            {
                query = query.Where(e => e.BranchId == branch);
            }
            // This is a substring match, so a partial buyer tax code matches every invoice whose
            // tax code contains it.
            if (BuyerTaxCode != "")
            {
                query = query.Where(e => e.CompanyTaxcode.Contains(BuyerTaxCode));
            }
            // NgayXuat holds the raw DateTime string at this point, and it is reformatted for each
            // row further down.
            var invoiceDtos = query.Select(e => new ReportInvoiceModel
            {
                Id = e.Id,
                MaNhanHoaDon = e.IvoiceCode,
                SoHoaDon = e.InvoiceNumber,//InvoiceNumber
                NgayXuat = e.DateofInvoice.ToString(),
                MaSoThue = e.CompanyTaxcode,
                TenCongTy = e.CompanyName,
                TenKhachHang = e.ContractName,
                DiaChi = e.CompanyAdd,
                TienThue = e.MoneyTax,
                TongTien = e.TotalMoney,
                MaTBPH = e.NoticeissuedId,
                HinhthucThanhtoan = e.PaymentTerm,
                PhanTramThue = e.Tax,
                TKThue = e.AccBank,
                InvoiceType = e.InvoiceType,
                InvoiceTypeType = e.InvoiceTypeType,
                Status = e.Status,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                IvoiceAdjustedId = e.IvoiceAdjustedId,
                StatusHD = e.StatusHD,
                DateofInvoice = e.DateofInvoice,

            }).ToList();

            if (invoiceDtos != null)
            {
                // Only the distinct payment-term codes used by these invoices are looked up, so
                // the code-to-name table stays small.
                var paymentTemCodes = invoiceDtos.Select(e => e.HinhthucThanhtoan).Distinct().ToList();
                var paymentTerms = paymentTermsDAL.GetAll().Where(e => paymentTemCodes.Contains(e.PaymentTermCode)).Select(e => new { PaymentTermName = e.PaymentTermName, PaymentTermCode = e.PaymentTermCode }).ToList();

                List<long> invoiceids = invoiceDtos.Select(e => e.Id).ToList();
                long?[] adjustedInvoiceIds = invoiceDtos.Select(e => e.IvoiceAdjustedId).Distinct().ToArray();
                var adjustedInvoices = adjustedInvoiceDAL.GetAll().Where(e => (adjustedInvoiceIds.Contains(e.InvoiceId) || adjustedInvoiceIds.Contains(e.AdjustedInvoiceId)) && e.CustomerID == customerId).Select(e => new { InvoiceId = e.InvoiceId, AdjustedInvoiceId = e.AdjustedInvoiceId, Type = e.Type }).ToArray();
                // Only invoices with StatusHD above zero are refreshed, and each one makes a
                // separate GetInvoiceMessage call on a new InvoiceBLL. When no message is found,
                // the stored status is kept.
                invoiceDtos = invoiceDtos.Select(invoice =>
                {
                    if (invoice.StatusHD > 0)
                    {
                        var invoiceMessage = new InvoiceBLL("").GetInvoiceMessage(invoice.Id);
                        invoice.StatusHD = invoiceMessage != null ? invoiceMessage.StatusHD : invoice.StatusHD;

                    }
                    return invoice;
                }).ToList();




                // Each detail line of a selected invoice becomes its own report row. StatusHD read
                // here comes from the invoice table and is replaced later by the possibly
                // refreshed value.
                var reportInvoiceDetails = invoiceDetailDAL.GetAll().Where(e => invoiceids.Contains(e.IvoiceId)).Select(e => new ReportInvoiceModel
                {
                    TenSanPham = e.ProductName,
                    DonViTinh = e.Unit,
                    Dongia = e.Price,
                    ThanhTien = e.TotalMoney,
                    SoLuong = e.Number,
                    MaHD = e.IvoiceId,
                    GiamGia = e.Discount,
                    PhanTramThue = e.Tax,
                    StatusHD = e.tblIvoice.StatusHD,
                    CreateByName=e.tblIvoice.CreateByName,
                }).ToList();

                long[] noticids = invoiceDtos.Select(e => e.MaTBPH).Distinct().ToArray();
                // Besides the notices the invoices reference, this also loads the customer's
                // notices dated before toDate with Status 2. Only the ones matched by MaTBPH are
                // used below.
                var noticeissueds = noticeissuedDAL.GetAll().Where(e => noticids.Contains(e.Id) || (e.CustomerId == customerId && e.NoticeissuedDate < toDate && e.Status == 2)).Select(e => new { Id = e.Id, FromNumber = e.FromNumber, ToNumber = e.ToNumber, Number = e.Number, NumberDelete = e.NumberDelete, IvoiceTemptId = e.IvoiceTemptId, Symbol = e.Symbol, NoticeissuedChangeId = e.NoticeissuedChangeId }).ToList();
                // Templates are fetched only for the notices loaded above, so they feed the MauSo
                // lookup.
                int[] sampleIds = noticeissueds.Select(e => e.IvoiceTemptId).Distinct().ToArray();
                var samples = invoiceTemptDAL.GetAll().Where(e => sampleIds.Contains(e.Id)).ToList();


                // A row is matched to its invoice by MaHD. A row with no matching invoice keeps an
                // empty TinhTrang and none of the copied invoice fields.
                foreach (var detail in reportInvoiceDetails)
                {
                    detail.TinhTrang = "";

                    var invoice = invoiceDtos.FirstOrDefault(e => e.Id == detail.MaHD);
                    if (invoice != null)
                    {
                        // The status label comes from Status, and 5 and 7 map to the same label.
                        // Any other value leaves TinhTrang empty.
                        if (invoice.Status == 1)
                        {
                            detail.TinhTrang = "Mới khởi tạo";
                        }
                        else if (invoice.Status == 2)
                        {
                            detail.TinhTrang = "Mới";
                        }
                        else if (invoice.Status == 5)
                        {
                            detail.TinhTrang = "Đã hủy";
                        }
                        else if (invoice.Status == 7)
                        {
                            detail.TinhTrang = "Đã hủy";
                        }
                        else if (invoice.Status == 10)
                        {
                            detail.TinhTrang = "Giải trình";
                        }
                        // The adjustment and replacement flags overwrite the status label.
                        // IsAdjusted is checked first, so an invoice that is both adjusted and
                        // changed shows the adjustment label.
                        if (invoice.IsAdjusted == 1)
                        {
                            detail.TinhTrang = "Bị điều chỉnh";
                        }
                        else if (invoice.IsAdjusted == 2)
                        {
                            detail.TinhTrang = "Điều chỉnh";
                        }
                        else if (invoice.IsChange == 2)
                        {
                            detail.TinhTrang = "Thay thế";
                        }
                        else if (invoice.IsChange == 1)
                        {
                            detail.TinhTrang = "Bị thay thế";
                        }
                        detail.SoLuong = detail.SoLuong;
                        detail.Dongia = detail.Dongia;
                        detail.ThanhTien = detail.ThanhTien;

                        // The payment-term code is turned into its name, and the field falls back
                        // to an empty string when the code has no entry.
                        var paymentTerm = paymentTerms.FirstOrDefault(e => e.PaymentTermCode == invoice.HinhthucThanhtoan);
                        if (paymentTerm != null)
                        {
                            detail.HinhthucThanhtoan = paymentTerm.PaymentTermName;
                        }
                        else
                        {
                            detail.HinhthucThanhtoan = "";
                        }
                        detail.MaNhanHoaDon = invoice.MaNhanHoaDon;
                        detail.SoHoaDon = invoice.SoHoaDon;
                        detail.NgayXuat = CGlobal.ToDD_MM_YYYY(invoice.NgayXuat);

                        detail.MaSoThue = invoice.MaSoThue;
                        detail.TenCongTy = invoice.TenCongTy;
                        detail.TenKhachHang = invoice.TenKhachHang;
                        detail.DiaChi = invoice.DiaChi;
                        detail.TongTien = invoice.TongTien;
                        detail.MaTBPH = invoice.MaTBPH;
                        // The invoice-level tax rate replaces the line's own rate only for
                        // InvoiceType 1 with one of these InvoiceTypeType values. A null
                        // InvoiceTypeType counts as 0 and is excluded.
                        List<int> invoiceTypeTypes = new List<int>() { 1, 3, 4, 5, 6, 7, 8, 10 };
                        if (invoice.InvoiceType == 1 && invoiceTypeTypes.Contains(invoice.InvoiceTypeType ?? 0))
                        {
                            detail.PhanTramThue = invoice.PhanTramThue;
                            // -2 and -1 get text labels and other rates become a percentage, so a
                            // rate of 10 gives "10%".
                            if (detail.PhanTramThue != null)
                                detail.strPhanTramThue = detail.PhanTramThue == -2 ? "KKKNT" : (detail.PhanTramThue == -1 ? "KCT" : string.Format("{0}%", detail.PhanTramThue));
                        }
                        // A null or negative rate becomes 0 here, so a line labelled with -1 gets
                        // zero tax while strPhanTramThue keeps its label. For example, ThanhTien
                        // 200000 at rate 10 gives TienThue 20000.
                        detail.PhanTramThue = detail.PhanTramThue > 0 ? detail.PhanTramThue : 0;
                        detail.TienThue = CGlobal.ToDecimal(detail.ThanhTien) * CGlobal.ToDecimal(detail.PhanTramThue) / 100;
                        detail.TKThue = invoice.TKThue;
                        // The notice supplies the symbol, and its IvoiceTemptId leads to the
                        // template whose TemptCode fills MauSo. Without a notice, both fields stay
                        // unset.
                        var notice = noticeissueds.FirstOrDefault(e => e.Id == invoice.MaTBPH);
                        if (notice != null)
                        {
                            detail.KyHieu = notice.Symbol;
                            var sample = samples.FirstOrDefault(g => g.Id == notice.IvoiceTemptId);
                            if (sample != null)
                            {
                                detail.MauSo = sample.TemptCode;
                            }
                        }
                        // This takes the refreshed StatusHD from the invoice, so the final filter
                        // and the label below use it rather than the value read with the detail
                        // line.
                        detail.StatusHD = invoice.StatusHD;
                        detail.DateofInvoice = invoice.DateofInvoice;
                        // StatusHD values 0 to 4 have labels, and any other value gets an empty
                        // string.
                        if (detail.StatusHD == 0)
                        {
                            detail.strStatusHD = "Chưa ký";
                        }
                        else if (detail.StatusHD == 1)
                        {
                            detail.strStatusHD = "Đã ký";
                        }
                        else if (detail.StatusHD == 2)
                        {
                            detail.strStatusHD = "Đã gửi";
                        }
                        else if (detail.StatusHD == 3)
                        {
                            detail.strStatusHD = "Hợp lệ";
                        }
                        else if (detail.StatusHD == 4)
                        {
                            detail.strStatusHD = "Không hợp lệ";
                        }
                        else
                        {
                            detail.strStatusHD = string.Empty;
                        }
                        // Amounts are formatted through CGlobal.ToComa0 with a second argument of
                        // 0.
                        detail.strDongia = CGlobal.ToComa0(CGlobal.ToDecimal(detail.Dongia), 0);
                        detail.strThanhTien = CGlobal.ToComa0(CGlobal.ToDecimal(detail.ThanhTien), 0);
                        // The tax text is computed again from the same adjusted rate and amount as
                        // TienThue, so the two agree.
                        detail.strTienThue = CGlobal.ToComa0(CGlobal.ToDecimal(detail.ThanhTien) * CGlobal.ToDecimal(detail.PhanTramThue) / 100, 0);

                    }

                }

                // Status defaults to 0, so by default only rows with StatusHD 0 are kept, and a
                // negative Status is the only way to skip this filter.
                if (Status >= 0)
                    reportInvoiceDetails = reportInvoiceDetails.Where(data => data.StatusHD == Status).ToList();
                // Rows with no notice have a null MauSo and are kept. Ordering uses only the date
                // part, so invoices from the same day are ordered by SoHoaDon.
                return reportInvoiceDetails.Where(k => k.MauSo != "6").OrderBy(e => e.DateofInvoice.Date).ThenBy(e => e.SoHoaDon).ToList();
            }
            return null;
        }
    }
}
