/*
 * Reads, validates, converts and creates draft invoices, and sets one field on an issued invoice,
 * all through the DAL objects and mapper shared by this partial class. Listing and loading filter
 * every query by customer, and optionally by branch, before mapping entities to models. Conversion
 * between drafts and invoice models goes through the tblIvoice, tblIvoiceDetail and InvoiceTaxFee
 * entity types, so existing mapper profiles can be reused. Creating a draft needs a matching
 * notice whose Status is 2. Seller and type data are copied from templates, detail rows and tax
 * fees are queued, and everything is written in a single SaveChanges call.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Sets Status to 5 on the invoice whose Id matches and saves at once; a null id or an
        /// unknown id matches nothing, and the method then returns without writing.
        /// </summary>
        public void UpdateHoaDonChua(long? invoiceId)
        {
            var model = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == invoiceId);
            if (model != null)
            {
                model.Status = 5;
                invoiceDAL.Update(model);
                SaveChanges();
            }
        }

        /// <summary>
        /// Rejects the first line with a negative quantity, price, pre-tax total or after-tax total
        /// by throwing BusinessException with the product name. Zero and null quantity or price
        /// pass. When allowNegativeTotal is true nothing is checked, not even whether Details is
        /// null.
        /// </summary>
        public void ValidateInvoiceDraftDetails(List<InvoiceDetailDraftModel> Details, bool allowNegativeTotal = false)
        {
            if (!allowNegativeTotal)
            {
                foreach (var detail in Details)
                {
                    if (detail.Number != null && detail.Number < 0)
                    {
                        throw new BusinessException(string.Format("Số lượng của dịch vụ/hàng hóa {0} không hợp lệ", detail.ProductName));
                    }
                    if (detail.Price != null && detail.Price < 0)
                    {
                        throw new BusinessException(string.Format("Giá của dịch vụ/hàng hóa {0} không hợp lệ", detail.ProductName));
                    }
                    if (detail.TotalMoney < 0)
                    {
                        throw new BusinessException(string.Format("Thành tiền trước thuế của dịch vụ/hàng hóa {0} không hợp lệ", detail.ProductName));
                    }
                    if (detail.TotalMoneyAfterTax < 0)
                    {
                        throw new BusinessException(string.Format("Thành tiền sau thuế của dịch vụ/hàng hóa {0} không hợp lệ", detail.ProductName));
                    }
                }
            }
        }

        public List<InvoiceListDraftModel> GetListDraftInvoices(out int total, int skip = 0, int take = 0, int customerId = 0, DateTime? fd = null, DateTime? td = null,
            string buyer = "", string buyerTax = "", string symbol = "", string temptCode = "", bool IsDeleted = false, int branchId = 0, bool masterSeeAll = true)
        {
            // Every filter below narrows this customer-scoped query, so a customerId of 0 only
            // returns drafts stored with CustomerID 0.
            var query = InvoiceDraftDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else
            {
                // Without a branch id, masterSeeAll true shows drafts of all branches, while false
                // keeps only drafts with no branch (BranchId null or 0).
                if (!masterSeeAll)
                {
                    query = query.Where(e => e.BranchId == null || e.BranchId == 0);
                }
            }
            if (fd != null)
            {
                query = query.Where(e => e.DateofInvoice >= fd);
            }
            if (td != null)
            {
                query = query.Where(e => e.DateofInvoice <= td);
            }
            if (!string.IsNullOrEmpty(buyer))
            {
                // A buyer term matches a substring of either the company name or the contact name.
                query = query.Where(e => e.CompanyName.Contains(buyer) || e.ContractName.Contains(buyer));
            }
            if (!string.IsNullOrEmpty(buyerTax))
            {
                query = query.Where(e => e.CompanyTaxcode == buyerTax);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                query = query.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(temptCode))
            {
                query = query.Where(e => e.TemptCode == temptCode);
            }


            // Ordering comes before Skip because Entity Framework needs an ordered query to page.
            // Newest ids come first.
            query = query.OrderByDescending(e => e.Id);
            // The total is counted after filtering and before paging, so callers get the full
            // match count. With skip 20 and take 10 they get the 21st to 30th newest drafts and
            // the unpaged total; 0 for either means no paging.
            total = query.Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }
            if (take > 0)
            {
                query = query.Take(take);
            }

            return mapper.Map<List<InvoiceDraft>, List<InvoiceListDraftModel>>(query.ToList());
        }
        /// <summary>
        /// Unpaged overload: a null or empty id list returns every draft of the customer, otherwise
        /// only the listed ids that belong to that customer.
        /// </summary>
        public List<InvoiceListDraftModel> GetListDraftInvoices(int customerId = 0, List<long> ids = null)
        {
            var query = InvoiceDraftDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (ids != null && ids.Count > 0)
            {
                query = query.Where(e => ids.Contains(e.Id));
            }
            return mapper.Map<List<InvoiceDraft>, List<InvoiceListDraftModel>>(query.ToList());
        }
        /*
        * Lay chi tiet hoa don nhap
        */
        public InvoiceDraftModel GetDraftInvoice(long Id, int customerId, int BranchId = 0)
        {
            // A branch id above 0 also requires the draft to belong to that branch; tax fee rows
            // are included so the second read further down gets them.
            var query = InvoiceDraftDAL.GetAll().Where(e => e.Id == Id && e.CustomerID == customerId);
            if (BranchId > 0)
            {
                query = query.Where(e => e.BranchId == BranchId);
            }
            query = query.Include(e => e.InvoiceTaxFeeDraft);
            InvoiceDraft invoiceDraft = new InvoiceDraft();
            var result = mapper.Map<InvoiceDraft, InvoiceDraftModel>(query.FirstOrDefault());
            if (result == null)
            {
                // Not found, or outside the customer or branch scope, gives null rather than an
                // exception.
                return null;
            }

            // Detail rows are loaded by a separate query on InvoiceDraftId, not through the
            // included navigation.
            var details = InvoiceDetailDraftDAL.GetAll().Where(e => e.InvoiceDraftId == result.Id).ToList();
            if (details != null && details.Count > 0)
            {
                var detailsModel = mapper.Map<List<InvoiceDetailDraft>, List<InvoiceDetailDraftModel>>(details); ;
                if (result.InvoiceType == 1 && (result.InvoiceTypeType == 6 || result.InvoiceTypeType == 10))
                {
                    // Select is run only for its side effect: ToList forces it, and each detail
                    // model is changed in place while the returned list is discarded.
                    detailsModel.Select(e =>
                    {
                        DateTime? expiryDateTime = null;
                        DateTime expiry;
                        if (!string.IsNullOrWhiteSpace(e.HanDung) && DateTime.TryParse(e.HanDung, out expiry))
                        {
                            expiryDateTime = expiry;
                        }
                        // For InvoiceTypeType 6 a stored ExpiryDate wins, otherwise the parsed
                        // HanDung text is used; type 10 always uses HanDung. Text that is blank or
                        // won't parse leaves null, which formats to an empty string.
                        e.ExpiryDateString = string.Format("{0:yyyy-MM-dd}", ((e.ExpiryDate != null && result.InvoiceTypeType == 6) ? e.ExpiryDate : expiryDateTime));
                        return e;
                    }).ToList();
                }
                result.Details = detailsModel;
                // Serialized after the expiry strings are set, so DetailJson carries them too.
                result.DetailJson = Library.JsonHelper.SerializeObject(result.Details);

            }
            // Runs the query a second time to get the entity with its included tax fees. The
            // earlier null check means a row was found by the first read.
            invoiceDraft = query.FirstOrDefault();
            if (invoiceDraft.InvoiceTaxFeeDraft != null && invoiceDraft.InvoiceTaxFeeDraft.Count > 0)
            {
                result.InvoiceTaxFeeDraft = mapper.Map<List<InvoiceTaxFeeDraft>, List<InvoiceTaxFeeDraftModel>>(invoiceDraft.InvoiceTaxFeeDraft.ToList()).OrderBy(e => e.Id).ToList();
            }
            return result;
        }

        /// <summary>
        /// Loads a draft but returns it as a regular invoice model, mapping draft to tblIvoice and
        /// then to InvoiceModel, with the same customer and branch scoping as GetDraftInvoice.
        /// </summary>
        public InvoiceModel GetDraftInvoiceAndConvert(long Id, int customerId, int BranchId = 0)
        {
            var query = InvoiceDraftDAL.GetAll().Where(e => e.Id == Id && e.CustomerID == customerId);
            if (BranchId > 0)
            {
                query = query.Where(e => e.BranchId == BranchId);
            }
            
            var temp = query.FirstOrDefault();

            // Tax fees are fetched by the requested Id on their InvoiceId column before the draft
            // is known to exist, so the query runs even when null is returned.
            var taxfee = invoiceTaxFeeDraftDAL.GetAll().Where(e => e.InvoiceId == Id).ToList();
            

            var ivoice = mapper.Map<InvoiceDraft, tblIvoice>(temp);
            var result = mapper.Map<tblIvoice, InvoiceModel>(ivoice);
            // A draft that is missing or out of scope maps to null here, and the method then
            // returns null.
            if (result == null)
            {
                return null;
            }
            var details = InvoiceDetailDraftDAL.GetAll().Where(e => e.InvoiceDraftId == result.Id).ToList();
            if (details != null && details.Count > 0)
            {
                // Details take the same two-step route through tblIvoiceDetail so the invoice-side
                // mappings apply.
                var detailsEntity = mapper.Map<List<InvoiceDetailDraft>, List<tblIvoiceDetail>>(details);
                var detailsModel = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(detailsEntity); ;
                // Same expiry-string rule as in GetDraftInvoice, applied to the invoice detail
                // models.
                if (result.InvoiceType == 1 && (result.InvoiceTypeType == 6 || result.InvoiceTypeType == 10))
                {
                    detailsModel.Select(e =>
                    {
                        DateTime? expiryDateTime = null;
                        DateTime expiry;
                        if (!string.IsNullOrWhiteSpace(e.HanDung) && DateTime.TryParse(e.HanDung, out expiry))
                        {
                            expiryDateTime = expiry;
                        }
                        e.ExpiryDateString = string.Format("{0:yyyy-MM-dd}", ((e.ExpiryDate != null && result.InvoiceTypeType == 6) ? e.ExpiryDate : expiryDateTime));
                        return e;
                    }).ToList();
                }
                result.Details = detailsModel;

            }
            if (taxfee != null && taxfee.Count > 0)
            {
                var taxfeeEntity = mapper.Map<List<InvoiceTaxFeeDraft>, List<InvoiceTaxFee>>(taxfee);
               
                // Tax fees go draft → InvoiceTaxFee → model and are sorted by Id, as in
                // GetDraftInvoice.
                result.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFee>, List<InvoiceTaxFeeModel>>(taxfeeEntity).OrderBy(e => e.Id).ToList();
            }
            return result;
        }

        /// <summary>
        /// Reverse of the conversion above, done in memory only: InvoiceModel → tblIvoice →
        /// InvoiceDraft, with tax fees routed through InvoiceTaxFee into the draft's collection
        /// before the final mapping to a draft model.
        /// </summary>
        public InvoiceDraftModel GetInvoiceAndConvertDraft(InvoiceModel invoice) {
            var temp = mapper.Map<InvoiceModel, tblIvoice>(invoice);
            var ivoice = mapper.Map<tblIvoice, InvoiceDraft>(temp);
            if (invoice.InvoiceTaxFee!=null && invoice.InvoiceTaxFee.Count>0)
            {
                var taxfeeEntity = mapper.Map<List<InvoiceTaxFeeModel>, List<InvoiceTaxFee>>(invoice.InvoiceTaxFee);

                ivoice.InvoiceTaxFeeDraft = mapper.Map<List<InvoiceTaxFee>, List<InvoiceTaxFeeDraft>>(taxfeeEntity).ToList();
            }
            return mapper.Map<InvoiceDraft, InvoiceDraftModel>(ivoice);
        }

        public long AddDraftInvoice(InvoiceDraftModel model, List<InvoiceDetailDraftModel> Details, int customerId, int userId)
        {
            long id = 0;

            // Finds the customer's template ids for the requested template code. The notice must
            // match the symbol, use one of those templates and have Status 2, or creation stops
            // with BusinessException.
            var temptIds = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == model.TemptCode).Select(e => e.Id).Distinct().ToList();
            var noticeQuery = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Symbol == model.Symbol && temptIds.Contains(e.IvoiceTemptId) && e.Status == 2);
            var notice = noticeQuery.FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }
            var invoice = mapper.Map<InvoiceDraftModel, InvoiceDraft>(model);
            // Exchange rate is checked on the mapped entity before any server-side fields are
            // filled in.
            ValidateInvoiceDraft(invoice);
            invoice.CreateBy = userId;
            invoice.CreateDate = Now;
            // Symbol, template code and all seller fields come from the notice and its template,
            // overriding whatever the model carried.
            invoice.Symbol = notice.Symbol;
            invoice.CustomerID = customerId;
            var sampleCompany = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId && e.CustomerID == customerId);
            invoice.TemptCode = sampleCompany.TemptCode;
            invoice.SellerTaxCode = sampleCompany.Taxcode;
            invoice.SellerCompanyName = sampleCompany.Name;
            invoice.SellerCompanyAddress = sampleCompany.Address;
            invoice.SellerFax = sampleCompany.Fax;
            invoice.SellerPhoneNumber = sampleCompany.PhoneNumber;
            invoice.SellerEmail = sampleCompany.Email;
            invoice.SellerWebsite = sampleCompany.Website;
            invoice.SellerBank = sampleCompany.Bank;
            invoice.SellerAccBank = sampleCompany.AccBank;
            invoice.Img = sampleCompany.Img;
            invoice.Img2 = sampleCompany.img2;
            invoice.Img3 = sampleCompany.img3;
            invoice.SellerBranchName = sampleCompany.BranchName;
            invoice.SellerBranchAdd = sampleCompany.BranchAdd;
            invoice.SellerBranchTaxcode = sampleCompany.BranchTaxcode;

            // The customer template record may be shared (CustomerID 0) or owned by this customer;
            // it sets the invoice type, type subtype, code and rows per page.
            var cusInvoice = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == 0 || e.CustomerID == customerId));
            invoice.InvoiceType = Convert.ToInt32(cusInvoice.InvoiceType);
            invoice.InvoiceTypeType = Convert.ToInt32(cusInvoice.Type);
            invoice.InvoiceCode = cusInvoice.Code;
            invoice.RowInPage = cusInvoice.RowinPage;
            // For InvoiceTypeType 9 the supplied Details are neither validated nor saved.
            if (invoice.InvoiceTypeType != 9)
            {
                var allowNegativeTotal = false;
                var customer = customerDAL.GetAll().FirstOrDefault(e => e.Id == customerId);
                if (customer != null)
                {
                    // Negative amounts are allowed only when the customer record has
                    // allowNegativeTotal equal to 1; a missing customer keeps the checks on.
                    allowNegativeTotal = customer.allowNegativeTotal == 1;
                }
                ValidateInvoiceDraftDetails(Details, allowNegativeTotal);
                foreach (var detail in mapper.Map<List<InvoiceDetailDraftModel>, List<InvoiceDetailDraft>>(Details))
                {
                    detail.InvoiceDraftId = invoice.Id;                  
                    

                    // Only for InvoiceType 1 with InvoiceTypeType 6, the line tax and after-tax
                    // total are also copied into the DetailAmountTax and DetailTotalAmount fields.
                    if (invoice.InvoiceType == 1 && (invoice.InvoiceTypeType == 6))
                    {
                        detail.DetailAmountTax = detail.AmountTax;
                        detail.DetailTotalAmount = detail.TotalMoneyAfterTax;                                           
                    }
                    InvoiceDetailDraftDAL.Add(detail);
                }
            }
            if (model.InvoiceTaxFeeDraft!=null && model.InvoiceTaxFeeDraft.Count>0)
            {
                invoice.InvoiceTaxFeeDraft = mapper.Map<List<InvoiceTaxFeeDraftModel>, List<InvoiceTaxFeeDraft>>(model.InvoiceTaxFeeDraft);
            }
            // The draft, its tax fees and the queued detail rows are written by one SaveChanges,
            // and the Id is read only after that save.
            InvoiceDraftDAL.Add(invoice);
            SaveChanges();

            id = invoice.Id;
            return id;
        }
        public void ValidateInvoiceDraft(InvoiceDraft invoiceDraft)
        {
            // The rate must be at most 99999 and a whole multiple of 0.01. For example, 23500.25
            // passes, while 1.005 fails because 1.005 % 0.01 leaves 0.005. Zero passes both tests.
            if (invoiceDraft.ExchangeRate > 99999 || invoiceDraft.ExchangeRate % 0.01M != 0)
            {
                throw new BusinessException("Tỷ giá không hợp lệ");
            }
        }
    }
}
