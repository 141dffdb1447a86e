/*
 * Runs business-rule checks on an invoice before it is saved or issued, and throws a
 * BusinessException with a Vietnamese message at the first rule that fails. ValidateInvoice loads
 * the company, checks the invoice date against neighbouring numbers in the same TemptCode/Symbol
 * series, the sign of the totals, the issuance notice, GuideId uniqueness, the totals of adjusting
 * invoices, the amount in words and the exchange rate. ValidateBackInvoice limits how far an
 * invoice may be backdated, ValidateLicense checks the customer's licence, and
 * ValidateInvoiceDetails checks the signs of line items. Every method only reads through DAL
 * GetAll queries, but ValidateInvoice may set invoice.NoticeissuedId on the model it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using Library;
using Einvoince.DAL;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// checkNotice gates both the date-ordering block and the notice checks, checkGuideId gates
        /// the uniqueness check, and isUpdateAction only relaxes the notice-status rules.
        /// </summary>
        public void ValidateInvoice(InvoiceModel invoice, int companyId,bool checkNotice = true, bool checkGuideId = true, bool isUpdateAction = false)
        {
            var invDate = invoice.DateofInvoice;
            //Check ngày
            var lastInvoice = invoiceDAL.GetAll().OrderByDescending(e => e.InvoiceNumber).Where(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode)
            .FirstOrDefault();
            var company = customerDAL.GetAll().FirstOrDefault(e => e.Id == companyId);
            if (company == null)
            {
                throw new BusinessException("Không tìm thấy tài khoản này");
            }

            // Date ordering is checked only for already-stored invoices (Id > 0) whose company has
            // IsKeepInvocie equal to 1.
            if (checkNotice && Convert.ToInt32(company.IsKeepInvocie) == 1 && invoice.Id > 0)
            {
                // The neighbours are the invoices numbered one below and one above in the same
                // company, Symbol and TemptCode series, or null if they don't exist.
                var prevInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode
                && e.InvoiceNumber == invoice.InvoiceNumber - 1);
                var nextInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode
                && e.InvoiceNumber == invoice.InvoiceNumber + 1);
                if (Convert.ToInt32(company.IsKeepInvocie) == 1)
                {
                    if (nextInvoice != null)
                    {
                        // With both neighbours present, the date must fall between them, comparing
                        // dates only; e.g. previous dated the 3rd and next dated the 5th rejects
                        // an invoice dated the 6th. With only a next neighbour, nothing is
                        // checked.
                        if (prevInvoice != null)
                        {
                            if (prevInvoice.DateofInvoice.Date <= invoice.DateofInvoice.Date && nextInvoice.DateofInvoice.Date >= invoice.DateofInvoice.Date)
                            {
                                //pass
                            }
                            else
                            {
                                throw new BusinessException("Ngày hóa đơn không hợp lệ");
                            }
                        }
                    }
                    else
                    {
                        if (prevInvoice != null)
                        {
                            // With no next neighbour, the invoice must not be earlier than the
                            // previous invoice's date; an invoice later on the same day passes
                            // because prevInvoice.DateofInvoice.Date is midnight.
                            if (invoice.DateofInvoice < prevInvoice.DateofInvoice.Date)
                            {
                                throw new BusinessException("Ngày hóa đơn không hợp lệ");
                            }
                            else
                            {
                                if (lastInvoice.InvoiceNumber == invoice.InvoiceNumber && prevInvoice.DateofInvoice.Date > invoice.DateofInvoice.Date)
                                {
                                    throw new BusinessException("Ngày hóa đơn không hợp lệ");
                                }
                            }
                        }
                    }
                }
            }
            // Negative amounts are allowed only if the company's allowNegativeTotal is 1, the
            // invoice has IsAdjusted 2, or its Type is 3; otherwise any negative pre-tax, tax or
            // total amount is rejected.
            if ((company.allowNegativeTotal == null || company.allowNegativeTotal != 1)
                && (invoice.IsAdjusted == null || invoice.IsAdjusted != 2)
                && invoice.Type!=3){
                    if (invoice.TotalMoneyNoTax < 0
                    || invoice.MoneyTax < 0
                    || invoice.TotalMoney < 0)
                    {
                        throw new BusinessException("Số tiền hóa đơn không hợp lệ");
                    }
                }
            //Lấy thông báo phát hành
            if (invoice.NoticeissuedId == 0 && !string.IsNullOrEmpty(invoice.TemptCode) && !string.IsNullOrEmpty(invoice.Symbol))
            {
                // When no notice id is set but both template code and symbol are given, the notice
                // is found through the company's templates with that code. It must have the same
                // symbol and Status 2.
                var templ = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == companyId && e.TemptCode == invoice.TemptCode).ToList();
                if (templ.Count == 0)
                {
                    throw new BusinessException("Mẫu số không tồn tại");
                }
                var sampleIds = templ.Select(e => e.Id).ToList();
                // If several notices match, FirstOrDefault takes whichever one the query returns
                // first.
                var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Symbol == invoice.Symbol && sampleIds.Contains(e.IvoiceTemptId) && e.Status == 2);
                if (notice == null)
                {
                    throw new BusinessException("ValidateInvoice: Ký hiệu không tồn tại");
                }
                // The resolved id is written back onto the caller's model, so the notice check
                // below and any later save use it.
                invoice.NoticeissuedId = notice.Id;
            }
            if(checkNotice)
            { 
                // The notice must belong to this company. An id still at 0, for example because
                // the symbol was empty, finds nothing and throws here, even when isUpdateAction is
                // true.
                var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == invoice.NoticeissuedId && e.CustomerId == companyId);
                if (notice == null)
                {
                    throw new BusinessException("Không tồn tại thông báo phát hành");
                }
                // Status 5 gets the out-of-invoices message and any other status except 2 gets the
                // generic one. Updates skip both checks, so an existing invoice can still be
                // edited after its notice leaves status 2.
                if (notice != null && notice.Status == 5 && !isUpdateAction)
                { 
                    throw new BusinessException("Đã hết số lượng hoá đơn, vui lòng gia hạn để tiếp tục sử dụng");
                }
                if (notice != null && notice.Status != 2 && !isUpdateAction)
                {
                    throw new BusinessException("Trạng thái thông báo phát hành không hợp lệ");
                }
            }
            //check unique
            if (checkGuideId)
            {
                if (!string.IsNullOrWhiteSpace(invoice.GuideId))
                {
                    // The invoice's own Id is excluded, so saving the same invoice again does not
                    // clash with itself. The "-1:" prefix is part of the message text callers
                    // receive.
                    if (invoiceDAL.GetAll().Any(e => e.CustomerID == companyId && e.GuideId == invoice.GuideId && e.Id != invoice.Id))
                    {
                        throw new BusinessException(string.Format("-1:{0} không duy nhất", invoice.GuideId));
                    }
                }
            }
            
            if (invoice.Id > 0)
            {
                // Checked only for stored invoices with IsAdjusted 2 and no Process. The link is
                // the one pointing at this invoice as the adjusting invoice, with Status other
                // than 3.
                if (invoice.IsAdjusted == 2 && invoice.Process == null)
                {
                    var adjustedLink = adjustedInvoiceDAL.GetAll().FirstOrDefault(e => e.AdjustedInvoiceId == invoice.Id && e.Status != 3);
                    if (adjustedLink != null) { 
                        if (adjustedLink.Type == 2)
                        {
                            var originalInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == adjustedLink.InvoiceId);
                            // For a Type 2 link the adjusting total may not exceed the original
                            // invoice's total; e.g. an original of 1,000,000 and an adjustment of
                            // 1,200,000 throws.
                            if (originalInvoice.TotalMoney< invoice.TotalMoney)
                            {
                                throw new BusinessException("Tổng tiền hóa đơn điều chỉnh không hợp lệ");
                            }
                        }
                    }
                }
            }

            // The amount in words is needed in at least one language, except for template code
            // "6".
            if (string.IsNullOrWhiteSpace(invoice.TextTotalMoney) && string.IsNullOrWhiteSpace(invoice.TextTotalMoneyEn)
                &&  (invoice.TemptCode != "6"))
            {
                throw new BusinessException("Tổng tiền bằng chữ ko được bỏ trống");
            }
            // The rate must be at most 99999 with no more than two decimals. Decimal modulo is
            // exact: 23500.12 passes, while 23500.125 % 0.01 leaves 0.005 and is rejected.
            if (invoice.ExchangeRate > 99999 || 
                invoice.ExchangeRate % 0.01m != 0)
            {
                throw new BusinessException("Tỷ giá không hợp lệ");
            }
        }

        public void ValidateBackInvoice(InvoiceModel invoice, int companyId)
        {
            var company = customerDAL.GetAll().FirstOrDefault(e => e.Id == companyId);
            if (company == null)
            {
                throw new BusinessException("Không tìm thấy tài khoản này");
            }
            // Backdating rules apply only when the company's BackInvocie is positive; zero or less
            // skips the whole method after the company lookup.
            if (company.BackInvocie > 0)
            {
                // Whole days from the invoice date to today; e.g. with BackInvocie 3, today the
                // 10th and an invoice dated the 6th gives 4 and throws. Future dates give negative
                // days and pass.
                if ((DateTime.Now.Date - invoice.DateofInvoice.Date).Days > company.BackInvocie)
                {
                    throw new BusinessException(string.Format("Vui lòng không lùi hóa đơn quá {0} ngày", company.BackInvocie));
                }
                var prevInvoice = invoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == companyId && e.Symbol == invoice.Symbol && e.TemptCode == invoice.TemptCode
                    && e.InvoiceNumber == invoice.InvoiceNumber - 1);
                // As in ValidateInvoice, the invoice may not be dated before the invoice numbered
                // one below it in the same series.
                if (prevInvoice != null)
                {
                    if (invoice.DateofInvoice.Date < prevInvoice.DateofInvoice.Date)
                    {
                        throw new BusinessException("Ngày hóa đơn không được nhỏ hơn ngày của hóa đơn trước");
                    }
                }
            }
          
        }

        public void ValidateLicense(int customerId, int? CMTMTTien = null)
        {
            ConfigBLL configBLL = new Service.ConfigBLL("");
            int productId;
            // productId is 6 only when CMTMTTien is exactly 1; null, 0 or any other value gives 3.
            if (CMTMTTien.HasValue)
            {
                if (CMTMTTien != 0)
                {
                    if (CMTMTTien == 1)
                    {
                        productId = 6;
                    }
                    else
                    {
                        productId = 3;
                    }
                }
                else
                {
                    productId = 3;
                }
            }
            else
            {
                productId = 3;
            }
            // The licence check runs only when the AllowLicense config value converts to true.
            if (CGlobal.ToBoolean(configBLL.GetConfigValue("AllowLicense")))
            {
                var license = new CustomerLicenseModel();
                var customerLicense = new CustomerLicenseBLL("").GetCustomerLicense(CGlobal.ToInt(customerId), 0, productId, 0);
                if (customerLicense.Any())
                {

                    // Among the customer's licences, the one with the highest Id and Status 2 is
                    // used. It must have an end date that is later than the current time.
                    license = customerLicense.OrderByDescending(e => e.Id)
                        .FirstOrDefault(e => e.Status == 2);
                    if (license == null)
                    {
                        throw new BusinessException("Chưa có hợp đồng bản quyền hoặc hợp đồng bản quyền đã hết hạn. Vui lòng đăng ký bản quyền để tiếp tục sử dụng!");
                    }
                    if (!license.LicenseDateTo.HasValue || license.LicenseDateTo.Value < DateTime.Now)
                    {
                        throw new BusinessException("Bản quyền đã hết hạn. Vui lòng gia hạn bản quyền để tiếp tục sử dụng!");
                    }
                }
                else if (productId == 6)
                {
                    throw new BusinessException("Chưa có hợp đồng bản quyền hóa đơn máy tính tiền. Vui lòng đăng ký bản quyền để tiếp tục sử dụng!");
                }
                
            }
        }

        /// <summary>
        /// All rules are skipped when allowNegativeTotal is true. An empty list passes, and rules
        /// are tested in order quantity, price, pre-tax and after-tax total, so only the first
        /// failure is reported.
        /// </summary>
        public void ValidateInvoiceDetails(List<InvoiceDetailModel> Details, bool allowNegativeTotal = false)
        {
            if (!allowNegativeTotal)
            {
                // The null tests are redundant for nullable values, since a null compared with < 0
                // is false and already passes.
                if (Details.Any(e => e.Number < 0 && e.Number != null))
                {
                    throw new BusinessException("Số lượng của dịch vụ/hàng hóa không hợp lệ");
                }
                if (Details.Any(e => e.Price < 0 && e.Price != null))
                {
                    throw new BusinessException("Giá của dịch vụ/hàng hóa không hợp lệ");
                }
                if (Details.Any(e => e.TotalMoney < 0))
                {
                    throw new BusinessException("Thành tiền trước thuế của dịch vụ/hàng hóa không hợp lệ");
                }
                if (Details.Any(e => e.TotalMoneyAfterTax < 0 && e.TotalMoneyAfterTax != null))
                {
                    throw new BusinessException("Thành tiền sau thuế của dịch vụ/hàng hóa không hợp lệ");
                }
            }
            
        }
    }
}
