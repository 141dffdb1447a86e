/*
 * Reads a customer's upload-history records and imports draft invoices. The two history methods
 * return filtered, un-executed IQueryable projections into UploadHistoryModel, so the caller runs
 * them. The import method looks up an issuance notice, then its invoice template, then the
 * template's source record, checking each one as it goes. It copies seller and template data from
 * these onto every mapped draft and queues each draft's detail lines and tax fees. It writes
 * everything with one SaveChanges call at the end.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library;
using Library.Encryption;
using log4net;
using Newtonsoft.Json;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;
namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        #region Upload history
        /// <summary>
        /// Returns a page of one customer's history, newest Id first, and sets total to the count
        /// of all matching rows; a skip or take of 0 turns that limit off.
        /// </summary>
        public IQueryable<UploadHistoryModel> GetUploadHistoryWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, DateTime? fromDate = null, DateTime? toDate = null, string temptCode = "", string symbol = "", bool isPXK = false)
        {
            var queries = _uploadHistoryDAL.GetAll().Where(e => e.CustomerId == customerId);
            if (fromDate.HasValue)
            {
                // Both date bounds are inclusive; one may be given without the other.
                queries = queries.Where(e => e.DateUpload >= fromDate);
            }
            if (toDate.HasValue)
            {
                queries = queries.Where(e => e.DateUpload <= toDate);
            }
            // The template/symbol filter is applied only when both values are non-empty; if only
            // one is given, neither is used.
            if (!string.IsNullOrEmpty(temptCode) && !string.IsNullOrEmpty(symbol))
            {
                queries = queries.Where(e => e.TemptCode == temptCode && e.Symbol == symbol);
            }
            // Records are split by TemptCode "6": isPXK returns only those, otherwise they are
            // excluded, so one call never mixes the two sets.
            if (isPXK)
            {
                queries = queries.Where(e => e.TemptCode == "6");
            }
            else
            {
                queries = queries.Where(e => e.TemptCode != "6");
            }
            var result = queries.Select(uploadHistory => new UploadHistoryModel()
            {
                Id = uploadHistory.Id,
                FileName = uploadHistory.FileName,
                TemptCode = uploadHistory.TemptCode,
                Symbol = uploadHistory.Symbol,
                UserId = uploadHistory.UserId,
                DateUpload = uploadHistory.DateUpload,
                Status = uploadHistory.Status,
                CustomerId = uploadHistory.CustomerId,
                Error = uploadHistory.Error,
                UserName = uploadHistory.UserName
            });
            // The ordering comes before Skip/Take because LINQ to Entities needs an ordered query
            // to page it.
            result = result.OrderByDescending(declare => declare.Id);
            // The count runs on the filtered query before Skip/Take, so total is the full match
            // count, not the page size. For example, 45 matches with skip 20 and take 10 give
            // total 45 and a page of 10 rows.
            total = result.Select(e => e.Id).Count();
            if (skip > 0)
            {
                result = result.Skip(skip);
            }
            if (take > 0)
            {
                result = result.Take(take);
            }

            return result;
        }
        /// <summary>
        /// Unlike the paged method, this applies no ordering and no TemptCode split, and an id of 0
        /// returns all of the customer's records.
        /// </summary>
        public IQueryable<UploadHistoryModel> GetUploadHistory(int customerId = 0, int id = 0)
        {
            var queries = _uploadHistoryDAL.GetAll().Where(e => e.CustomerId == customerId);
            if(id > 0)
            {
                queries = queries.Where(e => e.Id == id);
            }
            var result = queries.Select(uploadHistory => new UploadHistoryModel()
            {
                Id = uploadHistory.Id,
                FileName = uploadHistory.FileName,
                TemptCode = uploadHistory.TemptCode,
                Symbol = uploadHistory.Symbol,
                UserId = uploadHistory.UserId,
                DateUpload = uploadHistory.DateUpload,
                Status = uploadHistory.Status,
                CustomerId = uploadHistory.CustomerId,
                Error = uploadHistory.Error,
                UserName = uploadHistory.UserName
            });
            return result;
        }
        #endregion
        /// <summary>
        /// Requires a non-empty models list. The notice must match both customerId and noticeid,
        /// and also branchId when branchId is above 0.
        /// </summary>
        public void ImportDraftInvoicesOnAllProcess(List<InvoiceDraftModel> models, List<InvoiceDetailDraftModel> Details, int customerId = 0, int userId = 0, int branchId = 0, int noticeid = 0)
        {
            var temptCode = models.FirstOrDefault().TemptCode;
            var symbol = models.FirstOrDefault().Symbol;
            var queries = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id == noticeid);
            if (branchId > 0)
            {
                queries = queries.Where(e => e.BranchId == branchId);
            }
            var notice = queries.FirstOrDefault();
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành đang sử dụng");
            }
            var customerSample = this.invoiceTemptDAL.GetAll().Where(e => e.Id == notice.IvoiceTemptId).FirstOrDefault();
            if (customerSample == null)
            {
                throw new BusinessException("Không tìm thấy mẫu hóa đơn");
            }
            var customerSamplebyCustomer = this.cusInvoiceTemptDAL.GetAll().Where(e => e.Id == customerSample.CusivoiceTemptId).FirstOrDefault();
            if (customerSamplebyCustomer == null)
            {
                throw new BusinessException("Không tìm thấy mẫu hóa đơn từ kho mẫu");
            }
            // The two characters at index 1 and 2 of the notice symbol must equal the current
            // two-digit year. A symbol shorter than three characters makes Substring throw
            // ArgumentOutOfRangeException.
            var themnam = notice.Symbol.Substring(1, 2);
            if(themnam != DateTime.Now.ToString("yy"))
            {
                throw new BusinessException("Ký hiệu hóa đơn hết hiệu lực");
            }
            foreach (var model in models)
            {

                // Details are linked to a draft only by InvoiceDraftId equal to the model's Id, so
                // the incoming ids must agree across the two lists.
                var detailsbyModel = Details.Where(e => e.InvoiceDraftId == model.Id).ToList();
                var entity = new InvoiceDraft();
                entity = mapper.Map<InvoiceDraftModel, InvoiceDraft>(model);
                entity.CreateBy = userId;
                entity.CreateDate = Now;

                // The notice symbol and the template's values replace anything mapped from the
                // model. Every imported draft therefore gets the same seller data and symbol.
                entity.Symbol = notice.Symbol;
                // With branchId 0 or less, the mapped BranchId from the model is kept.
                if (branchId > 0)
                {
                    entity.BranchId = branchId;
                }

                entity.TemptCode = customerSample.TemptCode;
                entity.SellerTaxCode = customerSample.Taxcode;
                entity.SellerCompanyName = customerSample.Name;
                entity.SellerCompanyAddress = customerSample.Address;
                entity.SellerFax = customerSample.Fax;
                entity.SellerPhoneNumber = customerSample.PhoneNumber;
                entity.SellerEmail = customerSample.Email;
                entity.SellerWebsite = customerSample.Website;
                entity.SellerBank = customerSample.Bank;
                entity.SellerAccBank = customerSample.AccBank;
                entity.Img = customerSample.Img;
                entity.Img2 = customerSample.img2;
                entity.Img3 = customerSample.img3;
                entity.SellerBranchName = customerSample.BranchName;
                entity.SellerBranchAdd = customerSample.BranchAdd;
                entity.SellerBranchTaxcode = customerSample.BranchTaxcode;

                // thong tin mẫu hóa đơn
                entity.InvoiceType = CGlobal.ToInt(customerSamplebyCustomer.InvoiceType);
                entity.InvoiceTypeType = CGlobal.ToInt(customerSamplebyCustomer.Type);
                entity.InvoiceCode = customerSamplebyCustomer.Code;                                        // Mã mẫu hóa đơn
                entity.RowInPage = customerSamplebyCustomer.RowinPage;

                // This runs before this model's details are added. If it throws, nothing from this
                // import has been saved yet.
                ValidateInvoiceDraftDetails(detailsbyModel, false);
                var lineItemDetails = mapper.Map<List<InvoiceDetailDraftModel>, List<InvoiceDetailDraft>>(detailsbyModel);
                foreach (var lineItemDetail in lineItemDetails)
                {
                    lineItemDetail.InvoiceDraftId = entity.Id;
                    InvoiceDetailDraftDAL.Add(lineItemDetail);
                }

                // Tax fees are mapped only when the model has at least one. They are attached to
                // the draft's collection instead of being added through a separate DAL.
                if (model.InvoiceTaxFeeDraft != null && model.InvoiceTaxFeeDraft.Count > 0)
                {
                    entity.InvoiceTaxFeeDraft = mapper.Map<List<InvoiceTaxFeeDraftModel>, List<InvoiceTaxFeeDraft>>(model.InvoiceTaxFeeDraft);
                }
                InvoiceDraftDAL.Add(entity);

                var migartionId = entity.Id;

            }
            // This is the only save in the method. Every draft, detail line and tax fee queued in
            // the loop is written by this one call.
            SaveChanges();

        }
    }
}
