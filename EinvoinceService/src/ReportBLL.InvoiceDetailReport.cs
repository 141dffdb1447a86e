/*
 * Builds a detailed invoice report for one customer. The invoice query is narrowed step by step by
 * signing-date window, status, notice symbol and template code, then projected to report rows and
 * materialized once. Related data for the whole result is then loaded in batches by key lists:
 * surcharge records, issuance notices, templates, line items and the customer's users. A final
 * in-memory loop joins that data onto each row and computes the combined surcharge, service and
 * tax totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Service;
using Einvoince.Domain;
using AutoMapper;
using System.Transactions;


namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {

        /// <summary>
        /// Danh sách hóa đơn khách hàng từ ngày đến ngày
        /// </summary>
        public List<ReportInvoiceDetailModel> ReportDetail(int customerId, DateTime? fromDate, DateTime? toDate, int status = 0,string form="",string serialNo="")
        {
            // Each later filter is stacked onto this sequence, and nothing runs until the ToList
            // after the projection below.
            var _data = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);

            if (fromDate.HasValue)
            {
                // The lower bound is inclusive, so an invoice signed exactly at fromDate is kept.
                _data = _data.Where(e => fromDate <= e.DateofSign);
            }
            if (toDate.HasValue)
            {
                // The upper bound is exclusive, so a toDate at midnight leaves out invoices signed
                // during that day.
                _data = _data.Where(e => e.DateofSign < toDate);
            }


            // A status of 0 applies no status filter.
            if (status != 0) // 0 là tất cả hy vọng là vậy
            {
                _data = _data.Where(e => e.Status == status);
            }
            // An empty serialNo or "0" skips this filter.
            if (!string.IsNullOrEmpty(serialNo) && serialNo != "0")// 0 là tất cả hy vọng là vậy
            {
                // Ids of this customer's notices whose Symbol equals serialNo; invoices are kept
                // only if their NoticeissuedId is among them.
                var tempNoticIds = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Symbol == serialNo).Select(e => e.Id).ToList();
                _data = _data.Where(e => tempNoticIds.Contains(e.NoticeissuedId));
            }
            if (!string.IsNullOrEmpty(form) && form != "0" )// 0 là tất cả hy vọng là vậy
            {
                // The template filter takes two hops: first the customer's templates with a
                // matching TemptCode, then the notices built on those templates.
                var tempSampleIds = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode==form).Select(e => e.Id).ToList();
                var tempNoticIds = noticeissuedDAL.GetAll().Where(e => tempSampleIds.Contains(e.IvoiceTemptId)).Select(e => e.Id).ToList();
                // When both serialNo and form are given, both conditions apply, so only invoices
                // in both notice sets remain.
                _data = _data.Where(e =>  tempNoticIds.Contains(e.NoticeissuedId));
            }
            


            // Copies invoice columns into report rows. A null CreateBy becomes 0 before the user
            // lookup below.
            var invoices = _data.Select(e => new ReportInvoiceDetailModel
            {
                Id = e.Id,
                SoHoaDon = e.InvoiceNumber,
                NgayHoaDon = e.DateofInvoice,
                MaNguoiTao = e.CreateBy ?? 0,
                HinhThucThanhToan = e.PaymentTerm,
                CongTy = e.CompanyName,
                DiaChiCongTy = e.CompanyAdd,
                MaSoThueCongTy = e.CompanyTaxcode,
                TenKhachHang = e.ContractName,
                MaTBPH = e.NoticeissuedId,
                TrangThai = e.Status,
                ThayThe = e.IsChange,
                GiamGia = e.Discount,
                TongTienSauThue = e.TotalMoney,
                TongTienTruocThue = e.TotalMoneyNoTax,
                Thue = e.Tax,
                TongTienThue = e.MoneyTax,
                PhiKhac = e.OtherCharges,
                ThueKhac = e.OtherTax,
                LyDoXoa = e.ContentInvoiceDelete,

                //Dịch vụ và phụ thu
                PhiDichVu = e.ServiceCharge,
                ThueDichVu = e.ServiceAmountTax

            }).ToList();


            // Distinct key lists let each related table be read once for the whole report instead
            // of once per invoice.
            var noticids = invoices.Select(e => e.MaTBPH).Distinct().ToArray();
            var invoiceIds = invoices.Select(e => e.Id).ToList();

            // dữ liệu thêm vào hóa đơn
            var add = mostDAL.GetAll().Where(e => invoiceIds.Contains(e.Id));

            // Surcharge records share their Id with the invoice they belong to, which is why they
            // are matched on invoiceIds.
            var Add = add.Select(e => new
            {
                e.Id,
                e.SurchargeAmountTax,
                e.SurchargeFee,
                e.SurchargeTax,
                e.SurchargeTotal,
                e.ServiceAmount
            }).ToList();


            // dữ liệu số thông báo phát hành
            var notic = noticeissuedDAL.GetAll().Where(e => noticids.Contains(e.Id));

            var Notic = notic.Select(e => new
            {
                e.Id,
                e.FromNumber,
                e.ToNumber,
                e.Number,
                e.NumberDelete,
                e.IvoiceTemptId,
                e.Symbol
            }).ToList();



            // Dữ liệu chi tiết
            var sampleIds = Notic.Select(e => e.IvoiceTemptId).Distinct().ToArray();
            // Loads only the templates referenced by the notices just loaded.
            var Samples = invoiceTemptDAL.GetAll().Where(e => sampleIds.Contains(e.Id)).ToList();


            // Loads line items for every reported invoice. SoLo and HanDung fall back to "" when a
            // line item has no pharmacy record.
            var invoiceDetails = invoiceDetailDAL.GetAll().Where(e => invoiceIds.Contains(e.IvoiceId)).
                Select(e => new InvoiceDetailModel
                {
                    Id = e.Id,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    Status = e.Status,
                    IvoiceId = e.IvoiceId,
                    Discount = e.Discount,
                    Number = e.Number,
                    Price = e.Price,
                    ProductName = e.ProductName,
                    Tax = e.Tax,
                    TotalMoney = e.TotalMoney,
                    Unit = e.Unit,
                    AmountTax = e.AmountTax,
                    TotalMoneyAfterTax = e.TotalMoneyAfterTax,
                    SoLo = e.InvoiceDetailPharmacy == null ? "" : e.InvoiceDetailPharmacy.SoLo,
                    HanDung = e.InvoiceDetailPharmacy == null ? "" : e.InvoiceDetailPharmacy.HanDung
                }).ToList();


            var emp = userDAL.GetAll().Where(e => e.CustomerId == customerId);
            // This query stays unmaterialized, so each name lookup in the loop evaluates it again.
            var em = emp.Select(e => new
            {
                e.Id,
                e.UserName,
                e.FullName,
            });

            foreach (var invoice in invoices)
            {
                // Line items are attached by filtering the in-memory list on the invoice Id.
                invoice.Products = invoiceDetails.Where(e => e.IvoiceId == invoice.Id).ToList();

                // The chain from invoice to notice to template supplies KyHieu, MauSo and
                // LoaiHoaDon.
                var not = Notic.FirstOrDefault(e => e.Id == invoice.MaTBPH);
                invoice.KyHieu = not.Symbol;
                var temp = Samples.FirstOrDefault(e => e.Id == not.IvoiceTemptId);
                invoice.MauSo = temp.TemptCode;
                invoice.LoaiHoaDon = temp.type;
                // NguoiTao stays null when no user of this customer has the creator's id.
                invoice.NguoiTao = em.Where(e => e.Id == invoice.MaNguoiTao).Select(e => e.FullName).FirstOrDefault();

                var ad = Add.Where(e => e.Id == invoice.Id).FirstOrDefault();
                // The surcharge fields and combined totals are set only when a surcharge record
                // exists; otherwise they keep their defaults.
                if (ad != null)
                {
                    invoice.PhuThu = ad.SurchargeFee;
                    invoice.ThuePhuThu = ad.SurchargeAmountTax;

                    invoice.TongPhuThuVaDichVu = invoice.PhiDichVu + invoice.PhuThu;
                    invoice.TongThuePhuThuVaDichVu = invoice.ThueDichVu + invoice.ThuePhuThu;
                    // Example: PhiDichVu 10 plus PhuThu 5 gives 15; adding TongTienTruocThue 100,
                    // PhiKhac 2 and ThueKhac 1 gives 118.
                    invoice.TongCacKhoangTruocThue = invoice.TongPhuThuVaDichVu + invoice.TongTienTruocThue + invoice.PhiKhac + invoice.ThueKhac;
                    // Example: ThueDichVu 1 plus ThuePhuThu 0.5 gives 1.5; adding TongTienThue 10
                    // gives 11.5.
                    invoice.TongCacKhoangThue = invoice.TongThuePhuThuVaDichVu + invoice.TongTienThue;
                }
            }

            // Rows come back in the order the invoice query produced them, with no sorting
            // applied.
            return invoices;
        }


    }
}
