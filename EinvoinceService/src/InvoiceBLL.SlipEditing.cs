/*
 * Reads and writes one kind of invoice that carries an extra detail record (tblInvoiceXKKVCBN)
 * holding contract, maneuver-command and transport data. Every write method first resolves the
 * issuing notice from the caller's Symbol and TemptCode, then finds an invoice by GuideId under
 * that notice. UpdateXKKVCBNInvoice either creates the invoice with the next free number under the
 * notice or edits one in status 1. SignInvoice then moves a status-1 invoice to status 2 and
 * stores the signed XML. GetXKKVCBNInvoice lists these invoices for a customer, and
 * GetInvalidInvoicesId filters invoice-message ids by StatusHD.
 */
using System;
using System.Collections.Generic;
using log4net;
using Einvoince.DAL;
using System.Linq;
using Einvoince.Domain;
using System.Data;
using System.Security.Cryptography.X509Certificates;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Returns the ids from the input list whose invoice-message record has StatusHD 4. Ids
        /// with no record, or with any other StatusHD, are left out. Because the filter runs over
        /// the records, an id repeated in the input appears at most once per matching record.
        /// </summary>
        public List<long> GetInvalidInvoicesId(List<long> ids)
        {
            List<long> result = new List<long>();

            // The query is materialized with ToList before the loop, so the data source is read
            // only once.
            foreach (long tmp in invoiceMessageDAL.GetAll().Where(e => ids.Contains(e.Id) && e.StatusHD == 4).Select(e => e.Id).ToList())
            {
                result.Add(tmp);
            }
            return result;
        }
        /// <summary>
        /// Builds a deferred query and does not run it; it executes only when the caller enumerates
        /// it. Only invoices that have a detail record are included. A status of 0 or less means no
        /// status filter, and a null or empty guideId means no GuideId filter.
        /// </summary>
        public IQueryable<InvoiceXKKVCBNModel> GetXKKVCBNInvoice(int CustomerId, int status = 0, string guideId = "")
        {
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.tblInvoiceXKKVCBN != null);
            if (status > 0)
            {
                query = query.Where(e => e.Status == status);
            }
            if (!string.IsNullOrEmpty(guideId))
            {
                query = query.Where(e => e.GuideId == guideId);
            }
            // Flattens the invoice and its detail record into one model. The detail columns, such
            // as ContractNo, Maneuver*, Placeof* and ContractName1/2/11/21, come from
            // tblInvoiceXKKVCBN. The invoice's IvoiceCode is mapped onto the model's InvoiceCode.
            return query.Select(e => new InvoiceXKKVCBNModel
            {
                Id = e.Id,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                CompanyAdd = e.CompanyAdd,
                ContractName = e.ContractName,
                Email = e.Email,
                Phone = e.Phone,
                Fax = e.Fax,
                ContractNo = e.tblInvoiceXKKVCBN.ContractNo,
                ExchangeRate = e.ExchangeRate,
                MoneyCode = e.MoneyCode,
                AdjustedDate = e.AdjustedDate,
                ChangeDate = e.ChangeDate,
                ContentInvoiceDelete = e.ContentInvoiceDelete,
                ConvertDate = e.ConvertDate,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CustomerId = e.CustomerID,
                DateofExport = e.tblInvoiceXKKVCBN.DateofExport,
                DateofImport = e.tblInvoiceXKKVCBN.DateofImport,
                DateofInvoice = e.DateofInvoice,
                DateofSign = e.DateofSign,
                InvoiceNumber = e.InvoiceNumber,
                IsAdjusted = e.IsAdjusted,
                IvoiceAdjustedId = e.IvoiceAdjustedId,
                IvoiceUrl = e.IvoiceUrl,
                ManeuverAbout = e.tblInvoiceXKKVCBN.ManeuverAbout,
                ManeuverCommandDate = e.tblInvoiceXKKVCBN.ManeuverCommandDate,
                ManeuverCommandDepartment = e.tblInvoiceXKKVCBN.ManeuverCommandDepartment,
                ManeuverCommandNo = e.tblInvoiceXKKVCBN.ManeuverCommandNo,
                ModesofTransport = e.tblInvoiceXKKVCBN.ModesofTransport,
                ModifiedDate = e.ModifiedDate,
                SignBuyDate = e.SignBuyDate,
                Type = e.tblInvoiceXKKVCBN.Type,
                TransporterName = e.tblInvoiceXKKVCBN.TransporterName,
                TotalMoney = e.TotalMoney,
                Supplier = e.tblInvoiceXKKVCBN.Supplier,
                Status = e.Status,
                ModifiedBy = e.ModifiedBy,
                IsChange = e.IsChange,
                IsConvert = e.IsConvert,
                NoticeissuedId = e.NoticeissuedId,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                PlaceofImport = e.tblInvoiceXKKVCBN.PlaceofImport,
                PlaceofExport = e.tblInvoiceXKKVCBN.PlaceofExport,
                TextTotalMoney = e.TextTotalMoney,
                SignXmlFile = e.SignXmlFile,
                UrlAdjustedInvoice = e.UrlAdjustedInvoice,
                UrlInvoiceDelete = e.UrlInvoiceDelete,
                GuideId = e.GuideId,
                InvoiceCode = e.IvoiceCode,
                Discount = e.Discount,
                TotalMoneyAfterDiscount = e.TotalMoneyAfterDiscount,
                ContractName1 = e.tblInvoiceXKKVCBN.ContractName1,
                ContractName2 = e.tblInvoiceXKKVCBN.ContractName2,
                ContractName11 = e.tblInvoiceXKKVCBN.ContractName11,
                ContractName21 = e.tblInvoiceXKKVCBN.ContractName21

            });
        }
       
        /// <summary>
        /// Creates or edits an invoice identified by model.GuideId. The issuing notice is found by
        /// matching the customer's status-2 notices on Symbol, then joining them to templates with
        /// the same Symbol and TemptCode. A new invoice gets the next number under that notice. An
        /// existing invoice is edited only while its status is 1; any other status throws. Returns
        /// the same model with Id and APIResult filled.
        /// </summary>
        public InvoiceXKKVCBNModel UpdateXKKVCBNInvoice(InvoiceXKKVCBNModel model, int customerId, int userId)
        {
            // No status-2 notice for this customer and symbol aborts the call before any lookups
            // or writes.
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Symbol == model.Symbol && e.Status == 2).ToList();
            if (notices.Count() < 1)
            {
                throw new Exception("Không tìm thấy thông báo phát hành");
            }
            var tempts = invoiceTemptDAL.GetAll().Where(e => e.Symbol == model.Symbol && e.TemptCode == model.TemptCode && e.CustomerID == customerId).ToList();
            // In-memory join of notices to templates on IvoiceTemptId. In each result,
            // InvoiceNumber holds the notice's ToNumber, the upper limit of the range, not a real
            // invoice number. The join is lazy, so every FirstOrDefault call on it runs the join
            // again.
            var apimodel = notices.Join(tempts, notice => notice.IvoiceTemptId, tempt => tempt.Id, (notice, tempt) => new InvoiceXKKVCBNModel
            {
                NoticeissuedId = notice.Id,
                InvoiceNumber = notice.ToNumber,
                Symbol = notice.Symbol,
                TemptCode = tempt.TemptCode
            });
            // An empty join means the notice exists but its template does not match the given
            // TemptCode. That case throws a BusinessException.
            if (apimodel.FirstOrDefault() == null)
            {
                throw new BusinessException("Mẫu số hoặc ký hiệu không đúng");
            }

            // If several notices match, only the first joined pair is used.
            var noticeid = apimodel.FirstOrDefault().NoticeissuedId;
            var invoice = invoiceDAL.GetAll().Where(e => e.GuideId == model.GuideId && e.NoticeissuedId == noticeid).FirstOrDefault();
            // The next number is the highest existing number under this notice plus one, or 1 when
            // the notice has no invoices. Example: highest is 41, so the model gets 42.
            var maxinvoice = invoiceDAL.GetAll().Where(e => e.NoticeissuedId == noticeid).OrderByDescending(e => e.InvoiceNumber).FirstOrDefault();
            if (maxinvoice != null)
            {
                model.InvoiceNumber = maxinvoice.InvoiceNumber + 1;
            }
            else
            {
                model.InvoiceNumber = 1;
            }
            // Creation needs no existing invoice with this GuideId under the notice, and a next
            // number within the notice's ToNumber. Example: ToNumber 50 with a highest number of
            // 41 gives 42, which is allowed. A highest number of 50 would give 51, which fails
            // this test.
            if (invoice == null && apimodel.FirstOrDefault().InvoiceNumber >= model.InvoiceNumber)
            {
                // New invoices start at Status 1 and StatusHD 0. The detail record is created
                // together with the invoice as a child object.
                var invoice1 = new tblIvoice()
                {
                    CustomerID = customerId,
                    InvoiceNumber = model.InvoiceNumber,
                    TotalMoney = model.TotalMoney,
                    TotalMoneyNoTax = model.TotalMoneyNoTax,
                    ContractName = model.ContractName,
                    CreateBy = userId,
                    CreateDate = Now,
                    Status = 1,
                    ExchangeRate = model.ExchangeRate,
                    DateofInvoice = model.DateofInvoice,
                    NoticeissuedId = noticeid,
                    MoneyCode = model.MoneyCode,
                    TextTotalMoney = model.TextTotalMoney,
                    tblInvoiceXKKVCBN = new tblInvoiceXKKVCBN()
                    {
                        ContractNo = model.ContractNo,
                        Supplier = model.Supplier,
                        ManeuverAbout = model.ManeuverAbout,
                        ManeuverCommandNo = model.ManeuverCommandNo,
                        ManeuverCommandDepartment = model.ManeuverCommandDepartment,
                        ManeuverCommandDate = model.ManeuverCommandDate,
                        DateofImport = model.DateofImport,
                        DateofExport = model.DateofExport,
                        PlaceofExport = model.PlaceofExport,
                        PlaceofImport = model.PlaceofImport,
                        ModesofTransport = model.ModesofTransport,
                        Type = model.Type,
                        TransporterName = model.TransporterName,
                    },
                    IvoiceUrl = model.IvoiceUrl,
                    Discount = model.Discount,
                    TotalMoneyAfterDiscount = model.TotalMoneyAfterDiscount,
                    StatusHD = 0
                };
                // Loads the notice again by id and customer so it can be modified. Symbol comes
                // from the stored notice rather than from the model.
                tblNoticeissued noticemate = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == invoice1.NoticeissuedId && e.CustomerId == customerId);
                invoice1.Symbol = noticemate.Symbol;

                // Moves the notice's counter to the number just assigned. When the counter reaches
                // ToNumber and the notice has no CustomerLicenseId (null or 0), the notice is set
                // to status 5 and its modify fields are stamped.
                noticemate.CurrentNumber = invoice1.InvoiceNumber;
                if (noticemate.CurrentNumber == noticemate.ToNumber && (noticemate.CustomerLicenseId == null || noticemate.CustomerLicenseId == 0))
                {
                    noticemate.Status = 5;
                    noticemate.ModifiedBy = userId;
                    noticemate.ModifiedDate = Now;
                }
                // The notice update is issued before the GuideId check below. If that check
                // throws, this method never reaches its SaveChanges call.
                noticeissuedDAL.Update(noticemate);

                // Seller identity, branch data and images are copied from the notice's template
                // onto the invoice, so the invoice keeps its own copy of them.
                var tempt = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == noticemate.IvoiceTemptId && e.CustomerID == customerId);

                invoice1.TemptCode = tempt.TemptCode;
                invoice1.SellerTaxCode = tempt.Taxcode;
                invoice1.SellerCompanyName = tempt.Name;
                invoice1.SellerCompanyAddress = tempt.Address;
                invoice1.SellerFax = tempt.Fax;
                invoice1.SellerPhoneNumber = tempt.PhoneNumber;
                invoice1.SellerEmail = tempt.Email;
                invoice1.SellerWebsite = tempt.Website;
                invoice1.SellerBank = tempt.Bank;
                invoice1.SellerAccBank = tempt.AccBank;
                invoice1.Img = tempt.Img;
                invoice1.Img2 = tempt.img2;
                invoice1.Img3 = tempt.img3;
                invoice1.SellerBranchName = tempt.BranchName;
                invoice1.SellerBranchAdd = tempt.BranchAdd;
                invoice1.SellerBranchTaxcode = tempt.BranchTaxcode;

                // The customer template may belong to this customer or be a shared one with
                // CustomerID 0. Its InvoiceType and Type are converted to int for the invoice.
                var cusiv = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == tempt.CusivoiceTemptId && (e.CustomerID == customerId || e.CustomerID == 0));

                invoice1.InvoiceType = Convert.ToInt32(cusiv.InvoiceType);
                invoice1.InvoiceTypeType = Convert.ToInt32(cusiv.Type);
                invoice1.InvoiceCode = cusiv.Code;
                invoice1.RowInPage = cusiv.RowinPage;
                invoice1.KPTQuan = cusiv.KPTQuan;

                // Rejects an empty GuideId, or one already used by any invoice of this customer
                // under any notice, not only the current one.
                if (invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.GuideId == model.GuideId).FirstOrDefault() != null || string.IsNullOrEmpty(model.GuideId))
                {
                    throw new BusinessException($"GuideId: {model.GuideId} không hợp lệ");
                }
                invoice1.GuideId = model.GuideId;
                invoice1.IvoiceCode = model.InvoiceCode;
                // The generated Id is read back only after SaveChanges, so model.Id must be set
                // after the save.
                invoiceDAL.Add(invoice1);
                SaveChanges();
                model.Id = invoice1.Id;
                model.APIResult = "Tạo hóa đơn thành công";
            }
            else if (invoice.Status == 1)
            {
                invoice.CustomerID = customerId;
                invoice.TotalMoney = model.TotalMoney;
                invoice.TotalMoneyNoTax = model.TotalMoneyNoTax;
                invoice.ContractName = model.ContractName;
                invoice.Status = 1;
                invoice.ExchangeRate = model.ExchangeRate;
                invoice.DateofInvoice = model.DateofInvoice;
                invoice.NoticeissuedId = noticeid;
                invoice.MoneyCode = model.MoneyCode;
                invoice.ModifiedBy = userId;
                invoice.ModifiedDate = Now;
                invoice.TextTotalMoney = model.TextTotalMoney;
                // Loads the detail record whose Id equals the invoice Id, so the child shares its
                // key with the invoice. Its fields are then overwritten from the model.
                invoice.tblInvoiceXKKVCBN = invoiceXKKVCBNDAL.GetAll().Where(e => e.Id == invoice.Id).FirstOrDefault();

                invoice.tblInvoiceXKKVCBN.ContractNo = model.ContractNo;
                invoice.tblInvoiceXKKVCBN.Supplier = model.Supplier;
                invoice.tblInvoiceXKKVCBN.ManeuverAbout = model.ManeuverAbout;
                invoice.tblInvoiceXKKVCBN.ManeuverCommandNo = model.ManeuverCommandNo;
                invoice.tblInvoiceXKKVCBN.ManeuverCommandDepartment = model.ManeuverCommandDepartment;
                invoice.tblInvoiceXKKVCBN.ManeuverCommandDate = model.ManeuverCommandDate;
                invoice.tblInvoiceXKKVCBN.DateofImport = model.DateofImport;
                invoice.tblInvoiceXKKVCBN.DateofExport = model.DateofExport;
                invoice.tblInvoiceXKKVCBN.PlaceofExport = model.PlaceofExport;
                invoice.tblInvoiceXKKVCBN.PlaceofImport = model.PlaceofImport;
                invoice.tblInvoiceXKKVCBN.ModesofTransport = model.ModesofTransport;
                invoice.tblInvoiceXKKVCBN.Type = model.Type;
                invoice.tblInvoiceXKKVCBN.TransporterName = model.TransporterName;

                invoice.IvoiceUrl = model.IvoiceUrl;
                invoice.Discount = model.Discount;
                invoice.TotalMoneyAfterDiscount = model.TotalMoneyAfterDiscount;
                // The header and detail changes are stored by the single SaveChanges that follows.
                invoiceDAL.Update(invoice);
                SaveChanges();
                model.Id = invoice.Id;
                model.APIResult = "Cập nhật hóa đơn thành công";
            }
            else
            {
                throw new Exception("Hóa đơn không hợp lệ");
            }
            return model;
        }

        /// <summary>
        /// Marks an invoice as signed. It uses the same notice and template resolution as
        /// UpdateXKKVCBNInvoice, so an unknown symbol or template throws in the same way.
        /// </summary>
        public InvoiceXKKVCBNModel SignInvoice(InvoiceXKKVCBNModel model, int customerId, int userId)
        {
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Symbol == model.Symbol && e.Status == 2).ToList();
            if (notices.Count() < 1)
            {
                throw new Exception("Không tìm thấy thông báo phát hành");
            }
            var tempts = invoiceTemptDAL.GetAll().Where(e => e.Symbol == model.Symbol && e.TemptCode == model.TemptCode && e.CustomerID == customerId).ToList();
            var apimodel = notices.Join(tempts, notice => notice.IvoiceTemptId, tempt => tempt.Id, (notice, tempt) => new InvoiceXKKVCBNModel
            {
                NoticeissuedId = notice.Id,
                InvoiceNumber = notice.ToNumber,
                Symbol = notice.Symbol,
                TemptCode = tempt.TemptCode
            });
            if (apimodel.FirstOrDefault() == null)
            {
                throw new BusinessException("Mẫu số hoặc ký hiệu không đúng");
            }
            var noticeid = apimodel.FirstOrDefault().NoticeissuedId;
            // Finds the invoice by GuideId under the resolved notice.
            var invoice = invoiceDAL.GetAll().Where(e => e.GuideId == model.GuideId && e.NoticeissuedId == noticeid).FirstOrDefault();
            // Only a status-1 invoice changes, moving to status 2. If none is found, or the status
            // differs, the model is returned unchanged with no error, and the caller must check
            // model.Status to tell.
            if (invoice != null && invoice.Status == 1)
            {
                invoice.Status = 2;
                // Loads the detail record by the shared Id before the update, in the same way as
                // the edit path.
                invoice.tblInvoiceXKKVCBN = invoiceXKKVCBNDAL.GetAll().Where(e => e.Id == invoice.Id).FirstOrDefault();
                invoice.DateofSign = model.DateofSign;
                // Stores the signed XML, the sign date and the invoice URL sent by the caller. The
                // totals and other fields are not touched.
                invoice.SignXmlFile = model.SignXmlFile;
                invoice.IvoiceUrl = model.IvoiceUrl;
                invoiceDAL.Update(invoice);
                SaveChanges();
                model.Status = 2;
                // Copies the stored invoice number back to the caller, since the incoming model
                // may not carry it.
                model.InvoiceNumber = invoice.InvoiceNumber;
                return model;
            }
            return model;
        }
    }
}
