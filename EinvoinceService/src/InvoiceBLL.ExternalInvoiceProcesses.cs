/*
 * Reads externally issued invoices and their related processes and process documents, and writes
 * process status changes and new process documents. Every query starts from a data-access GetAll
 * and is narrowed first by customer, then by optional filters that are added only when their
 * argument is set. The list and single-item readers load rows and map them to models. The
 * IQueryable readers project inside the query and stay deferred until the caller enumerates them.
 * The two write methods load the process by customer and id, throw a BusinessException when it is
 * absent, and persist through SaveChanges.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        #region public

        /// <summary>
        /// Builds one query by adding a Where for each filter argument that is non-empty or
        /// positive, so empty strings, null, zero and null dates all mean "no filter". It orders by
        /// invoice number descending, then materializes every match before mapping, so the whole
        /// filtered set is loaded.
        /// </summary>
        public List<ExternalInvoiceModel> GetExternalInvoices(int customerId, string temptCode, string symbol,
                                                          string sellerTaxcode, int invoiceNumber = 0,
                                                          DateTime? fromDate = null, DateTime? toDate = null, string buyerName = "", string buyerTaxcode = "", int status = 0, int statusHD = 0)
        {

            // The customer filter is always applied, so rows of other customers can never appear,
            // whatever the other arguments are.
            var result = externalInvoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId);


            if (!string.IsNullOrEmpty(temptCode))
                result = result.Where(e => e.TemptCode == temptCode);

            if (!string.IsNullOrEmpty(symbol))
                result = result.Where(e => e.Symbol == symbol);

            if (invoiceNumber > 0)
                result = result.Where(e => e.InvoiceNumber == invoiceNumber);
            if (buyerTaxcode != null && buyerTaxcode.Length > 0)
                result = result.Where(e => e.CompanyTaxcode == buyerTaxcode);
            // Matches a substring of either the company name or the contract name, so "An" keeps a
            // row whose ContractName contains it even if CompanyName does not.
            if (buyerName != null && buyerName.Length > 0)
                result = result.Where(e => e.CompanyName.Contains(buyerName) || e.ContractName.Contains(buyerName));
            if (status > 0)
                result = result.Where(e => e.Status == status);
            // A null StatusHD is compared as 0. With statusHD 2, only rows equal to 2 remain and
            // null rows drop out. With statusHD 5, the filter switches to excluding 3 and 4, so
            // rows with null, 1, 2 or 5 all remain.
            if (statusHD > 0 && statusHD != 5)
                result = result.Where(e => (e.StatusHD ?? 0) == statusHD);
            else if (statusHD > 0 && statusHD == 5)
                result = result.Where(e => (e.StatusHD ?? 0) != 3 && (e.StatusHD ?? 0) != 4);
            // Both date bounds are inclusive and compare the full value passed in, including any
            // time part.
            if (fromDate.HasValue)
                result = result.Where(e => e.DateofInvoice >= fromDate);

            if (toDate.HasValue)
                result = result.Where(e => e.DateofInvoice <= toDate);

            result = result.OrderByDescending(e => e.InvoiceNumber);

            // ToList runs the query, and the mapper turns the entity list into models. Details are
            // not loaded here.
            return mapper.Map<List<ExternalInvoice>, List<ExternalInvoiceModel>>(result.ToList());
        }
        /// <summary>
        /// Applies the same filters as the list overload, but returns a deferred, paged query plus
        /// the unpaged count. Because customerId defaults to 0, a call without it only sees rows
        /// whose CustomerID is 0.
        /// </summary>
        public IQueryable<ExternalInvoiceModel> GetExternalInvoices(out int total, int skip = 0, int take = 0, int customerId = 0, string temptCode = "", string symbol = "",
                                                          string sellerTaxcode = "", int invoiceNumber = 0,
                                                          DateTime? fromDate = null, DateTime? toDate = null, string buyerName = "", string buyerTaxcode = "", int status = 0, int statusHD = 0)
        {

            var result = externalInvoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId);


            if (!string.IsNullOrEmpty(temptCode))
                result = result.Where(e => e.TemptCode == temptCode);

            if (!string.IsNullOrEmpty(symbol))
                result = result.Where(e => e.Symbol == symbol);

            if (invoiceNumber > 0)
                result = result.Where(e => e.InvoiceNumber == invoiceNumber);
            if (buyerTaxcode != null && buyerTaxcode.Length > 0)
                result = result.Where(e => e.CompanyTaxcode == buyerTaxcode);
            if (buyerName != null && buyerName.Length > 0)
                result = result.Where(e => e.CompanyName.Contains(buyerName) || e.ContractName.Contains(buyerName));
            
            if (status > 0)
                result = result.Where(e => e.Status == status);
            
            if (statusHD > 0 && statusHD != 5)
                result = result.Where(e => (e.StatusHD ?? 0) == statusHD);
            else if (statusHD > 0 && statusHD == 5)
                result = result.Where(e => (e.StatusHD ?? 0) != 3 && (e.StatusHD ?? 0) != 4);

            if (fromDate.HasValue)
                result = result.Where(e => e.DateofInvoice >= fromDate);

            if (toDate.HasValue)
                result = result.Where(e => e.DateofInvoice <= toDate);

            result = result.OrderByDescending(e => e.InvoiceNumber);

            // The projection is part of the query, so only these columns are read. Details stays
            // unset on every model.
            var list = result.Select(invoice => new ExternalInvoiceModel()
            {
                Id = invoice.Id,
                TemptCode = invoice.TemptCode,
                Symbol = invoice.Symbol,
                InvoiceNumber = invoice.InvoiceNumber,
                DateofInvoice = invoice.DateofInvoice,
                SellerCompanyName=invoice.SellerCompanyName,
                SellerTaxCode= invoice.SellerTaxCode,
                SellerCompanyAddress=invoice.SellerCompanyAddress,
                ContractName=invoice.ContractName,
                CompanyName = invoice.CompanyName,
                CompanyTaxcode = invoice.CompanyTaxcode,
                CompanyAdd = invoice.CompanyAdd,
                PaymentTerm = invoice.PaymentTerm,
                MoneyCode = invoice.MoneyCode,
                ExchangeRate = invoice.ExchangeRate,
                TotalMoneyNoTax = invoice.TotalMoneyNoTax,
                MoneyTax = invoice.MoneyTax,
                TotalMoney = invoice.TotalMoney,
                TotalMoneyDiscount = invoice.TotalMoneyDiscount,
                TotalMoneyAfterDiscount = invoice.TotalMoneyAfterDiscount,
                TextTotalMoney = invoice.TextTotalMoney,
                CustomerID = invoice.CustomerID,
                FileName = invoice.FileName,
                SignedDate = invoice.SignedDate,
                Signature = invoice.Signature,
                Note = invoice.Note,
                DateImport = invoice.DateImport,
                InvoiceCode=invoice.InvoiceCode,
                InvoiceType=invoice.InvoiceType,
                InvoiceUrl=invoice.InvoiceUrl,
                StatusHD=invoice.StatusHD,
                Status=invoice.Status,
                TotalServiceAmount=invoice.TotalServiceAmount,
                RelatedInvoiceId=invoice.RelatedInvoiceId,
                IsDraft=invoice.IsDraft,
                SignXmlFile=invoice.SignXmlFile,
                SyncActionId=invoice.SyncActionId,
                TaxID= invoice.TaxID
               
            });

            // Counts the full filtered set before Skip and Take. For example, with 45 matches,
            // skip 20 and take 10, total is 45 and the query yields the 21st to 30th rows in
            // descending invoice-number order.
            total = list.Select(e => e.Id).Count();


            // Skip and Take are added only when positive. With take 0, everything after the
            // skipped rows is returned.
            if (skip > 0)
                list = list.Skip(skip);
            if (take > 0)
                list = list.Take(take);

            // Nothing has run yet apart from the count. Each enumeration by the caller executes
            // the query again.
            return list;
        }
        /// <summary>
        /// The header must match both the id and the customer. The details query filters by invoice
        /// id alone, but it only runs inside the branch below, so an id owned by another customer
        /// yields null and no details.
        /// </summary>
        public ExternalInvoiceModel GetExternalInvoiceById(int Id, int CustomerId)
        {
            var invoice = externalInvoiceDAL.GetAll()
                .Where(e => e.Id == Id && e.CustomerID == CustomerId);
            var details = externalInvoiceDetailDAL.GetAll().Where(s => s.ExternalInvoiceId == Id);

            var result = mapper.Map<ExternalInvoice, ExternalInvoiceModel>(invoice.FirstOrDefault());
            // This guard covers the case where no header matched, leaving the result without
            // details.
            if (result != null)
            {
                result.Details = mapper.Map<List<ExternalInvoiceDetail>, List<ExternalInvoiceDetailModel>>(details.ToList());

            }

            return result;
        }

        /// <summary>
        /// Returns the first process that passes the customer filter and whichever optional filters
        /// are positive. There is no ordering, so when several processes match, which one comes
        /// back depends on the order the data source yields.
        /// </summary>
        public ExternalInvoiceRelatedProcessModel GetExternalInvoiceRelatedProcess(int customerId = 0, int invoiceId = 0, int relatedInvoiceId = 0, int id = 0)
        {
            var result = externalInvoiceRelatedProcessDAL.GetAll()
                .Where(e => e.CustomerID == customerId);
            if (invoiceId > 0)
                result = result.Where(e => e.InvoiceId == invoiceId);
            if (relatedInvoiceId > 0)
                result = result.Where(e => e.RelatedInvoiceId == relatedInvoiceId);
            if (id > 0)
                result = result.Where(e => e.Id == id);

            return mapper.Map<ExternalInvoiceRelatedProcess, ExternalInvoiceRelatedProcessModel>(result.FirstOrDefault());
        }
        public IQueryable<ExternalInvoiceRelatedProcessModel> GetExternalInvoiceRelatedProcesses(int customerId = 0, int invoiceId = 0, int relatedInvoiceId = 0, int id = 0)
        {
            var result = externalInvoiceRelatedProcessDAL.GetAll()
                .Where(e => e.CustomerID == customerId);
            if (invoiceId > 0)
                result = result.Where(e => e.InvoiceId == invoiceId);
            if (relatedInvoiceId > 0)
                result = result.Where(e => e.RelatedInvoiceId == relatedInvoiceId);
            if (id > 0)
                result = result.Where(e => e.Id == id);

            // ProjectTo turns the mapping into part of the query, and the returned query stays
            // deferred.
            return mapper.ProjectTo<ExternalInvoiceRelatedProcessModel>(result);
        }
        /// <summary>
        /// Returns a document of the process whose Status is not 5, optionally narrowed by id. The
        /// document query has no customer condition, so the separate ownership query below decides
        /// access. The result is null both when the process is not the customer's and when no
        /// document matches.
        /// </summary>
        public ExternalInvoiceRelatedProcessDocModel GetUsingExternalInvoiceRelatedProcessDoc(int processId = 0, int id = 0, int customerId = 0)
        {
            var result = externalInvoiceRelatedProcessDocDAL.GetAll()
                .Where(e => e.ProcessID == processId && e.Status != 5);

            if (id > 0)
                result = result.Where(e => e.Id == id);

            var ownedProcess = externalInvoiceRelatedProcessDAL.GetAll()
                .Where(e => e.Id == processId && e.CustomerID == customerId);

            // The document query has not run yet, so an unowned process returns before any
            // document row is read.
            if (!ownedProcess.Any())
                return null;

            return mapper.Map<ExternalInvoiceRelatedProcessDoc, ExternalInvoiceRelatedProcessDocModel>(result.FirstOrDefault());
        }
        /// <summary>
        /// Status defaults to -1 so that 0 can be used as a real filter value. Any value below 0
        /// returns documents of every status.
        /// </summary>
        public IQueryable<ExternalInvoiceRelatedProcessDocModel> GetExternalInvoiceRelatedProcessDocs(int processId = 0, int id = 0, int status = -1, int customerId = 0)
        {
            var result = externalInvoiceRelatedProcessDocDAL.GetAll()
                .Where(e => e.ProcessID == processId);

            if (id > 0)
                result = result.Where(e => e.Id == id);
            if (status > -1)
                result = result.Where(e => e.Status == status);

            var ownedProcess = externalInvoiceRelatedProcessDAL.GetAll()
                .Where(e => e.Id == processId && e.CustomerID == customerId);

            // An empty queryable, rather than null, lets callers enumerate or compose the result
            // the same way in both cases.
            if (!ownedProcess.Any())
                return Enumerable.Empty<ExternalInvoiceRelatedProcessDocModel>().AsQueryable();

            // Projected inside the query so only these columns are read.
            return result.Select(_externalInvoiceRelatedProcessDoc => new ExternalInvoiceRelatedProcessDocModel
            {
                Id = _externalInvoiceRelatedProcessDoc.Id,
                ProcessID = _externalInvoiceRelatedProcessDoc.ProcessID,
                Title = _externalInvoiceRelatedProcessDoc.Title,
                DocumentNo = _externalInvoiceRelatedProcessDoc.DocumentNo,
                Date = _externalInvoiceRelatedProcessDoc.Date,
                CompanyName = _externalInvoiceRelatedProcessDoc.CompanyName,
                CompanyAddress = _externalInvoiceRelatedProcessDoc.CompanyAddress,
                CompanyTaxcode = _externalInvoiceRelatedProcessDoc.CompanyTaxcode,
                CompanyPhone = _externalInvoiceRelatedProcessDoc.CompanyPhone,
                CompanyRep = _externalInvoiceRelatedProcessDoc.CompanyRep,
                RepPosition = _externalInvoiceRelatedProcessDoc.RepPosition,
                CusCompanyName = _externalInvoiceRelatedProcessDoc.CusCompanyName,
                CusCompanyAddress = _externalInvoiceRelatedProcessDoc.CusCompanyAddress,
                CusCompanyTaxcode = _externalInvoiceRelatedProcessDoc.CusCompanyTaxcode,
                CusCompanyPhone = _externalInvoiceRelatedProcessDoc.CusCompanyPhone,
                CusCompanyRep = _externalInvoiceRelatedProcessDoc.CusCompanyRep,
                CusRepPosition = _externalInvoiceRelatedProcessDoc.CusRepPosition,
                Period = _externalInvoiceRelatedProcessDoc.Period,
                Reasons = _externalInvoiceRelatedProcessDoc.Reasons,
                Before = _externalInvoiceRelatedProcessDoc.Before,
                After = _externalInvoiceRelatedProcessDoc.After,
                CompanyEmail = _externalInvoiceRelatedProcessDoc.CompanyEmail,
                ContractName = _externalInvoiceRelatedProcessDoc.ContractName,
                Status = _externalInvoiceRelatedProcessDoc.Status,
                SellerSignDate = _externalInvoiceRelatedProcessDoc.SellerSignDate,
                BuyerSignDate = _externalInvoiceRelatedProcessDoc.BuyerSignDate,
                SignedXML = _externalInvoiceRelatedProcessDoc.SignedXML,
                ReportURL = _externalInvoiceRelatedProcessDoc.ReportURL,
                CreateBy = _externalInvoiceRelatedProcessDoc.CreateBy,
                CreateDate = _externalInvoiceRelatedProcessDoc.CreateDate,
                ModifiedBy = _externalInvoiceRelatedProcessDoc.ModifiedBy,
                ModifiedDate = _externalInvoiceRelatedProcessDoc.ModifiedDate,
                CusEmail = _externalInvoiceRelatedProcessDoc.CusEmail
            });
        }

        /// <summary>
        /// Loading by customer and id together means an id that belongs to another customer raises
        /// the BusinessException, the same as a missing id. Only InvoiceStatus changes, and
        /// SaveChanges persists it at once.
        /// </summary>
        public void UpdateExternalInvoiceRelatedProcessInvoiceStatus(int customerId = 0, int id = 0, int invoiceStatus = 0)
        {
            var process = externalInvoiceRelatedProcessDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.Id == id).FirstOrDefault();
            if (process == null)
            {
                throw new BusinessException("Không tìm thấy quy trình hóa đơn từ NCC khác");
            }
            process.InvoiceStatus = invoiceStatus;
            externalInvoiceRelatedProcessDAL.Update(process);
            SaveChanges();
        }
        /// <summary>
        /// Adds a document to a process and copies the document's status onto the process. Both
        /// writes happen inside one TransactionScope. Complete is reached only after SaveChanges
        /// succeeds, so any exception before it leaves the scope uncompleted when it is disposed.
        /// </summary>
        public void AddExternalInvoiceRelatedProcessDoc(ExternalInvoiceRelatedProcessDocModel doc, int processId = 0, int customerId = 0)
        {
            using (var trans = new TransactionScope())
            {
                var process = externalInvoiceRelatedProcessDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.Id == processId).FirstOrDefault();
                // The model's ProcessID must equal the owned process's id, so a document cannot be
                // attached to a different process than the one checked for the customer.
                if (process == null || doc.ProcessID != process.Id)
                {
                    throw new BusinessException("Không tìm thấy quy trình hóa đơn từ NCC khác");
                }
                // Id is not copied from the model. It is left for the store to assign.
                var newDoc = new ExternalInvoiceRelatedProcessDoc
                {
                    ProcessID = doc.ProcessID,
                    Title = doc.Title,
                    DocumentNo = doc.DocumentNo,
                    Date = doc.Date,
                    CompanyName = doc.CompanyName,
                    CompanyAddress = doc.CompanyAddress,
                    CompanyTaxcode = doc.CompanyTaxcode,
                    CompanyPhone = doc.CompanyPhone,
                    CompanyRep = doc.CompanyRep,
                    RepPosition = doc.RepPosition,
                    CusCompanyName = doc.CusCompanyName,
                    CusCompanyAddress = doc.CusCompanyAddress,
                    CusCompanyTaxcode = doc.CusCompanyTaxcode,
                    CusCompanyPhone = doc.CusCompanyPhone,
                    CusCompanyRep = doc.CusCompanyRep,
                    CusRepPosition = doc.CusRepPosition,
                    Period = doc.Period,
                    Reasons = doc.Reasons,
                    Before = doc.Before,
                    After = doc.After,
                    CompanyEmail = doc.CompanyEmail,
                    ContractName = doc.ContractName,
                    Status = doc.Status,
                    SellerSignDate = doc.SellerSignDate,
                    BuyerSignDate = doc.BuyerSignDate,
                    SignedXML = doc.SignedXML,
                    ReportURL = doc.ReportURL,
                    CreateBy = doc.CreateBy,
                    CreateDate = doc.CreateDate,
                    ModifiedBy = doc.ModifiedBy,
                    ModifiedDate = doc.ModifiedDate,
                    CusEmail = doc.CusEmail
                };
                externalInvoiceRelatedProcessDocDAL.Add(newDoc);
                // update status
                if (process != null)
                {
                    // The process takes the new document's status, and its modified-by and
                    // modified-date come from the document's creator and creation date.
                    process.Status = doc.Status;
                    process.ModifiedBy = doc.CreateBy;
                    process.ModifiedDate = doc.CreateDate;
                }
                externalInvoiceRelatedProcessDAL.Update(process);
                // A single SaveChanges writes both the new document and the process update.
                SaveChanges();
                trans.Complete();
                // The generated id is read after SaveChanges has stored the document, and it is
                // written back into the caller's model as an output.
                doc.Id = newDoc.Id;
            }
        }

        #endregion
    }
}
