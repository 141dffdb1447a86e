/*
 * Creates, rewrites, reads and deletes draft invoices and their detail lines for one customer,
 * working through the data-access objects and committing each operation with a single SaveChanges
 * call. Import and update both look up a notice in the UserUse status for the customer, matching
 * the draft's symbol and a template with the same TemptCode, and reject the work if none is found.
 * On import, the seller's details and the form type come from that notice's template and its
 * linked form record. Detail lines go through ValidateInvoiceDraftDetails, and on update and batch
 * import a customer flag decides whether negative totals pass. Old detail and tax-fee rows are
 * deleted before replacements are added or when a draft is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System.Data.SqlClient;
using System.Data.Objects;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Imports one draft and returns its Id once SaveChanges has run. Template, notice and form
        /// values from the database override what the model carries for symbol, template code and
        /// seller data. Detail validation here always passes false for negative totals, whatever
        /// the customer's setting.
        /// </summary>
        public long ImportDraftInvoice(InvoiceDraftModel model, List<InvoiceDetailDraftModel> Details, int customerId, int userId)
        {
            if (model == null)
            {
                // A null model is rejected before any query runs.
                throw new BusinessException("");
            }
            // Get info Publishing Notice used to add to new Invotice

            // All templates of Customer
            var listTinvoiceTemplate = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == model.TemptCode);

            // id of all templates
            List<int> temptIds = listTinvoiceTemplate.Select(e => e.Id).Distinct().ToList();

            // get PublishingNotice are using of Customer
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId
                                                                && e.Symbol == model.Symbol
                                                                    && temptIds.Contains(e.IvoiceTemptId)
                                                                    && e.Status == (int)NoticeissuedStatusEnum.UserUse);

            // the first notice
            var notice = notices.FirstOrDefault();
            // Without a notice in use for this customer, symbol and template code, no draft can be
            // created.
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }
            // Templates containing the first notice
            var tempt = listTinvoiceTemplate.FirstOrDefault(e => e.Id == notice.IvoiceTemptId);

            // Form info
            var cusInvoiceTemplate = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == tempt.CusivoiceTemptId);

            var newDraft = new InvoiceDraft();
            // The mapper output replaces the freshly constructed object, so every mapped field
            // starts from the model before the overrides below.
            newDraft = mapper.Map<InvoiceDraftModel, InvoiceDraft>(model);
            newDraft.CreateBy = userId;
            newDraft.CreateDate = DateTime.Now;

            // The symbol is taken from the matched notice, not from the model.
            newDraft.Symbol = notice.Symbol;
            // This is the template the notice points to, again restricted to this customer. All of
            // the seller fields below are copied from it.
            var sampleCompany = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId && e.CustomerID == customerId);

            newDraft.TemptCode = sampleCompany.TemptCode;
            newDraft.SellerTaxCode = sampleCompany.Taxcode;
            newDraft.SellerCompanyName = sampleCompany.Name;
            newDraft.SellerCompanyAddress = sampleCompany.Address;
            newDraft.SellerFax = sampleCompany.Fax;
            newDraft.SellerPhoneNumber = sampleCompany.PhoneNumber;
            newDraft.SellerEmail = sampleCompany.Email;
            newDraft.SellerWebsite = sampleCompany.Website;
            newDraft.SellerBank = sampleCompany.Bank;
            newDraft.SellerAccBank = sampleCompany.AccBank;
            newDraft.Img = sampleCompany.Img;
            newDraft.Img2 = sampleCompany.img2;
            newDraft.Img3 = sampleCompany.img3;
            newDraft.SellerBranchName = sampleCompany.BranchName;
            newDraft.SellerBranchAdd = sampleCompany.BranchAdd;
            newDraft.SellerBranchTaxcode = sampleCompany.BranchTaxcode;
            // The form record may be shared (CustomerID 0) or belong to this customer. Its
            // InvoiceType and Type are converted to int to drive the type checks that other
            // methods make.
            var formData = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == 0 || e.CustomerID == customerId));
            newDraft.InvoiceType = Convert.ToInt32(formData.InvoiceType);
            newDraft.InvoiceTypeType = Convert.ToInt32(formData.Type);
            newDraft.InvoiceCode = formData.Code;
            newDraft.RowInPage = formData.RowinPage;

            // Validation runs before anything is queued for insert, so a rejected detail list
            // leaves nothing pending.
            ValidateInvoiceDraftDetails(Details, false);

            var DetailsM = mapper.Map<List<InvoiceDetailDraftModel>, List<InvoiceDetailDraft>>(Details);
            foreach (var item in DetailsM)
            {
                item.InvoiceDraftId = newDraft.Id;

                InvoiceDetailDraftDAL.Add(item);
            }
            InvoiceDraftDAL.Add(newDraft);
            // The draft and all of its detail rows are committed together in this one call.
            SaveChanges();

            return newDraft.Id;

        }

        /// <summary>
        /// Imports many drafts in one pass and returns the Ids of the models that failed, joined by
        /// commas. Each model is processed inside its own try block, so one bad model does not stop
        /// the rest. All successful models are committed by a single SaveChanges at the end. The
        /// optional branchId is applied only when it is positive.
        /// </summary>
        public string ImportListDraftInvoice(List<InvoiceDraftModel> models, List<InvoiceDetailDraftModel> Details, int customerId, int userId, int branchId = 0)
        {
            // This collects the Ids of failed models, each one preceded by a '|' separator.
            var errorDraftIds = string.Empty;

            // Get info Publishing Notice used to add to new Invotice
            var temptcode = models.FirstOrDefault().TemptCode;
            // Both this value and the TemptCode above come from the first model and are used for
            // every model. The list must therefore hold at least one item.
            var symbol = models.FirstOrDefault().Symbol;
            // All templates of Customer
            var listTinvoiceTemplate = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == temptcode);

            // id of all templates
            List<int> temptIds = listTinvoiceTemplate.Select(e => e.Id).Distinct().ToList();

            // get PublishingNotice are using of Customer
            var notices = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId
                                                                && e.Symbol == symbol
                                                                    && temptIds.Contains(e.IvoiceTemptId)
                                                                    && e.Status == (int)NoticeissuedStatusEnum.UserUse);

            // the first notice
            var notice = notices.FirstOrDefault();
            // A missing notice fails the whole batch before any model is processed, unlike the
            // per-model failures below.
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }
            // Templates containing the first notice
            var tempt = listTinvoiceTemplate.FirstOrDefault(e => e.Id == notice.IvoiceTemptId);

            // The template and seller data are looked up once and shared by every draft in the
            // batch.
            var sampleCompany = invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId && e.CustomerID == customerId);


            // Form info
            var cusInvoiceTemplate = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == tempt.CusivoiceTemptId);


            foreach (var model in models)
            {
                try
                {
                    // Detail lines are grouped by matching their InvoiceDraftId to the incoming
                    // model's Id. A model with no matching lines gets an empty detail list.
                    var detailsTemp = Details.Where(e => e.InvoiceDraftId == model.Id).ToList();
                    var newDraft = new InvoiceDraft();
                    newDraft = mapper.Map<InvoiceDraftModel, InvoiceDraft>(model);
                    newDraft.CreateBy = userId;
                    newDraft.CreateDate = DateTime.Now;

                    newDraft.Symbol = notice.Symbol;
                    // When branchId is 0 or less, whatever BranchId the mapper copied from the
                    // model is kept.
                    if (branchId > 0)
                    {
                        newDraft.BranchId = branchId;
                    }


                    newDraft.TemptCode = sampleCompany.TemptCode;
                    newDraft.SellerTaxCode = sampleCompany.Taxcode;
                    newDraft.SellerCompanyName = sampleCompany.Name;
                    newDraft.SellerCompanyAddress = sampleCompany.Address;
                    newDraft.SellerFax = sampleCompany.Fax;
                    newDraft.SellerPhoneNumber = sampleCompany.PhoneNumber;
                    newDraft.SellerEmail = sampleCompany.Email;
                    newDraft.SellerWebsite = sampleCompany.Website;
                    newDraft.SellerBank = sampleCompany.Bank;
                    newDraft.SellerAccBank = sampleCompany.AccBank;
                    newDraft.Img = sampleCompany.Img;
                    newDraft.Img2 = sampleCompany.img2;
                    newDraft.Img3 = sampleCompany.img3;
                    newDraft.SellerBranchName = sampleCompany.BranchName;
                    newDraft.SellerBranchAdd = sampleCompany.BranchAdd;
                    newDraft.SellerBranchTaxcode = sampleCompany.BranchTaxcode;
                    // This query runs again on every pass of the loop with the same template, so
                    // every draft gets the same form values.
                    var formData = cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == sampleCompany.CusivoiceTemptId && (e.CustomerID == 0 || e.CustomerID == customerId));
                    newDraft.InvoiceType = Convert.ToInt32(formData.InvoiceType);
                    newDraft.InvoiceTypeType = Convert.ToInt32(formData.Type);
                    newDraft.InvoiceCode = formData.Code;
                    newDraft.RowInPage = formData.RowinPage;

                    // Detail validation is skipped only for the Normal invoice type combined with
                    // UnregisteredInvoices. All other combinations are validated.
                    if (!(newDraft.InvoiceType == (int)TblCusivoiceTempt.InvoiceTypeValue.Normal
                        && newDraft.InvoiceTypeType == (int)TblCusivoiceTempt.InvoiceTypeTypeValue.UnregisteredInvoices))
                    {
                        // The customer's allowNegativeTotal flag counts as true only when it
                        // equals 1. If the customer row is missing, the exception is caught below
                        // and the model is recorded as failed.
                        var allowNegativeTotal = customerDAL.GetAll().FirstOrDefault(e => e.Id == customerId).allowNegativeTotal == 1 ? true : false;
                        ValidateInvoiceDraftDetails(detailsTemp, allowNegativeTotal);
                    }


                    var DetailsM = mapper.Map<List<InvoiceDetailDraftModel>, List<InvoiceDetailDraft>>(detailsTemp);
                    foreach (var item in DetailsM)
                    {
                        item.InvoiceDraftId = newDraft.Id;

                        InvoiceDetailDraftDAL.Add(item);
                    }
                    InvoiceDraftDAL.Add(newDraft);
                }
                catch (Exception e)
                {
                    // Any exception thrown while building this model, including a validation
                    // failure, adds its Id to the error string. The loop then moves on to the next
                    // model.
                    errorDraftIds = errorDraftIds + "|" + model.Id;
                }

            }

            // Drafts and details from every model that did not throw are committed here as one
            // batch.
            SaveChanges();

            // A worked example: if models 5 and 9 fail, the collected string is "|5|9". Splitting
            // it gives "", "5" and "9", and joining those gives ",5,9". With no failures the
            // result is an empty string.
            var ids = errorDraftIds.Split('|');

            errorDraftIds = string.Join(",", ids);


            return errorDraftIds;

        }

        /// <summary>
        /// Overwrites an existing draft and swaps in a new set of detail lines. The notice lookup
        /// only acts as a gate here; unlike the import methods, nothing is copied from it. The
        /// draft must belong to customerId, or a BusinessException is thrown.
        /// </summary>
        public void UpdateDraftInvoice(InvoiceDraftModel model, List<InvoiceDetailDraftModel> Details,
            int customerId, int userId)
        {

            // Get info Publishing Notice used to add to new Invotice

            // All templates of Customer
            var listTinvoiceTemplate = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == model.TemptCode);

            // id of all templates
            List<int> temptIds = listTinvoiceTemplate.Select(e => e.Id).Distinct().ToList();

            // get PublishingNotice are using of Customer
            var notices = noticeissuedDAL.GetAll()
                .Where(e => e.CustomerId == customerId
                            && e.Symbol == model.Symbol
                            && temptIds.Contains(e.IvoiceTemptId)
                            && e.Status == (int)NoticeissuedStatusEnum.UserUse);

            // The notice itself is not used further; it only has to exist for the update to
            // continue.
            var notice = notices.FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }

            // get Invoice by Id
            var invoiceM = InvoiceDraftDAL.GetAll().FirstOrDefault(e => e.Id == model.Id && e.CustomerID == customerId);
            // The CustomerID filter stops one customer from updating another customer's draft by
            // Id.
            if (invoiceM == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn nháp");
            }


            // Handle update Invoice
            invoiceM = mapper.Map<InvoiceDraftModel, InvoiceDraft>(model, invoiceM);

            // Header validation runs on the merged entity, after the model's values have been
            // mapped onto the loaded draft.
            ValidateInvoiceDraft(invoiceM);

            // check info modify
            invoiceM.ModifiedBy = userId;
            invoiceM.ModifiedDate = DateTime.Now;

            //Lấy thông tin về cho phép thành tiền âm trên customer========================================
            if (!(invoiceM.InvoiceType == (int)TblCusivoiceTempt.InvoiceTypeValue.Normal
                    && invoiceM.InvoiceTypeType == (int)TblCusivoiceTempt.InvoiceTypeTypeValue.UnregisteredInvoices))
            {
                // Unlike the batch import, a missing customer here falls back to disallowing
                // negative totals instead of throwing.
                var customer = customerDAL.GetAll().FirstOrDefault(e => e.Id == customerId);
                var allowNegativeTotal = false;
                if (customer != null)
                {
                    allowNegativeTotal = customer.allowNegativeTotal == 1 ? true : false;
                }
                ValidateInvoiceDraftDetails(Details, allowNegativeTotal);
            }

            // Tax-fee rows are mapped onto the draft only when the model supplies at least one.
            if (model.InvoiceTaxFeeDraft != null && model.InvoiceTaxFeeDraft.Count > 0)
            {
                invoiceM.InvoiceTaxFeeDraft = mapper.Map<List<InvoiceTaxFeeDraftModel>, List<InvoiceTaxFeeDraft>>(model.InvoiceTaxFeeDraft);
            }

            // Update Invoice draft
            InvoiceDraftDAL.Update(invoiceM);

            // delete old details
            InvoiceDetailDraftDAL.Delete(e => e.InvoiceDraftId == model.Id);
            // Both detail and tax-fee rows are removed by the model's Id before the replacement
            // detail lines are added below.
            invoiceTaxFeeDraftDAL.Delete(e => e.InvoiceId == model.Id);
            // Add new details

            var detailsMs = mapper.Map<List<InvoiceDetailDraftModel>, List<InvoiceDetailDraft>>(Details);
            foreach (var item in detailsMs)
            {
                item.InvoiceDraftId = invoiceM.Id;
                // For the Normal type with TaxInvoices, each line's detail-level tax and total are
                // copied from its AmountTax and TotalMoneyAfterTax.
                if (invoiceM.InvoiceType == (int)TblCusivoiceTempt.InvoiceTypeValue.Normal
                   && invoiceM.InvoiceTypeType == (int)TblCusivoiceTempt.InvoiceTypeTypeValue.TaxInvoices)
                {
                    item.DetailAmountTax = item.AmountTax;
                    item.DetailTotalAmount = item.TotalMoneyAfterTax;
                }
                InvoiceDetailDraftDAL.Add(item);
            }

            // The header update, the deletions and the new lines are all committed in this one
            // call.
            SaveChanges();
        }

        /// <summary>
        /// Returns the draft's detail lines mapped to models. An unknown Id gives an empty list.
        /// </summary>
        public List<InvoiceDetailDraftModel> GetInvoiceDetailDrafts(long InvoiceDraftId)
        {
            var details = InvoiceDetailDraftDAL.GetAll().Where(e => e.InvoiceDraftId == InvoiceDraftId).ToList();
            return mapper.Map<List<InvoiceDetailDraft>, List<InvoiceDetailDraftModel>>(details);
        }

        /// <summary>
        /// Replaces all detail lines of a draft with new rows built from the given models. A null
        /// list does nothing, not even the deletion. An empty list deletes the existing lines and
        /// adds none.
        /// </summary>
        public void AddDraftInvoiceDetail(List<InvoiceDetailDraftModel> details, long InvoiceDraftId, int? userId)
        {
            if (details != null)
            {
                // The old Ids are read before any new rows are queued, so only pre-existing lines
                // are deleted.
                long[] oldDetailIds = InvoiceDetailDraftDAL.GetAll().Where(e => e.InvoiceDraftId == InvoiceDraftId).Select(e => e.Id).ToArray();
                if (oldDetailIds != null && oldDetailIds.Count() > 0)
                {
                    // xóa các chi tiết cũ
                    InvoiceDetailDraftDAL.Delete(e => oldDetailIds.Contains(e.Id));
                }

                foreach (InvoiceDetailDraftModel detailModel in details)
                {
                    // Only the fields assigned below are copied from the model; the mapper is not
                    // used here. Other fields keep their default values.
                    InvoiceDetailDraft invoiceDetailDraft = new InvoiceDetailDraft();
                    invoiceDetailDraft.InvoiceDraftId = InvoiceDraftId;
                    invoiceDetailDraft.CreateBy = userId;
                    invoiceDetailDraft.CreateDate = DateTime.Now;
                    invoiceDetailDraft.Number = detailModel.Number;
                    invoiceDetailDraft.Price = detailModel.Price;
                    invoiceDetailDraft.ProductName = detailModel.ProductName;
                    invoiceDetailDraft.Tax = detailModel.Tax;
                    invoiceDetailDraft.TotalMoney = detailModel.TotalMoney;
                    invoiceDetailDraft.TotalMoneyAfterTax = detailModel.TotalMoneyAfterTax;
                    invoiceDetailDraft.Unit = detailModel.Unit;
                    invoiceDetailDraft.AmountTax = detailModel.AmountTax;
                    invoiceDetailDraft.Discount = detailModel.Discount;
                    invoiceDetailDraft.Status = detailModel.Status;

                    InvoiceDetailDraftDAL.Add(invoiceDetailDraft);
                }
                // The deletion and the inserts are committed together.
                SaveChanges();
            }
        }

        /// <summary>
        /// Deletes the drafts in ids that belong to customerId, along with their tax-fee rows and
        /// detail lines. It throws if none of the ids match that customer.
        /// </summary>
        public void DeleteDraftInvoice(int customerId = 0, long[] ids = null)
        {
            // Lấy hóa đơn nháp
            var drafts = InvoiceDraftDAL.GetAll().Where(e => e.CustomerID == customerId && ids.Contains(e.Id));
            // Lấy id của các hóa đơn nháp
            var draftIds = drafts.Select(e => e.Id).ToArray();
            // Lấy chi tiết hóa đơn nháp theo id của các hóa đơn nháp
            var detailDrafts = InvoiceDetailDraftDAL.GetAll().Where(e => draftIds.Contains(e.InvoiceDraftId));
            // A tax-fee row with a null InvoiceId is compared as 0, so it matches only if a draft
            // Id is 0.
            var invoiceTaxFeeDraft = invoiceTaxFeeDraftDAL.GetAll().Where(e => draftIds.Contains(e.InvoiceId ?? 0));

            // The check comes before any deletion, so an unmatched request changes nothing.
            if (!drafts.Any())
            {
                throw new BusinessException("Không tìm thấy thông tin hóa đơn nháp để xóa");
            }
            // Xóa hóa đơn nháp theo customerId và ids truyền vào
            InvoiceDraftDAL.Delete(e => ids.Contains(e.Id) && e.CustomerID == customerId);

            // Xóa phí thuế của hóa đơn nháp nếu tồn tại
            if (invoiceTaxFeeDraft.Any())
            {
                // Tax-fee and detail rows are matched by the draft Ids collected above, which are
                // limited to this customer's drafts.
                invoiceTaxFeeDraftDAL.Delete(e => draftIds.Contains(e.InvoiceId ?? 0));
            }
            // Xóa chi tiết hóa hóa đơn nháp nếu tồn tại
            if (detailDrafts.Any())
            {
                InvoiceDetailDraftDAL.Delete(e => draftIds.Contains(e.InvoiceDraftId));
            }

            // The drafts, tax fees and details are all committed in this single call.
            SaveChanges();
        }
    }
}
