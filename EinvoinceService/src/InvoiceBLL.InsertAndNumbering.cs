/*
 * Creates invoices and gives them sequential numbers from an issuance notice, whose CurrentNumber
 * counter is advanced under the shared invoiceNumberLock. InsertInvoice validates the input,
 * copies seller and template data into a new tblIvoice, and nulls out child records that do not
 * apply. When the SetInvoiceNumberWhenCreate config is on, InsertInvoice numbers the invoice as it
 * is created; otherwise the invoice is saved with number 0 and one of the SetInvoiceNumber
 * overloads numbers it later. Both paths check the notice's status and remaining licence count,
 * and re-sync the counter with the highest number already used on that notice.
 * GetNextInvoiceNumber only predicts the next number and changes nothing.
 */
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        // Held from reading the highest number on a notice to saving the numbered invoice, by
        // every method here and in DraftIssuing/DraftBatchIssuing that numbers that way, so two
        // calls in this process do not read the same maximum.
        private static readonly object invoiceNumberLock = new object();

        /// <summary>
        /// Numbers an already saved invoice, found by id and company; nothing happens if no such
        /// invoice exists. The counter is raised to max+1 only when it has fallen behind. Example:
        /// CurrentNumber 7 with max 10 gives 8, which is below 11, so the counter and the invoice
        /// both become 11. With CurrentNumber 12 and max 10 the counter becomes 13 and is never
        /// lowered. An invoice that already has a nonzero number keeps it unless this catch-up
        /// runs.
        /// </summary>
        public void SetInvoiceNumber(long invoiceId, int companyId)
        {            
            lock (invoiceNumberLock)
            {
            var dbInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == invoiceId && e.CustomerID == companyId);
            if (dbInvoice != null)
            {
                var noticeIssued = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == dbInvoice.NoticeissuedId);

                // Only a notice with status 2 can issue numbers; any other status stops the call
                // before anything changes.
                if (noticeIssued.Status != 2)
                {
                    throw new BusinessException("Thông báo phát hành không hợp lệ");
                }

                // Notices tied to a licence are limited by the licence's remaining count rather
                // than by ToNumber. Notices without a licence are stopped through status 5 further
                // down instead.
                if (noticeIssued.CustomerLicenseId > 0)
                {
                    if (ToltalNoticeRemain(companyId, noticeIssued.CustomerLicenseId ?? 0) <= 0)
                    {
                        throw new BusinessException("Số lượng hoá đơn đã hết, vui lòng gia hạn để tiếp tục sử dụng");
                    }
                }

                noticeIssued.CurrentNumber += 1;

                // The highest number already used on this notice, taken from the customer's
                // invoices with blank filters. DefaultIfEmpty makes it 0 for a notice that has no
                // invoices yet.
                int maxInvoiceNumber = GetInvoiceByCustomer(companyId, "", 0, "", "", "", 0, 0).Where(e => e.NoticeissuedId == dbInvoice.NoticeissuedId)
                    .Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                if (noticeIssued.CurrentNumber < maxInvoiceNumber + 1)
                {
                    noticeIssued.CurrentNumber = maxInvoiceNumber + 1;
                    dbInvoice.InvoiceNumber = noticeIssued.CurrentNumber;
                }

                // The notice is closed with status 5 once the counter reaches ToNumber, but only
                // when no licence is attached. The number just given out is still used.
                if (noticeIssued.CurrentNumber >= noticeIssued.ToNumber && (noticeIssued.CustomerLicenseId == null || noticeIssued.CustomerLicenseId == 0))
                {                    
                    noticeIssued.Status = 5;
                    noticeIssued.ModifiedDate = DateTime.Now;                    
                }

                // This is reached when the counter did not need catching up: an unnumbered invoice
                // takes the incremented counter.
                if (dbInvoice.InvoiceNumber == 0)
                {
                    dbInvoice.InvoiceNumber = noticeIssued.CurrentNumber;
                }

               
                // Both rows are saved in one SaveChanges while the lock is still held, so the next
                // caller's maximum already includes this number.
                invoiceDAL.Update(dbInvoice);
                noticeissuedDAL.Update(noticeIssued);
                SaveChanges();

            }
            }
        }

        /// <summary>
        /// Differs from the id-based overload in two ways. The counter is always set to exactly
        /// max+1, so it can also move down: CurrentNumber 12 and max 10 give 11. The invoice number
        /// is always overwritten, and the result is copied back into the passed model.
        /// </summary>
        public void SetInvoiceNumber(InvoiceModel invoice)
        {           
            lock (invoiceNumberLock)
            {
            var dbInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == invoice.Id && e.CustomerID == invoice.CustomerID);
            if (dbInvoice != null)
            {
                var noticeIssued = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == dbInvoice.NoticeissuedId);
                if (noticeIssued.Status != 2)
                {
                    throw new BusinessException("Thông báo phát hành không hợp lệ");
                }

                if (noticeIssued.CustomerLicenseId > 0)
                {
                    if (ToltalNoticeRemain(invoice.CustomerID, noticeIssued.CustomerLicenseId ?? 0) <= 0)
                    {
                        throw new BusinessException("Số lượng hoá đơn đã hết, vui lòng gia hạn để tiếp tục sử dụng");
                    }
                }

                noticeIssued.CurrentNumber += 1;

                int maxInvoiceNumber = GetInvoiceByCustomer(invoice.CustomerID, "", 0, "", "", "", 0, 0).Where(e => e.NoticeissuedId == dbInvoice.NoticeissuedId)
                    .Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                if (noticeIssued.CurrentNumber != maxInvoiceNumber + 1)
                {
                    noticeIssued.CurrentNumber = maxInvoiceNumber + 1;
                }
                dbInvoice.InvoiceNumber = noticeIssued.CurrentNumber;

                if (noticeIssued.CurrentNumber >= noticeIssued.ToNumber && (noticeIssued.CustomerLicenseId == null || noticeIssued.CustomerLicenseId == 0))
                {                    
                    noticeIssued.Status = 5;
                    noticeIssued.ModifiedDate = DateTime.Now;                    
                }

                // This lets the caller read the assigned number from its own model without
                // reloading it.
                invoice.InvoiceNumber = dbInvoice.InvoiceNumber;

                invoiceDAL.Update(dbInvoice);
                noticeissuedDAL.Update(noticeIssued);
                SaveChanges();


            }
            }
        }

        /// <summary>
        /// Not taken under invoiceNumberLock. The code is returned even when no invoice matches, in
        /// which case nothing is saved.
        /// </summary>
        public string UpdateInvoiceCode(long invoiceId, int companyId, string invoiceCode = "")
        {
            if (string.IsNullOrEmpty(invoiceCode))
            {
                // An empty or null argument means a fresh code from GetInvoiceCode. Unlike
                // InsertInvoice, this code is not upper-cased.
                invoiceCode = GetInvoiceCode(companyId);
            }


            var dbInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == invoiceId && e.CustomerID == companyId);
            if (dbInvoice != null)
            {
                dbInvoice.IvoiceCode = invoiceCode;
                invoiceDAL.Update(dbInvoice);
                SaveChanges();
            }

            return invoiceCode;
        }

        /// <summary>
        /// The whole insert, including numbering and the save, runs inside invoiceNumberLock.
        /// Numbering at creation follows the config of the user's own CustomerId (0 when null), not
        /// the companyId argument.
        /// </summary>
        public long InsertInvoice(InvoiceModel model, int companyId, int userId, List<InvoiceDetailModel> details = null, bool IsServiceCheck = false,
            bool CreateIvoiceCode = false)
        {
            lock (invoiceNumberLock)
            {
            var user = userDAL.GetById(userId);
            if (user == null)
            {
                throw new BusinessException("Không tìm thấy User");
            }
            
            var configBLL = new ConfigBLL();
            var configSetNumber = true;
            var configResult = configBLL.GetConfigsUser("SetInvoiceNumberWhenCreate", user.CustomerId??0).FirstOrDefault();
            // A missing config row or value counts as off. In that case any number supplied by the
            // caller is discarded before validation.
            if (!CGlobal.ToBoolean(configResult?.Value))
            {
                configSetNumber = false;
                model.InvoiceNumber = 0;//khi tạo chưa setting, sau xử lý mới gên InviceCode Vs InviceNumber
            }
            ValidateInvoice(model, companyId, configSetNumber, true, false);
            ValidateBackInvoice(model, companyId);

            tblIvoice data = mapper.Map<InvoiceModel, tblIvoice>(model);
            data.CreateByName = user.UserName;
            // Rounds to at most two decimals through a string round-trip, for example 23.456
            // becomes "23.46" and then 23.46. Both steps use the current culture.
            data.ExchangeRate = Convert.ToDecimal(data.ExchangeRate.ToString("0.##"));
            data.Status = 1;
            data.CustomerID = companyId;
            data.CreateBy = userId;
            data.SignBuyBy = string.Empty;
            data.StatusHD = 0;

            // The notice must belong to companyId. Its Symbol and related fields are copied onto
            // the invoice below.
            var notice = noticeissuedDAL.GetAll()
                            .FirstOrDefault(e => e.Id == model.NoticeissuedId && e.CustomerId == companyId);

            if (notice.Status != 2)
            {
                throw new BusinessException("Thông báo phát hành không hợp lệ");
            }

            if (notice.CustomerLicenseId > 0)
            {
                if (ToltalNoticeRemain(companyId, notice.CustomerLicenseId ?? 0) <= 0)
                {
                    throw new BusinessException("Số lượng hoá đơn đã hết, vui lòng gia hạn để tiếp tục sử dụng");
                }
            }

            data.Symbol = notice.Symbol;
            data.MCCQT = notice.MCCQT;
            data.ExcludeSign = notice.ExcludeSign;
            data.CMTMTTien = notice.CMTMTTien;



            // The seller block is copied from the company's template linked to the notice, not
            // from the model. Branch defaults and the invoice type later come from this same
            // template.
            var sampleCompany = invoiceTemptDAL.GetAll()
                                    .FirstOrDefault(e =>e.Id == notice.IvoiceTemptId && e.CustomerID == companyId);


            data.TemptCode = sampleCompany.TemptCode;
            data.SellerCompanyName = sampleCompany.Name;
            data.SellerCompanyAddress = sampleCompany.Address;
            data.SellerFax = sampleCompany.Fax;
            data.SellerPhoneNumber = sampleCompany.PhoneNumber;

            data.SellerEmail = sampleCompany.Email;
            data.SellerWebsite = sampleCompany.Website;
            data.SellerBank = sampleCompany.Bank;
            data.SellerAccBank = sampleCompany.AccBank;
            data.SellerTaxCode = sampleCompany.Taxcode;
            data.Img = sampleCompany.Img;
            data.Img2 = sampleCompany.img2;
            data.Img3 = sampleCompany.img3;
            data.CQT = sampleCompany.CQT;
            data.ImgTaxQr = model.ImgTaxQr;
            data.Passport = model.Passport;
            data.TaxReduct = model.TaxReduct;
            data.TotalMoneyBeforeReduct = model.TotalMoneyBeforeReduct;
            data.TotalReduct = model.TotalReduct;
            ValidateLicense(companyId, data.CMTMTTien);


            // These flags are read from the type values mapped from the model. They are computed
            // before those fields are overwritten from the template further down.
            bool isPubPropInvoce = (data.InvoiceType == 2 && data.InvoiceTypeType == 2 && model.PubPropInvoice != null);
            bool isPetrolInvoice = ((data.InvoiceType == 1 && data.InvoiceTypeType == 6) || (data.InvoiceType == 1 && data.InvoiceTypeType == 14));
            bool isMostInvoice = data.TemptCode == "6";
            bool isEVNInvoice = (data.InvoiceType == 1 && data.InvoiceTypeType == 10);
            
            if (data.IsAdjusted != 2 && details != null)
            {
                // A line whose product name is null counts as blank and is dropped too.
                details = details.Where(x => !string.IsNullOrWhiteSpace(x.ProductName)).OrderBy(e => e.Id).ToList();
            }
            // IsAdjusted 2 is the only case that may have no detail lines and skips detail
            // validation. Every other invoice must keep at least one named line after filtering.
            if (details != null && details.Count > 0)
            {
                var currentCompany = customerDAL.GetAll().FirstOrDefault(e => e.Id == companyId);
                // The company's allowNegativeTotal counts as allowed only when it equals 1; null
                // and any other value forbid negative amounts.
                bool allowNegativeAmount = 1 == (int?)currentCompany.allowNegativeTotal;
                if (data.IsAdjusted != 2)
                {
                    ValidateInvoiceDetails(details, allowNegativeAmount);
                }
                data.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(details);
            }
            else
            {
                if (data.IsAdjusted != 2)
                {
                    throw new BusinessException(" Vui lòng nhập thông tin hàng hóa");
                }
            }

            if (model.InvoiceTaxFee != null && model.InvoiceTaxFee.Count > 0)
            {
                data.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFeeModel>, List<InvoiceTaxFee>>(model.InvoiceTaxFee);
            }

            // The electricity record is dropped unless at least one of these meter, price or fee
            // fields is positive.
            if (!(model.CuoiKyDichVu > 0 || model.CuoiKyHanhChanh > 0 || model.CuoiKySinhHoat > 0 || model.DauKyDichVu > 0 || model.DauKyHanhChanh > 0 || model.DauKySinhHoat > 0
                || model.DonGiaDichVu > 0 || model.DonGiaHanhChanh > 0 || model.DonGiaSinhHoat > 0 || model.PhiBaoVeMoitruong > 0 || model.PhiDichVuMoiTruongRung > 0
                || model.ThanhTienDichVu > 0 || model.ThanhTienHanhChanh > 0 || model.ThanhTienSinhHoat > 0 || model.ThueTaiNguyenNuoc > 0 || model.TieuThuDichVu > 0
                || model.TieuThuHanhChanh > 0 || model.TieuThuSinhHoat > 0))
            {
                data.tblInvoiceElectric = null;
            }

            if (!isPubPropInvoce)
            {
                data.PubPropInvoice = null;
            }

            // The surcharge record is kept only when a surcharge amount is positive, a service
            // date is set, or CheckContactName is true.
            if (!(model.SurchargeFee > 0 || model.SurchargeTax > 0 || model.SurchargeAmountTax > 0 || model.SurchargeTotal > 0 || model.ServiceDate.HasValue || model.CheckContactName == true))
            {
                data.tblInvoiceMost = null;
            }

            // Non-petrol invoices lose both the header record and each detail line's petrol
            // record, so none are inserted with the invoice.
            if (!isPetrolInvoice)
            {
                data.tblInvoicePridaTo = null;
                data.tblIvoiceDetail = data.tblIvoiceDetail
                    .Select(e => { e.tblInvoicePridaToDetail = null; return e; })
                    .ToList();
            }

            // Template code "6" keeps the XKKVCBN records. Otherwise they are cleared here, though
            // the region below can recreate the header record.
            if (!isMostInvoice)
            {
                data.tblInvoiceXKKVCBN = null;
                data.tblIvoiceDetail = data.tblIvoiceDetail
                   .Select(e => { e.tblInvoiceDetailXKKVCBN = null; return e; })
                   .ToList();
            }

            if (!isEVNInvoice)
            {
                data.tblIvoiceDetail = data.tblIvoiceDetail
                    .Select(e => { e.InvoiceDetailPharmacy = null; return e; })
                    .ToList();
            }


            // With a branch, the branch name, address and tax code sent by the caller win. Only
            // blank values fall back to the template's branch data.
            data.BranchId = model.BranchId;
            if (data.BranchId>0)
            {
                data.SellerBranchName = string.IsNullOrWhiteSpace(data.SellerBranchName) ? sampleCompany.BranchName : data.SellerBranchName;
                data.SellerBranchAdd = string.IsNullOrWhiteSpace(data.SellerBranchAdd) ? sampleCompany.BranchAdd : data.SellerBranchAdd;
                data.SellerBranchTaxcode = string.IsNullOrWhiteSpace(data.SellerBranchTaxcode) ? sampleCompany.BranchTaxcode : data.SellerBranchTaxcode;
            }

            //Load thông tin từ mẫu hoá đơn
            var sampleInvoice = cusInvoiceTemptDAL.GetAll()
                                    .FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == companyId || e.CustomerID == 0));

            // The template's type and code replace whatever the model supplied. Templates with
            // CustomerID 0 are shared by all companies.
            data.InvoiceType = Convert.ToInt32(sampleInvoice.InvoiceType);
            data.InvoiceTypeType = Convert.ToInt32(sampleInvoice.Type);
            data.InvoiceCode = sampleInvoice.Code;
            data.RowInPage = sampleInvoice.RowinPage;
            data.InvoiceType = sampleInvoice.InvoiceType;
            data.InvoiceTypeType = sampleInvoice.Type;
            data.KPTQuan = sampleInvoice.KPTQuan;

            // Same catch-up rule as the model-based SetInvoiceNumber: the counter is forced to
            // exactly max+1. Here the maximum is read straight from invoiceDAL for this company
            // and notice.
            if (configSetNumber)
            {
                notice.CurrentNumber += 1;

                //Skip số cho các hoá đơn lỗi nhưng có số
                int maxInvoiceNumber = invoiceDAL.GetAll().Where(e => e.CustomerID == companyId && e.NoticeissuedId == data.NoticeissuedId)
                    .Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                if (notice.CurrentNumber != maxInvoiceNumber + 1)
                {
                    notice.CurrentNumber = maxInvoiceNumber + 1;
                }
                data.InvoiceNumber = notice.CurrentNumber;

                // Example: ToNumber 100 and a counter that reaches 100 give number 100 to this
                // invoice and set the unlicensed notice to status 5. Later inserts are then
                // rejected by the status check.
                if (notice.CurrentNumber >= notice.ToNumber && (notice.CustomerLicenseId == null || notice.CustomerLicenseId == 0))
                {                    
                    notice.Status = 5;
                    notice.ModifiedBy = userId;
                    notice.ModifiedDate = Now;
                }

                // The notice change is only staged here; it is written by the same SaveChanges as
                // the new invoice.
                noticeissuedDAL.Update(notice);

            }



            // A code is generated and upper-cased only when requested and the code is null or
            // empty. Otherwise a non-blank code is kept. A whitespace-only code becomes null even
            // when generation was requested.
            data.IvoiceCode = CreateIvoiceCode && string.IsNullOrEmpty(data.IvoiceCode)? GetInvoiceCode(companyId).ToUpper() : !string.IsNullOrWhiteSpace(data.IvoiceCode) ? data.IvoiceCode : null;

            # region EVN
            // The XKKVCBN record is built when transport mode, command number and export place are
            // all non-empty, whatever the template code. It replaces any record cleared or mapped
            // earlier.
            if (!string.IsNullOrEmpty(model.ModesofTransport) && !string.IsNullOrEmpty(model.ManeuverCommandNo) && !string.IsNullOrEmpty(model.PlaceofExport))
            {
                data.tblInvoiceXKKVCBN = new tblInvoiceXKKVCBN();
                data.tblInvoiceXKKVCBN.ContractNo = model.ContractNo;
                data.tblInvoiceXKKVCBN.DateofExport = model.DateofExport;
                data.tblInvoiceXKKVCBN.DateofImport = model.DateofImport;
                data.tblInvoiceXKKVCBN.ManeuverAbout = model.ManeuverAbout;
                data.tblInvoiceXKKVCBN.ManeuverCommandDate = model.ManeuverCommandDate;
                data.tblInvoiceXKKVCBN.ManeuverCommandDepartment = model.ManeuverCommandDepartment;
                data.tblInvoiceXKKVCBN.ManeuverCommandNo = model.ManeuverCommandNo;
                data.tblInvoiceXKKVCBN.ModesofTransport = model.ModesofTransport;
                data.tblInvoiceXKKVCBN.PlaceofExport = model.PlaceofExport;
                data.tblInvoiceXKKVCBN.PlaceofImport = model.PlaceofImport;
                data.tblInvoiceXKKVCBN.Supplier = model.Supplier;
                data.tblInvoiceXKKVCBN.TransporterName = model.TransporterName;
            }
            # endregion
            // The Id is read after SaveChanges, so it holds the id the save produced for the new
            // row.
            invoiceDAL.Add(data);
            SaveChanges();
            
            return data.Id;
            }
        }

        /// <summary>
        /// Predicts CurrentNumber + 1, or 0 when numbering at creation is off for customerId. It
        /// takes no lock and does not check the existing maximum. The number InsertInvoice actually
        /// assigns can therefore differ.
        /// </summary>
        public int GetNextInvoiceNumber(NoticeCustomerModel notice,int customerId)
        {
            int invoiceNumber = 0;
            var configBLL = new ConfigBLL();
            if (CGlobal.ToBoolean(configBLL.GetConfigsUser("SetInvoiceNumberWhenCreate",customerId).FirstOrDefault()?.Value))
            {
                invoiceNumber = notice.CurrentNumber + 1;
            }
            return invoiceNumber;
        }

        /// <summary>
        /// Same prediction as the overload above, starting from a raw counter value instead of a
        /// notice model.
        /// </summary>
        public int GetNextInvoiceNumber(int currentNumber, int customerId)
        {
            int invoiceNumber = 0;
            var configBLL = new ConfigBLL();
            if (CGlobal.ToBoolean(configBLL.GetConfigsUser("SetInvoiceNumberWhenCreate",customerId).FirstOrDefault()?.Value))
            {
                invoiceNumber = currentNumber + 1;
            }
            return invoiceNumber;
        }
    }
}
