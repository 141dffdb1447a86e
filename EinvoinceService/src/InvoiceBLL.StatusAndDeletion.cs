/*
 * Holds the invoice listing, lookup, status-change and deletion logic of InvoiceBLL, all working
 * through the shared DAL objects and the mapper. GetInvoices and InvoiceByNumber read from the
 * database and map entities to models. UpdateInvoiceStatus and DeleteInvoice stage entity changes
 * through the DALs and commit them with one SaveChanges call at the end. DeleteInvoice also gives
 * the number back to its notice range and undoes the adjustment, replacement or external-invoice
 * links that the deleted invoice created.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library;
using Library.Encryption;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Filters are added one at a time to the same IQueryable, so nothing runs until Count and
        /// ToList. A zero, null or empty argument skips its filter, except customerId, which is
        /// always applied.
        /// </summary>
        public List<InvoiceListModel> GetInvoices(out int total, int skip = 0, int take = 0, int customerId = 0, DateTime? fd = null, DateTime? td = null, int status = 0, string buyer = "", string buyerTax = "", int invoiceNumber = 0, string symbol = "", string temptCode = "", bool IsDeleted = false, int branchId = 0)
        {
            IQueryable<tblIvoice> invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (fd.HasValue)
            {
                invoices = invoices.Where(e => e.DateofInvoice >= fd);
            }
            if (td.HasValue)
            {
                invoices = invoices.Where(e => e.DateofInvoice <= td);
            }
            if (status > 0)
            {
                invoices = invoices.Where(e => e.Status == status);
            }
            if (!string.IsNullOrEmpty(buyer))
            {
                invoices = invoices.Where(e => e.CompanyName.Contains(buyer) || e.ContractName.Contains(buyer));
            }
            if (!string.IsNullOrEmpty(buyerTax))
            {
                invoices = invoices.Where(e => e.CompanyTaxcode == buyerTax);
            }
            if (invoiceNumber != 0)
            {
                invoices = invoices.Where(e => e.InvoiceNumber == invoiceNumber);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                invoices = invoices.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(temptCode))
            {
                invoices = invoices.Where(e => e.TemptCode == temptCode);
            }
            if (IsDeleted)
            {
                // An invoice counts as deleted when its deletion file or deletion content is
                // non-blank, which are the two fields UpdateInvoiceStatus fills for status 5.
                invoices = invoices.Where(e => (e.UrlInvoiceDelete != null && e.UrlInvoiceDelete.Trim() != "") || (e.ContentInvoiceDelete != null && e.ContentInvoiceDelete.Trim() != ""));
            }
            if (branchId != 0)
            {
                invoices = invoices.Where(e => e.BranchId == branchId);
            }
            invoices = invoices.OrderByDescending(e => e.InvoiceNumber);
            // Total is counted after filtering but before paging. For example, with 45 matches,
            // skip 20 and take 10, total is 45 and the page holds the 21st to 30th invoices by
            // descending number.
            total = invoices.Count();
            // Zero leaves paging off, so skip 0 and take 0 return every match.
            if (skip > 0)
            {
                invoices = invoices.Skip(skip);
            }
            if (take > 0)
            {
                invoices = invoices.Take(take);
            }
            List<tblIvoice> data = invoices.ToList();
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(data);
        }

        public InvoiceModel InvoiceByNumber(int invoiceNumber, string symbol, string temptCode, string taxCode, int CustomerId = 0)
        {
            // An explicit CustomerId wins over the tax code. Otherwise FirstOrDefault on the
            // selected ids returns 0 when no customer has that tax code, which the next check
            // turns into an exception.
            var customerId = CustomerId > 0 ? CustomerId : customerDAL.GetAll().Where(e => e.Taxcode == taxCode).Select(e => e.Id).FirstOrDefault();
            if (customerId == 0)
            {
                throw new BusinessException("Không tồn tại mst '" + taxCode + "'");
            }
            // InvoiceMessage is eager-loaded so the mapped model carries it. A missing invoice
            // returns null rather than throwing.
            var data = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == temptCode
            && e.Symbol == symbol && e.InvoiceNumber == invoiceNumber).Include(e => e.InvoiceMessage).FirstOrDefault();
            if (data == null)
            {
                return null;
            }
            return mapper.Map<tblIvoice, InvoiceModel>(data);
        }

        public void UpdateInvoiceStatus(long id, int status = 0, int userId = 0, string objdeletefile = "", string DeleteContent = "")
        {
            // Status values of 1 or below are ignored, and the call then saves nothing.
            if (status > 1)
            {
                tblIvoice invoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == id);
                invoice.Status = status;
                invoice.ModifiedDate = Now;
                invoice.ModifiedBy = userId;
                // Only status 5 records the deletion file and content, which GetInvoices later
                // uses for its IsDeleted filter.
                if (status == 5)
                {
                    invoice.UrlInvoiceDelete = objdeletefile;
                    invoice.ContentInvoiceDelete = DeleteContent;
                }
                invoiceDAL.Update(invoice);
                SaveChanges();
            }
        }

        public void DeleteInvoice(long id, int companyId, bool xoalientuc = true)
        {
            tblIvoice data = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == id && e.CustomerID == companyId);
            tblInvoiceDeleted tbb = mapper.Map<tblIvoice, tblInvoiceDeleted>(data);
            invoiceDeletedDAL.Add(tbb);
            if (data == null)
            {
                throw new BusinessException("Không tồn tại hóa đơn " + id);
            }
            // Only invoices with Status 0 or 1 may be deleted.
            if (data.Status > 1)
            {
                throw new BusinessException("Chỉ được xóa hóa đơn mới");
            }
            // kiểm tra cùng dải hóa đơn không còn hóa đơn lớn hơn sẽ xóa được
            var maxInvoiceNumber = invoiceDAL.GetAll().Where(e => e.CustomerID == companyId && e.NoticeissuedId == data.NoticeissuedId).Max(e => e.InvoiceNumber);
            // When a higher number still exists in the same range, this invoice's number cannot be
            // returned. With xoalientuc true the call fails. With false, only the replace and
            // adjust link rows are removed, and the detail rows stay in place.
            if (maxInvoiceNumber > data.InvoiceNumber && data.InvoiceNumber > 0)
            {
                if (xoalientuc)
                {
                    throw new BusinessException("Hóa đơn lớn hơn chưa xóa");
                }
                else
                {
                    replaceInvoiceDAL.Delete(e => e.ReplaceInvoiceId == id);
                    adjustedInvoiceDAL.Delete(e => e.AdjustedInvoiceId == id);
                }
            }
            else
            {
                // Unnumbered invoices (number 0) skip the counter rollback but still lose their
                // dependent rows.
                if (data.InvoiceNumber > 0)
                {
                    var noticeissued = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == data.NoticeissuedId);
                    if (noticeissued != null)
                    {
                        // hoàn số hiện tại
                        noticeissued.CurrentNumber -= 1;
                        // Characters 2–3 of the range symbol are compared with the current
                        // two-digit year. For example, a symbol "K24…" matches in 2024 because
                        // DateTime.Now.ToString("yy") gives "24".
                        var yearCheck = noticeissued.Symbol.Substring(1, 2) == DateTime.Now.ToString("yy");
                        if (noticeissued.Status == 5 & yearCheck)
                        {
                            noticeissued.Status = 2;
                        }
                        noticeissuedDAL.Update(noticeissued);
                    }
                }
                // The detail ids are read before the detail rows are deleted, because the XKKVCBN
                // detail rows are matched by those ids.
                var detailIds = invoiceDetailDAL.GetAll().Where(e => e.IvoiceId == id).Select(e => e.Id).ToArray();
                invoiceDetailXKKVCBNDAL.Delete(e => detailIds.Contains(e.Id));
                invoiceDetailDAL.Delete(e => e.IvoiceId == id);
                invoiceTaxFeeDAL.Delete(e => e.InvoiceId == id);
                invoiceXKKVCBNDAL.Delete(e => e.Id == id);
                invoiceElectricDAL.Delete(e => e.InvoiceId == id);
                replaceInvoiceDAL.Delete(e => e.ReplaceInvoiceId == id);
                adjustedInvoiceDAL.Delete(e => e.AdjustedInvoiceId == id);
            }
            // The unlink branches are exclusive: adjustment first, then replacement, then the
            // external-invoice link.
            if (data.IvoiceAdjustedId != null)
            {
                // The count still includes the invoice being deleted, so a count of 1 means no
                // other invoice adjusts the same original. Only then are the original's adjustment
                // fields cleared.
                var isOnlyAdjustingInvoice = invoiceDAL.GetAll().Where(e => e.IvoiceAdjustedId == data.IvoiceAdjustedId && e.CustomerID == companyId).Count() == 1;
                var ivoiceAdjusted = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == data.IvoiceAdjustedId && e.CustomerID == companyId);
                if (isOnlyAdjustingInvoice && ivoiceAdjusted != null)
                {
                    ivoiceAdjusted.IsAdjusted = null;
                    ivoiceAdjusted.IvoiceAdjustedId = null;
                    invoiceDAL.Update(ivoiceAdjusted);
                }
            }
            else
            {
                if (data.IvoiceChangeId != null)
                {
                    var ivoiceChange = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == data.IvoiceChangeId && e.CustomerID == companyId);
                    if (ivoiceChange != null)
                    {
                        // If the replaced invoice has no replacement link of its own, its change
                        // marks are cleared. Otherwise IsChange is set to 2 and its IvoiceChangeId
                        // is kept.
                        if (ivoiceChange.IvoiceChangeId == null)
                        {
                            ivoiceChange.IsChange = null;
                            ivoiceChange.IvoiceChangeId = null;
                        }
                        else
                        {
                            ivoiceChange.IsChange = 2;
                        }
                        invoiceDAL.Update(ivoiceChange);
                    }
                }
                else
                {
                    // For an invoice created from an external supplier invoice, the process record
                    // stores the status to restore. The supplier invoice gets that status back,
                    // and then the process record is deleted.
                    if (CGlobal.ToInt(data.RelatedExternalInvoiceId) > 0)
                    {
                        // lấy dữ liệu xử lý liên kết hóa đơn
                        var externalInvoiceRelatedProcess = GetExternalInvoiceRelatedProcess(companyId, CGlobal.ToInt(data.RelatedExternalInvoiceId), CGlobal.ToInt(data.Id), 0);

                        // trả lại trạng thái cho hóa đơn ncc
                        var externalInvoiceData = externalInvoiceDAL.GetAll().Where(e => e.Id == data.RelatedExternalInvoiceId).FirstOrDefault();
                        if (externalInvoiceData == null)
                        {
                            throw new BusinessException("Không tìm thấy thông tin hóa đơn từ NCC khác");
                        }
                        externalInvoiceData.Status = externalInvoiceRelatedProcess.InvoiceStatus;
                        externalInvoiceDAL.Update(externalInvoiceData);

                        // xóa xử lý liên kêt
                        externalInvoiceRelatedProcessDAL.Delete(e => e.Id == externalInvoiceRelatedProcess.Id);
                    }
                }
            }
            // Every change staged above, including the record added to the deleted-invoice table,
            // is committed by this single SaveChanges call. An exception thrown earlier therefore
            // leaves the database unchanged.
            invoiceDAL.Delete(data);
            SaveChanges();
        }
    }
}
