/*
 * Updates stored invoices and their attached records, and reads back one invoice message.
 * UpdateInvoice validates an edited model, maps it onto an unsigned invoice, takes the seller data
 * from the template behind the chosen notice, and drops the optional sub-records the model does
 * not use. It then replaces the invoice's details and tax fees and saves once.
 * UpdateInvoiceXKKVBNB copies fields one by one for the XKKVCBN variant, keeps a companion row
 * keyed by the invoice Id, and rebuilds its detail lines in a second save. UpdateLastConvert and
 * UpdateLastSendMail stamp dates, the latter also appending a mail history row.
 */
using Einvoince.Domain;
using Einvoince.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using System.Transactions;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class InvoiceBLL:BLLBase
    {
        /// <summary>
        /// The projection runs inside the query, so only the listed columns are read. Returns null
        /// when no message has this Id.
        /// </summary>
        public InvoiceMessageModel GetInvoiceMessage(long Id)
        {
            return this.invoiceMessageDAL.GetAll().Where(e => e.Id == Id).Select(e => new InvoiceMessageModel
            {
                  Id=e.Id
                , DateStatusHD=e.DateStatusHD
                , MTLoi=e.MTLoi
                , StatusHD=e.StatusHD
                  , TaxID = e.TaxID
                  , XML=e.XML
            }).FirstOrDefault();
        }

        /// <summary>
        /// IsServiceCheck is not read in this method.
        /// </summary>
        public void UpdateInvoice(InvoiceModel model, int companyId, int userId, List<InvoiceDetailModel> details = null,bool IsServiceCheck=false)
        {
            var user = userDAL.GetById(userId);
            if (user == null)
            {
                throw new BusinessException("Không tìm thấy User");
            }
            var ConfigBLL = new ConfigBLL();
            // IsBranch is passed to ValidateInvoice. It stays true only when the customer's
            // SetInvoiceNumberWhenCreate setting reads as true.
            bool IsBranch = true;
            bool SetInvoiceNumberWhenCreate = CGlobal.ToBoolean(ConfigBLL.GetConfigsUser("SetInvoiceNumberWhenCreate", user.CustomerId ?? 0).FirstOrDefault()?.Value);
            
            // When numbers are not set at creation, the invoice number is forced to 0 before
            // validation, so any number sent by the caller is discarded.
            if (!SetInvoiceNumberWhenCreate)
            {
                IsBranch = false;
                model.InvoiceNumber = 0;
                
            }
            ValidateInvoice(model, companyId, IsBranch, IsCheckHHdv: true);

            ValidateLicense(companyId, model.CMTMTTien);

            var invoice = invoiceDAL.GetAll().Include(e => e.tblInvoicePridaTo).Where(e => e.Id == model.Id && e.CustomerID == companyId).FirstOrDefault();
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            // Only invoices still in NewBorn status can be edited. Any other status throws, and
            // the message includes the stored invoice number.
            if (invoice.Status != (int)EnumType.InvoiceStatus.NewBorn)
            {
                throw new BusinessException(string.Format("Không thể sửa hóa đơn đã ký số {0}",invoice.InvoiceNumber));
            }

            // Maps the model onto the already loaded entity rather than creating a new one, so
            // properties the map does not set keep their stored values.
            invoice = mapper.Map<InvoiceModel, tblIvoice>(model, invoice);
            // Rounds the exchange rate to at most two decimals through a string round-trip. For
            // example, 23456.789 becomes "23456.79" and then 23456.79, and 1.5 stays 1.5.
            invoice.ExchangeRate = Convert.ToDecimal(invoice.ExchangeRate.ToString("0.##"));
            // The notice and template lookups are both restricted to companyId, so an Id from
            // another customer fails the same way a missing one does.
            var notice = noticeissuedDAL.GetAll().Where(e => e.Id == model.NoticeissuedId && e.CustomerId == companyId).FirstOrDefault();
            if (notice == null)
            {

                throw new BusinessException("Thông báo phát hành không hợp lệ");
            }
            var temp = invoiceTemptDAL.GetAll().Where(e => e.Id == notice.IvoiceTemptId && e.CustomerID == companyId).FirstOrDefault();
            if (temp == null)
            {
                throw new BusinessException("Mẫu hoá đơn không hợp lệ");
            }
            // These seller fields are copied from the template after the map, so the template's
            // values replace whatever the model carried for them.
            invoice.TemptCode = temp.TemptCode;
            invoice.SellerCompanyName = temp.Name;
            invoice.SellerCompanyAddress = temp.Address;
            invoice.SellerFax = temp.Fax;
            invoice.SellerPhoneNumber = temp.PhoneNumber;
            invoice.SellerEmail = temp.Email;
            invoice.SellerWebsite = temp.Website;
            invoice.SellerBank = temp.Bank;
            invoice.SellerAccBank = temp.AccBank;
            invoice.SellerTaxCode = temp.Taxcode;
            invoice.Img = temp.Img;
            invoice.Img2 = temp.img2;
            invoice.Img3 = temp.img3;
            invoice.CQT = temp.CQT;
            invoice.ImgTaxQr = model.ImgTaxQr;
            invoice.Passport = model.Passport;
            invoice.TaxReduct = model.TaxReduct;
            invoice.TotalMoneyBeforeReduct = model.TotalMoneyBeforeReduct;
            invoice.TotalReduct = model.TotalReduct;
            // IsHDBH requires a Sale invoice of CounterSale type whose model has PubPropInvoice.
            // If any of the three is missing, PubPropInvoice is cleared further down.
            bool IsHDBH = invoice.InvoiceType == (int)EnumType.InvoiceType.Sale
                && invoice.InvoiceTypeType == (int)EnumType.SaleType.CounterSale && model.PubPropInvoice != null;
            // Template code "6" is the only case that keeps the XKKVCBN header and detail records.
            var IsInvoiceXKKVCBN = invoice.TemptCode == "6";

            var IsHDNT = invoice.InvoiceType == (int)EnumType.InvoiceType.VAT && invoice.InvoiceTypeType == (int)EnumType.SaleType.Electrict;

            // For branch invoices, each branch field falls back to the template value only when it
            // is blank.
            if (invoice.BranchId > 0)
            {
                invoice.SellerBranchName = string.IsNullOrWhiteSpace(invoice.SellerBranchName) ? temp.BranchName : invoice.SellerBranchName;
                invoice.SellerBranchAdd = string.IsNullOrWhiteSpace(invoice.SellerBranchAdd) ? temp.BranchAdd : invoice.SellerBranchAdd;
                invoice.SellerBranchTaxcode = string.IsNullOrWhiteSpace(invoice.SellerBranchTaxcode) ? temp.BranchTaxcode : invoice.SellerBranchTaxcode;
            }

            // Unless the invoice is TangTien, detail lines with a blank ProductName are dropped
            // and the rest are sorted by Id. For example, lines with Ids 3, 1 and a blank-named 2
            // end up as 1, 3.
            if (invoice.IsAdjusted != (int)EnumType.IsAdjusted.TangTien)
            {
                details = details?.Where(x => !string.IsNullOrWhiteSpace(x.ProductName)).OrderBy(e => e.Id).ToList();
            }
            if (details != null && details.Count > 0)
            {
               
                var customer = customerDAL.GetAll().FirstOrDefault(e => e.Id == companyId);
                // allowNegativeTotal is true only when the customer's setting equals
                // AutoIsCheckSendMail. It is passed to ValidateInvoiceDetails.
                bool allowNegativeTotal = customer.allowNegativeTotal == (int)EnumType.AllowNegativeTotal.AutoIsCheckSendMail ? true : false;

                // TangTien invoices skip detail validation. Below, they are also the only ones
                // allowed to have no detail lines.
                if (invoice.IsAdjusted != (int)EnumType.IsAdjusted.TangTien)
                {
                    ValidateInvoiceDetails(details, allowNegativeTotal);
                }
                invoice.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(details);
            }
            else
            {
                if (invoice.IsAdjusted != (int)EnumType.IsAdjusted.TangTien)
                {
                    throw new BusinessException(" Vui lòng nhập thông tin hàng hóa");
                } 
            }

            // Tax fees are mapped from the model only when it sends at least one.
            if (model.InvoiceTaxFee != null && model.InvoiceTaxFee.Count > 0)
            {
                invoice.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFeeModel>, List<InvoiceTaxFee>>(model.InvoiceTaxFee);
            }
            // The electric sub-record is kept only if at least one of these meter, price, fee or
            // amount fields is positive. If all are zero or negative, it is set to null.
            if (!(model.CuoiKyDichVu>0 || model.CuoiKyHanhChanh > 0 || model.CuoiKySinhHoat > 0 || model.DauKyDichVu > 0
                || model.DauKyHanhChanh > 0 || model.DauKySinhHoat > 0 || model.DonGiaDichVu > 0 || model.DonGiaHanhChanh > 0
                || model.DonGiaSinhHoat > 0 || model.PhiBaoVeMoitruong > 0 || model.PhiDichVuMoiTruongRung > 0 ||
                model.ThanhTienDichVu > 0 || model.ThanhTienHanhChanh > 0 || model.ThanhTienSinhHoat > 0 || model.ThueTaiNguyenNuoc > 0 ||
                model.TieuThuDichVu > 0 || model.TieuThuHanhChanh > 0 || model.TieuThuSinhHoat > 0
                ))
            {
                invoice.tblInvoiceElectric = null;
            }

            if (!IsHDBH)
            {
                invoice.PubPropInvoice = null;
            }

            // The surcharge sub-record survives if any surcharge value is positive, a ServiceDate
            // is given, or CheckContactName is true.
            if (!(model.SurchargeFee > 0 || model.SurchargeTax > 0 || model.SurchargeAmountTax > 0|| model.SurchargeTotal > 0||(model.ServiceDate!=null || model.CheckContactName==true)))
            {
                invoice.tblInvoiceMost = null;
            }
            // When all five delivery fields are blank or null, both the header record and every
            // per-line record of that kind are cleared. The Select with side effects is forced by
            // ToList, so each line is actually changed.
            if ( string.IsNullOrWhiteSpace(model.DeliveryAdd) && string.IsNullOrWhiteSpace(model.CustomerCode)
                && string.IsNullOrWhiteSpace(model.PONo) && string.IsNullOrWhiteSpace(model.SystemNo) && ( model.Duedate == null))
            {
                invoice.tblInvoicePridaTo = null;
                invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.tblInvoicePridaToDetail = null; return e; }).ToList();
            }

           
            if (!IsInvoiceXKKVCBN)
            {
                invoice.tblInvoiceXKKVCBN = null;
                invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.tblInvoiceDetailXKKVCBN = null; return e; }).ToList();
            }

            // Pharmacy data on detail lines is kept only for IsHDNT invoices, meaning VAT invoices
            // of Electrict type.
            if (!IsHDNT)
            {
                invoice.tblIvoiceDetail = invoice.tblIvoiceDetail.Select(e => { e.InvoiceDetailPharmacy = null; return e; }).ToList();
            }
            // Stored detail and tax-fee rows for this invoice are deleted before the update, so
            // the collections mapped above become the invoice's full set. A single SaveChanges
            // then commits all of it.
            this.invoiceDetailDAL.Delete(e => e.IvoiceId == invoice.Id);
            this.invoiceTaxFeeDAL.Delete(e => e.InvoiceId == invoice.Id);

            this.invoiceDAL.Update(invoice);
           
            SaveChanges();
        }

        public void UpdateInvoiceXKKVBNB(InvoiceXKKVCBNModel model, int companyId, int userId, List<InvoiceXKKVCBNDetailModel> details = null)
        {
            var user = userDAL.GetById(userId);
            if (user == null)
            {
                throw new BusinessException("Không tìm thấy User");
            }
            var ConfigBLL = new ConfigBLL();
            bool IsBranch = true;
            bool SetInvoiceNumberWhenCreate = CGlobal.ToBoolean(ConfigBLL.GetConfigsUser("SetInvoiceNumberWhenCreate", user.CustomerId ?? 0).FirstOrDefault()?.Value);

            if (!SetInvoiceNumberWhenCreate)
            {
                IsBranch = false;
                model.InvoiceNumber = 0;

            }
            ValidateInvoicePXK(model, companyId, IsBranch);
            // The invoice header is copied field by field here instead of through the mapper.
            // ModifiedBy and ModifiedDate come from the caller and the current time, not from the
            // model.
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerID == companyId).FirstOrDefault();
            if (invoice != null)
            {
                invoice.Id = model.Id;
                invoice.CreateBy = model.CreateBy;
                invoice.CreateDate = model.CreateDate;
                invoice.ModifiedBy = userId;
                invoice.ModifiedDate = Now;
                invoice.Status = model.Status;
                invoice.TotalMoney = model.TotalMoney;
                invoice.AdjustedDate = model.AdjustedDate;
                invoice.ChangeDate = model.ChangeDate;
                invoice.CompanyAdd = model.CompanyAdd;
                invoice.CompanyName = model.CompanyName;
                invoice.CompanyTaxcode = model.CompanyTaxcode;
                invoice.ContentInvoiceDelete = model.ContentInvoiceDelete;
                invoice.ContractName = model.ContractName;
                invoice.DateofInvoice = model.DateofInvoice;
                invoice.DateofSign = model.DateofSign;
                invoice.Email = model.Email;
                invoice.ExchangeRate = model.ExchangeRate;
                invoice.Fax = model.Fax;
                invoice.GuideId = model.GuideId;
                invoice.InvoiceNumber = model.InvoiceNumber;
                invoice.IsAdjusted = model.IsAdjusted;
                invoice.IsChange = model.IsChange;
                invoice.IvoiceAdjustedId = model.IvoiceAdjustedId;
                invoice.IvoiceUrl = model.IvoiceUrl;
                invoice.MoneyCode = model.MoneyCode;
                invoice.NoticeissuedId = model.NoticeissuedId;
                invoice.Phone = model.Phone;
                invoice.SignBuyDate = model.SignBuyDate;
                invoice.SignXmlFile = model.SignXmlFile;
                invoice.TextTotalMoney = model.TextTotalMoney;
                invoice.TotalMoneyNoTax = model.TotalMoneyNoTax;
                invoice.UrlAdjustedInvoice = model.UrlAdjustedInvoice;
                invoice.UrlInvoiceDelete = model.UrlInvoiceDelete;
                invoice.Discount = model.Discount;
                invoice.TotalMoneyAfterDiscount = model.TotalMoneyAfterDiscount;
                this.invoiceDAL.Update(invoice);
            }
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            // The XKKVCBN row shares its Id with the invoice, one row per invoice. It is created
            // with that Id when none exists yet.
            var pxk = this.invoiceXKKVCBNDAL.GetAll().Where(e => e.Id == invoice.Id).FirstOrDefault();
            if (pxk == null)
            {
                pxk = new tblInvoiceXKKVCBN();
                pxk.Id = invoice.Id;
            }
            pxk.DateofExport = model.DateofExport;
            pxk.DateofImport = model.DateofImport;
            pxk.ManeuverAbout = model.ManeuverAbout;
            pxk.ManeuverCommandDate = model.ManeuverCommandDate;
            pxk.ModesofTransport = model.ModesofTransport;
            pxk.PlaceofImport = model.PlaceofImport;
            pxk.TransporterName = model.TransporterName;
            // The contract, place, supplier and maneuver text fields go through
            // CGlobal.ToStringNull. The date and transport fields above are copied as they are.
            pxk.ContractName1 = CGlobal.ToStringNull(model.ContractName1);
            pxk.ContractName2 = CGlobal.ToStringNull(model.ContractName2);
            pxk.ContractName11 = CGlobal.ToStringNull(model.ContractName11);
            pxk.ContractName21 = CGlobal.ToStringNull(model.ContractName21);
            pxk.PlaceofExport = CGlobal.ToStringNull(model.PlaceofExport);
            pxk.Supplier = CGlobal.ToStringNull(model.Supplier);
            pxk.ContractNo = CGlobal.ToStringNull(model.ContractNo);
            pxk.ManeuverCommandDepartment = CGlobal.ToStringNull(model.ManeuverCommandDepartment);
            pxk.ManeuverCommandNo = CGlobal.ToStringNull(model.ManeuverCommandNo);


            this.invoiceXKKVCBNDAL.Update(pxk);

            // The first save commits the header and XKKVCBN row before the details are touched. A
            // failure while rebuilding details therefore leaves those header changes stored.
            SaveChanges();

            // A null details list leaves the existing lines alone. An empty list deletes them all
            // and adds none.
            if (details != null)
            {
            // The detail Ids are read before the rows are deleted, because the XKKVCBN detail rows
            // are matched by those same Ids.
            var ids = this.invoiceDetailDAL.GetAll().Where(e => e.IvoiceId == pxk.Id).Select(e=>e.Id).ToArray();
           
            this.invoiceDetailDAL.Delete(e => e.IvoiceId == pxk.Id);
                this.invoiceDetailXKKVCBNDAL.Delete(e => ids.Contains(e.Id));
                foreach (var item in details)
                {
                    var invoiceDetail = new tblIvoiceDetail();
                    invoiceDetail.Type = item.Type;
                    invoiceDetail.CreateBy = userId;
                    invoiceDetail.CreateDate = Now;
                    invoiceDetail.Status = item.Status;
                    invoiceDetail.IvoiceId = pxk.Id;
                    invoiceDetail.Discount = item.Discount;
                    invoiceDetail.Price = item.Price;
                    invoiceDetail.ProductName = item.ProductName;
                    invoiceDetail.Unit = item.Unit;
                     invoiceDetail.TotalMoney = item.TotalAmount??0;
                    invoiceDetail.DiscountAmount = item.DiscountAmount;
                    invoiceDetail.NoIndex = item.NoIndex;
                        // Each new detail line gets its own XKKVCBN detail with the export and
                        // import quantities, product code, batch and expiry.
                        invoiceDetail.tblInvoiceDetailXKKVCBN = new tblInvoiceDetailXKKVCBN() {
                        QuantityExport=item.QuantityExport,
                        QuantityImport=item.QuantityImport,
                        ProductCode=item.ProductCode,
                        BatchNo=item.BatchNo,
                        ExpiryDate=item.ExpiryDate,
                        };
                    // The condition holds only when both quantities are zero, and then Number
                    // keeps item.Number. Otherwise Number is the import quantity if export is
                    // zero, else the export quantity. For example, export 0 and import 5 gives 5,
                    // and export 3 and import 7 gives 3.
                    invoiceDetail.Number = (CGlobal.ToDouble(item.QuantityExport) == 0 || CGlobal.ToDouble(item.QuantityImport) == 0) && (CGlobal.ToDouble(item.QuantityExport) == 0 || CGlobal.ToDouble(item.QuantityImport) != 0) && (CGlobal.ToDouble(item.QuantityExport) != 0 || CGlobal.ToDouble(item.QuantityImport) == 0)? (item.Number != 0 ? item.Number : 0) : CGlobal.ToDouble(item.QuantityExport) == 0 ? CGlobal.ToDouble(item.QuantityImport) : CGlobal.ToDouble(item.QuantityExport);
                    this.invoiceDetailDAL.Add(invoiceDetail);
                }
            }
            // The second save commits the deletions and the new detail lines.
            SaveChanges();
        }

        /// <summary>
        /// Marks an invoice as converted only the first time, while both IsConvert and ConvertDate
        /// are null. Later calls, and calls with an Id not found for this company, change nothing.
        /// </summary>
        public void UpdateLastConvert(long invoiceId, int companyId)
        {
            var entity = this.invoiceDAL.GetAll().Where(e => e.Id == invoiceId && e.CustomerID == companyId).FirstOrDefault();
            if (entity != null)
            {
                if (entity.IsConvert == null && entity.ConvertDate == null)
                {
                    entity.IsConvert = (int)EnumType.IsConvert.Converted;
                    entity.ConvertDate = Now;
                    invoiceDAL.Update(entity);
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// The invoice's Email is replaced only when a non-blank address is passed. SentMailDate is
        /// set on every call for a found invoice, whatever the Status.
        /// </summary>
        public void UpdateLastSendMail(long invoiceId, int companyId,string email = "", string body = "", string cc = "", string bcc = "", string to = "", int Status = (int)EnumType.StatusSendMail.ThanhCong, string Error = "")
        {
            var entity = this.invoiceDAL.GetAll().Where(e => e.Id == invoiceId && e.CustomerID == companyId).FirstOrDefault();
            if (entity != null)
            {
                if (!string.IsNullOrWhiteSpace(email))
                {
                    entity.Email = email;
                }
                
                entity.SentMailDate = Now;
                // Each call appends one history row through the invoice's collection, including
                // failed sends recorded with a non-default Status and Error.
                HistorySendEmaill historySendEmaill = new HistorySendEmaill();
                historySendEmaill.Bcc = bcc;
                historySendEmaill.Cc = cc;
                // CustomerName uses CompanyName and falls back to ContractName when CompanyName is
                // null or empty.
                historySendEmaill.CustomerName = !string.IsNullOrEmpty(entity.CompanyName) ? entity.CompanyName : entity.ContractName;
                historySendEmaill.DateSend =Now;
                historySendEmaill.InvoiceId = entity.Id;
                historySendEmaill.InvoiceNumber = entity.InvoiceNumber;
                historySendEmaill.InvoiceTempt = entity.TemptCode;
                historySendEmaill.Message = body;
                historySendEmaill.Receiver = to;
                historySendEmaill.Status = Status;
                historySendEmaill.Error = Error;
                entity.HistorySendEmaill.Add(historySendEmaill);
                invoiceDAL.Update(entity);
                SaveChanges();
            }
        }

    }
}
