/*
 * Issues and rolls back invoice numbers against an issuance notice, works out how many invoices a
 * notice or license has left, saves internal-transport warehouse slips with their product lines,
 * and loads an invoice's product lines along with the extension detail that fits its kind. The
 * notice's CurrentNumber is the shared numbering state. InsertInvoiceXKKVCNNB advances it when the
 * customer config SetInvoiceNumberWhenCreate is on. ClearInvoiceNumberForUnsignInvoice sets it
 * back to the highest number held by a non-New invoice. GetRemainNotice hands licensed notices to
 * ToltalNoticeRemain and works out the rest from the notice's own range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Takes back the numbers of New (unsigned) invoices that sit above the last number used by
        /// any non-New invoice on the notice, and returns how many were cleared. It is refused when
        /// numbers are assigned at creation, when SignDifferentDate is on, or when IsKeepInvoice is
        /// requested.
        /// </summary>
        public int ClearInvoiceNumberForUnsignInvoice(int noticeissuedId,int customerId, bool IsKeepInvoice = false, int userId = 0)
        {
            int result = 0;
            // The config value is read from the first matching user config; a missing row or value
            // counts as false.
            if (new ConfigBLL("").GetConfigsUser("SetInvoiceNumberWhenCreate", customerId, 0).FirstOrDefault()?.Value.ToBoolean() ?? false)
            {
                throw new BusinessException("Tài khoản của bạn chưa được phép sử dụng chức năng này.");
            }
            if (new ConfigBLL("").GetConfigsUser("SignDifferentDate", customerId, 0).FirstOrDefault()?.Value.ToBoolean() ?? false)
            {
                throw new BusinessException("Tài khoản của bạn chưa được phép sử dụng chức năng này.");
            }
            if (IsKeepInvoice)
            {
                throw new BusinessException("Tài khoản của bạn chưa được phép sử dụng chức năng này.");
            }
            // Highest number already held by a non-New invoice, or 0 when there is none, e.g.
            // signed invoices 1 to 10 give 10.
            int maxInvoiceNumber = invoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeissuedId && e.Status != (int)TypeStatusInvoice.New)
                .Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
            // Only New invoices numbered above that maximum are affected, e.g. drafts 11 and 12
            // when the maximum is 10.
            tblIvoice[] invoiceEntities = invoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeissuedId && e.Status == (int)TypeStatusInvoice.New && e.InvoiceNumber > maxInvoiceNumber).ToArray();
            // An empty selection raises an error rather than returning 0, so callers never see a
            // zero result.
            if (invoiceEntities.Count() < 1)
            {
                throw new BusinessException("Không tìm thấy thông tin hóa đơn để chuyển sang trạng thái nháp");
            }
            DateTime now = DateTime.Now;
            foreach (tblIvoice entity in invoiceEntities)
            {
                entity.ModifiedBy = userId;
                entity.ModifiedDate = now;
                entity.InvoiceNumber = 0;
            }

            // BulkUpdate writes only these three columns, keyed by Id, so other fields of the
            // loaded entities are not written by this call.
            var properties = new[] { "ModifiedBy", "ModifiedDate", "InvoiceNumber" };
            invoiceDAL.BulkUpdate(invoiceEntities, "tblIvoice", "Id", properties);

            result = invoiceEntities.Count();

            if (result > 0)
            {
                // The notice is reset to the maximum, so with maximum 10 the next issued number is
                // 11 again.
                tblNoticeissued notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == noticeissuedId && e.CustomerId == customerId);
                notice.CurrentNumber = maxInvoiceNumber;
                noticeissuedDAL.Update(notice);
                SaveChanges();
            }
            return result;
        }
        /// <summary>
        /// Returns how many invoice numbers remain on a published notice; any other status gives 0.
        /// </summary>
        public int GetRemainNotice(NoticeCustomerModel notice)
        {
            var result = 0;
            if (notice.Status == (int)Constant.TypeNoticeStatus.Publish)
            {
                // A notice tied to a customer license draws from the license's pool shared across
                // notices, not from its own range.
                if ((notice.CustomerLicenseId.ToInt()) > 0)
                {
                    result = ToltalNoticeRemain(notice.CustomerId ?? 0, notice.CustomerLicenseId ?? 0);
                }
                else
                {
                    // Unlicensed notices count down within their own range, e.g. ToNumber 100 and
                    // CurrentNumber 40 give 60.
                    result = notice.ToNumber - notice.CurrentNumber;
                }
            }
            return result;
        }

        /// <summary>
        /// Subtracts the numbers used by every notice on the given license from the quantity of the
        /// customer's published invoice license; with no such license the result is 0.
        /// </summary>
        public int ToltalNoticeRemain(int customerId, int customerLicenseId)
        {
            var result = 0;
            var total = 0;
            foreach (var item in noticeissuedDAL.GetAll().Where(e => e.CustomerLicenseId == customerLicenseId && e.CustomerId == customerId).ToList())
            {
                // Numbers used per notice are CurrentNumber - FromNumber + 1, e.g. FromNumber 1
                // and CurrentNumber 50 count 50.
                total += item.CurrentNumber - item.FromNumber + 1;
            }
            // The license row is picked by customer, status and type only, taking the first match,
            // and not by customerLicenseId.
            var customerLicense = customerLicenseDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status == (int)TypeCustomerLicenseStatus.Publish && e.LicenseType == (int)CustomerLicenseType.Invoice).FirstOrDefault();
            if (customerLicense != null)
            {
                // A null Quantity counts as 0, so the result can be negative when more numbers
                // were used than licensed, e.g. 100 - 120 = -20.
                result = (customerLicense.Quantity ?? 0) - total;
            }
            else
            {
                result = 0;
            }

            return result;
        }
        /// <summary>
        /// Saves a warehouse export slip for internal transport as a New invoice with its transport
        /// extension and product lines, and returns the new invoice Id. The seller data and
        /// template codes are copied from the notice's template at creation time.
        /// </summary>
        public long InsertInvoiceXKKVCNNB(InvoiceXKKVCBNModel model, int companyId, int userId, List<InvoiceXKKVCBNDetailModel> details = null)
        {
            #region Validate dữ liệu
            var user = userDAL.GetById(userId);
            if (user == null)
            {
                throw new BusinessException("Không tìm thấy User");
            }
            ConfigBLL configBLL = new ConfigBLL("");
            var isCreateInvoiceNumber = true;
            //Kiem tra cau hinh user
            isCreateInvoiceNumber = new ConfigBLL("").GetConfigsUser("SetInvoiceNumberWhenCreate", user.CustomerId ?? 0,0).FirstOrDefault()?.Value.ToBoolean() ?? false;
                
            // When numbers are not assigned at creation, any number sent by the caller is dropped
            // and the duplicate-number check is skipped.
            var checkDuplicateInvoiceNumber = true;
            if (!isCreateInvoiceNumber)
            {
                checkDuplicateInvoiceNumber = false;
                model.InvoiceNumber = 0;
            }
            // validate data
            ValidateInvoicePXK(model, companyId, checkDuplicateInvoiceNumber);
            // Delete adjustments may carry no product lines, so filtering and the empty check are
            // skipped for them.
            if (details != null && model.IsAdjusted != (int)Constant.TypeIsAdjusted.Delete)
            {
                // Rows with a blank or null product name are dropped.
                details = details
                    .Where(x => !string.IsNullOrWhiteSpace(x.ProductName))
                    .ToList();
            }
            // After filtering, a list holding only blank-named rows counts as empty and is
            // rejected.
            if ((details == null || details.Count == 0) && model.IsAdjusted != (int)Constant.TypeIsAdjusted.Delete)
            {
                throw new BusinessException(" Vui lòng nhập thông tin hàng hóa");
            }
            #endregion
            // The invoice always starts as New, with its mail status set to New as well.
            tblIvoice entity = new tblIvoice();
            entity.CreateBy = userId;
            entity.CreateDate = Now;
            entity.Status = (int)TypeStatusInvoice.New;
            entity.TotalMoney = model.TotalMoney;
            entity.CustomerID = companyId;
            entity.AdjustedDate = model.AdjustedDate;
            entity.ChangeDate = model.ChangeDate;
            entity.CompanyAdd = model.CompanyAdd;
            entity.CompanyName = model.CompanyName;
            entity.CompanyTaxcode = model.CompanyTaxcode;
            entity.ContentInvoiceDelete = model.ContentInvoiceDelete;
            entity.ContractName = model.ContractName.ToStringNull();
            entity.ConvertDate = model.ConvertDate;
            entity.DateofInvoice = model.DateofInvoice;
            entity.DateofSign = model.DateofSign;
            entity.Email = model.Email;
            entity.ExchangeRate = model.ExchangeRate;
            entity.Fax = model.Fax;
            entity.GuideId = model.GuideId;
            entity.InvoiceNumber = model.InvoiceNumber;
            entity.IsAdjusted = model.IsAdjusted;
            entity.IsChange = model.IsChange;
            entity.IsConvert = model.IsConvert;
            entity.IvoiceAdjustedId = model.IvoiceAdjustedId;
            entity.IvoiceUrl = model.IvoiceUrl;
            entity.MoneyCode = model.MoneyCode;
            entity.NoticeissuedId = model.NoticeissuedId;
            entity.Phone = model.Phone;
            entity.SignBuyDate = model.SignBuyDate;
            entity.SignXmlFile = model.SignXmlFile;
            entity.TextTotalMoney = model.TextTotalMoney;
            entity.TotalMoneyNoTax = model.TotalMoneyNoTax;
            entity.UrlAdjustedInvoice = model.UrlAdjustedInvoice;
            entity.UrlInvoiceDelete = model.UrlInvoiceDelete;
            entity.Discount = model.Discount;
            entity.TotalMoneyAfterDiscount = model.TotalMoneyAfterDiscount;
            entity.StatusHD = (int)Constant.SendMail.New;

            //Gán thông tin phiếu xuất kho VCNB
            entity.tblInvoiceXKKVCBN = new tblInvoiceXKKVCBN()
            {
                DateofExport = model.DateofExport,
                DateofImport = model.DateofImport,
                ManeuverAbout = model.ManeuverAbout,
                ManeuverCommandDate = model.ManeuverCommandDate,
                ModesofTransport = model.ModesofTransport,
                PlaceofImport = model.PlaceofImport,     
                TransporterName = model.TransporterName,
                Type = model.Type,
                ContractName1 = model.ContractName1.ToStringNull(),
                ContractName2 = model.ContractName2.ToStringNull(),
                ContractName11 = model.ContractName11.ToStringNull(),
                ContractName21 = model.ContractName21.ToStringNull(),
                PlaceofExport = model.PlaceofExport.ToStringNull(),
                Supplier = model.Supplier.ToStringNull(),
                ContractNo = model.ContractNo.ToStringNull(),
                ManeuverCommandDepartment = model.ManeuverCommandDepartment.ToStringNull(),
                ManeuverCommandNo = model.ManeuverCommandNo.ToStringNull(),
            };

            // SignBuyBy is stored as an empty string instead of null.
            if (entity.SignBuyBy == null)
            {
                entity.SignBuyBy = String.Empty;
            }
            // The notice must belong to the same company; its symbol is copied onto the invoice.
            var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == entity.NoticeissuedId && e.CustomerId == companyId);
            entity.Symbol = notice.Symbol;
            // Seller name, address, bank and images are copied from the company's template, so
            // later template edits do not change saved invoices.
            var sampleCompany = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId && e.CustomerID == companyId);
            entity.TemptCode = sampleCompany.TemptCode;
            entity.SellerTaxCode = sampleCompany.Taxcode;
            entity.SellerCompanyName = sampleCompany.Name;
            entity.SellerCompanyAddress = sampleCompany.Address;
            entity.SellerFax = sampleCompany.Fax;
            entity.SellerPhoneNumber = sampleCompany.PhoneNumber;
            entity.SellerEmail = sampleCompany.Email;
            entity.SellerWebsite = sampleCompany.Website;
            entity.SellerBank = sampleCompany.Bank;
            entity.SellerAccBank = sampleCompany.AccBank;
            entity.Img = sampleCompany.Img;
            entity.Img2 = sampleCompany.img2;
            entity.Img3 = sampleCompany.img3;
            entity.SellerBranchName = sampleCompany.BranchName;
            entity.SellerBranchAdd = sampleCompany.BranchAdd;
            entity.SellerBranchTaxcode = sampleCompany.BranchTaxcode;
            entity.CQT = sampleCompany.CQT;
            // The customer template may be one owned by the company or a shared one with
            // CustomerID 0.
            var cusTemp = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == companyId || e.CustomerID == 0));
            entity.InvoiceType = Convert.ToInt32(cusTemp.InvoiceType);
            entity.InvoiceTypeType = Convert.ToInt32(cusTemp.Type);
            entity.InvoiceCode = cusTemp.Code;
            entity.RowInPage = cusTemp.RowinPage;
            entity.CreateByName = user.UserName;

            // Tínhs số hoa don
            if (isCreateInvoiceNumber)
            {
                // The notice counter is advanced first, then raised past any higher number already
                // on the notice, e.g. CurrentNumber 7 becomes 8, but with an existing invoice 10
                // it becomes 11 and the invoice gets 11.
                notice.CurrentNumber++;
                var maxInvoiceNumber = invoiceDAL.GetAll()
                    .Where(e => e.CustomerID == companyId && e.NoticeissuedId == entity.NoticeissuedId).Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                if (notice.CurrentNumber < maxInvoiceNumber + 1)
                {
                    notice.CurrentNumber = maxInvoiceNumber + 1;
                    entity.InvoiceNumber = notice.CurrentNumber;
                }
                // An unlicensed notice that reaches its ToNumber is marked Complete; licensed
                // notices stay open and are limited by the license quantity instead.
                if (notice.CurrentNumber == notice.ToNumber && (notice.CustomerLicenseId == null || notice.CustomerLicenseId == 0))
                {
                    notice.Status = (int)Constant.TypeNoticeStatus.Complete;
                    notice.ModifiedBy = userId;
                    notice.ModifiedDate = Now;
                }
                noticeissuedDAL.Update(notice);
                // When the counter was not raised, an invoice number of 0 takes the counter value,
                // while a number sent by the caller and kept through validation stays as it is.
                if (entity.InvoiceNumber == 0)
                {
                    entity.InvoiceNumber = notice.CurrentNumber;
                }
            }

            // The invoice is saved before its lines so that entity.Id is filled in for each line's
            // IvoiceId.
            invoiceDAL.Add(entity);
            SaveChanges();

            if (details != null && details.Count > 0)
            {
                foreach (var d in details)
                {
                    var detailEntity = new tblIvoiceDetail();
                    detailEntity.Type = d.Type;
                    detailEntity.CreateBy = userId;
                    detailEntity.CreateDate = Now;
                    detailEntity.Status = d.Status;
                    detailEntity.IvoiceId = entity.Id;
                    detailEntity.Discount = d.Discount;
                    detailEntity.Price = d.Price;
                    detailEntity.ProductName = d.ProductName;
                    detailEntity.Unit = d.Unit;
                    detailEntity.TotalMoney = d.TotalAmount ?? 0;
                    detailEntity.DiscountAmount = d.DiscountAmount;
                    detailEntity.NoIndex = d.NoIndex;
                    // Phiếu xuất kho
                    detailEntity.tblInvoiceDetailXKKVCBN = new tblInvoiceDetailXKKVCBN()
                    {
                        QuantityExport = d.QuantityExport,
                        QuantityImport = d.QuantityImport,
                        ProductCode = d.ProductCode,
                        BatchNo = d.BatchNo,
                        ExpiryDate = d.ExpiryDate
                    };
                    // Number is chosen from the export and import quantities by SlipLineNumber.
                    detailEntity.Number = SlipLineNumber(d);

                    invoiceDetailDAL.Add(detailEntity);
                }
                // All product lines are saved in one second SaveChanges, after the invoice itself.
                SaveChanges();
            }

            return entity.Id;
        }

        /// <summary>
        /// Picks the line quantity: export only gives export, import only gives import, both
        /// nonzero gives export (e.g. 5 and 3 give 5), and both zero falls back to the line's own
        /// Number.
        /// </summary>
        private static double? SlipLineNumber(InvoiceXKKVCBNDetailModel d)
        {
            return (d.QuantityExport.ToDouble()) != 0 && (d.QuantityImport.ToDouble()) == 0 ? d.QuantityExport.ToDouble() :
                    d.QuantityExport.ToDouble() == 0 && d.QuantityImport.ToDouble() != 0 ? d.QuantityImport.ToDouble() :
                    d.QuantityExport.ToDouble() == 0 && d.QuantityImport.ToDouble() == 0 ? d.Number == 0 ? 0 : d.Number : d.QuantityExport.ToDouble();
        }

        /// <summary>
        /// Lấy danh sách hàng hóa theo 
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public List<InvoiceDetailModel> GetProductsByInvoiceId(long invoiceId)
        {
            // The query is kept unexecuted so it can be reused for the extension checks and the
            // detail query below.
            var invoiceQuery = invoiceDAL.GetAll().Where(e => e.Id == invoiceId);

            var invoice = invoiceQuery.FirstOrDefault();
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            List<tblIvoiceDetail> entities = new List<tblIvoiceDetail>();

            // The extension type decides which detail table is loaded. PridaTo is checked before
            // XKKVCBN, and pharmacy details are loaded only for that specific invoice type pair.
            bool isPridaTo = invoiceQuery.Any(e => e.tblInvoicePridaTo != null);
            bool isXKVCBN = invoiceQuery.Any(e => e.tblInvoiceXKKVCBN != null);
            // Details are read through the invoice's navigation collection, ordered by their Id.
            IOrderedQueryable<tblIvoiceDetail> query = invoiceQuery.SelectMany(e => e.tblIvoiceDetail).OrderBy(e=>e.Id);
            if (isPridaTo)
            {
                // Include loads the matching extension detail in the same query, so the mapper can
                // read it without a separate lookup.
                entities = query.Include(e => e.tblInvoicePridaToDetail).ToList();
            }
            else if (isXKVCBN)
            {
                entities = query.Include(e => e.tblInvoiceDetailXKKVCBN).ToList();
            }
            else
            {
                // Pharmacy details are loaded only for this type pair; every other invoice gets
                // the plain detail rows.
                if (invoice.InvoiceType == (int)Constant.TypeInvoiceName.Most && invoice.InvoiceTypeType == (int)Constant.InvoiceType.InvoicePharmacy)
                {
                    entities = query.Include(e => e.InvoiceDetailPharmacy).ToList();
                }
                else
                {
                    entities = query.ToList();
                }
            }
            // The mapped models are ordered by Id again after mapping.
            return mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(entities).OrderBy(e=>e.Id).ToList();
        }

        /// <summary>
        /// Lấy danh sách hàng hóa theo
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public List<InvoiceDetailModel> GetProductsByListInvoiceId(long[] invoiceId)
        {
            // For a list of ids, the detail table to load is decided once for the whole list: the
            // PridaTo and XKKVCBN checks are true if any invoice matches, and the pharmacy check
            // uses only the first invoice loaded. Ids that are not found are skipped silently.
            var invoiceQuery = invoiceDAL.GetAll().Where(e => invoiceId.Contains(e.Id));
            // The invoices are loaded once here; an empty id array or ids that match nothing raise
            // the not-found error.
            var invoices = invoiceQuery.ToList();
            var invoice = invoices.FirstOrDefault();
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            List<tblIvoiceDetail> entities = new List<tblIvoiceDetail>();

            bool isPridaTo = invoiceQuery.Any(e => e.tblInvoicePridaTo != null);
            bool isXKVCBN = invoiceQuery.Any(e => e.tblInvoiceXKKVCBN != null);
            // Details of every matched invoice come back in one list ordered by detail Id, not
            // grouped by invoice.
            IOrderedQueryable<tblIvoiceDetail> query = invoiceQuery.SelectMany(e => e.tblIvoiceDetail).OrderBy(e => e.Id);
            if (isPridaTo)
            {
                entities = query.Include(e => e.tblInvoicePridaToDetail).ToList();
            }
            else if (isXKVCBN)
            {
                entities = query.Include(e => e.tblInvoiceDetailXKKVCBN).ToList();
            }
            else
            {
                if (invoice.InvoiceType == (int)Constant.TypeInvoiceName.Most && invoice.InvoiceTypeType == (int)Constant.InvoiceType.InvoicePharmacy)
                {
                    entities = query.Include(e => e.InvoiceDetailPharmacy).ToList();
                }
                else
                {
                    entities = query.ToList();
                }
            }
            // Unlike the single-invoice version, the mapped list is returned without sorting it
            // again after mapping.
            return mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(entities);
        }
    }
}
