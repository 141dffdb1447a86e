/*
 * Applies seller and buyer signatures to invoices and lists invoices for signing or reporting.
 * Multi-invoice seller signing loads the customer's invoices and the set of invoice ids that have
 * detail rows, optionally checks the batch's numbering, then copies the signed fields from each
 * model onto its stored invoice and saves it. Buyer signing copies the buyer signature fields the
 * same way. The remaining methods count old invoices in Status 1, attach a report URL, or select
 * invoices by guide id and pass their ids to GetListSignInvoice.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Each invoice is saved on its own, so a failure partway returns a message while the
        /// invoices before it stay saved. Signed still holds every model that reached the loop.
        /// </summary>
        public string SellerSignMultiInvoice(List<InvoiceModel> models, out List<InvoiceModel> Signed, int CustomerId, int UserId, bool IsKeepInvoice = false)
        {
            var mgrsg = string.Empty;
            var ids = models.Select(e => e.Id).ToArray();
            var lstInvoice = invoiceDAL.GetAll().Where(e => ids.Contains(e.Id) && e.CustomerID == CustomerId).ToList();
            // Only the distinct ids of invoices that have detail rows are loaded, as a lookup set
            // for the detail check in the loop.
            var lstInvoiceDetail = invoiceDetailDAL.GetAll().Where(e => ids.Contains(e.IvoiceId)).Select(e => e.IvoiceId).Distinct().ToList();
            if (!IsKeepInvoice)
            {
                // With more than one model, only the lowest and highest numbers are validated, and
                // the license is checked with the first model's CMTMTTien.
                if (models.Count > 1)
                {
                    var invoiceNumbers = models.Select(e => e.InvoiceNumber).ToArray();
                    var cmtmtTien = models.Select(e => e.CMTMTTien).FirstOrDefault();
                    var minnv = models.OrderBy(o => o.InvoiceNumber).FirstOrDefault().InvoiceNumber;
                    var maxnv = models.OrderByDescending(o => o.InvoiceNumber).FirstOrDefault().InvoiceNumber;
                    ValidateInvoice(models.FirstOrDefault(e => e.InvoiceNumber == minnv), CustomerId, false, true, false);
                    ValidateLicense(CustomerId, cmtmtTien);
                    if (minnv != maxnv)
                        ValidateInvoice(models.FirstOrDefault(e => e.InvoiceNumber == maxnv), CustomerId, false, true, false);
                    // This finds the first number in the batch's range that was not selected. For
                    // numbers 5, 6 and 8, the range 5..8 leaves 7, so only 5 and 6 are signed and
                    // the message names 7. If nothing is missing, FirstOrDefault gives 0 and the
                    // batch is kept.
                    var hd = Enumerable.Range(minnv, maxnv - minnv + 1).Except(invoiceNumbers).FirstOrDefault();
                    if (hd > 0)
                    {
                        mgrsg = $"Số hóa đơn {hd} chưa được chọn."; models = models.Where(e => e.InvoiceNumber < hd).ToList();
                    }
                }
            }
            Signed = models;
            foreach (var model in Signed)
            {
                try
                {
                    var item = lstInvoice.Where(e => e.Id == model.Id && e.CustomerID == CustomerId).FirstOrDefault();
                    if (item == null) throw new BusinessException("Không tìm thấy hóa đơn cần ký");

                    // Detail rows are required only when InvoiceType is not 1 and InvoiceTypeType
                    // is not 9.
                    if ((item.InvoiceType != 1 && item.InvoiceTypeType != 9) && !lstInvoiceDetail.Any(d => d == item.Id)) throw new BusinessException($"Không tìm thấy chi tiết hóa đơn số{item.InvoiceNumber}");

                    // A Process Type of 0 gives Status 3 and a Type of 4 gives Status 6. Any other
                    // Type, or a null Process, gives 2.
                    item.Status = model.Process?.Type == 0 ? 3 : (model.Process?.Type == 4 ? 6 : 2);
                    model.StatusHD = item.StatusHD = 1;
                    item.SignXmlFile = model.SignXmlFile;
                    item.DateofInvoice = model.DateofInvoice;
                    item.DateofSign = model.DateofSign;
                    item.IvoiceUrl = model.IvoiceUrl;
                    item.TaxID = model.TaxID;
                    item.InvoiceNumber = model.InvoiceNumber;
                    // An existing code is kept. A new one is taken from the model or generated,
                    // and it is written back to the model so the caller sees it.
                    if (string.IsNullOrWhiteSpace(item.IvoiceCode))
                    {
                        if (string.IsNullOrWhiteSpace(model.IvoiceCode))
                            model.IvoiceCode = GetInvoiceCode(CustomerId);
                        item.IvoiceCode = model.IvoiceCode;
                    }
                    invoiceDAL.Update(item);
                    SaveChanges();
                }
                catch (BusinessException ex)
                {
                    // This returns at once, so the models after the failing one are not processed.
                    return ex.Message;
                }
                catch (Exception)
                {
                    return "Lỗi hệ thống. Vui lòng liên hệ hotline 19000000-19000001 để được hỗ trợ.";
                }
            }
            return mgrsg;
        }
        public int DemHoaDonChuaKy(int CustomerId, int BranchId = 0)
        {
            // This is the last second of the previous month, so only Status 1 invoices dated
            // before the current month are counted.
            var lastDayLastMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddSeconds(-1);
            var q = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Status == 1 && e.DateofInvoice < lastDayLastMonth);
            if (BranchId > 0)
                q = q.Where(e => e.BranchId == BranchId);
            return q.Count();
        }
        /// <summary>
        /// A branchId above 0 also limits the lookup to that branch.
        /// </summary>
        public void UpdateInvoiceDocument(long Id, string Url, int customerId, int userId, int branchId = 0, string Username = "")
        {
            var q = invoiceDAL.GetAll().Where(e => e.Id == Id && e.CustomerID == customerId);
            if (branchId > 0)
                q = q.Where(e => e.BranchId == branchId);
            var item = q.FirstOrDefault();
            item.UrlReportInvoice = Url;
            item.ModifiedBy = userId;
            item.ModifiedDate = Now;
            item.ModifiedByName = Username;
            invoiceDAL.Update(item);
            SaveChanges();
        }

        public void BuyerSignInvoice(InvoiceModel model)
        {
            var item = invoiceDAL.GetAll().Where(e => e.Id == model.Id).FirstOrDefault();
            if (item == null) throw new BusinessException("Không tìm thấy hóa đơn cần ký");
            item.SignBuyDate = model.DateofInvoice;
            item.SignBuyBy = model.CompanyName;
            item.SignXmlFileBuy = model.SignXmlFileBuy;
            item.IvoiceUrl = model.IvoiceUrl;
            invoiceDAL.Update(item);
            SaveChanges();
        }

        public List<InvoiceModel> BuyerGetMultiXML(List<long> Ids)
        {
            // The query for the ids, limited to Status above 1, is turned into text so raw SQL
            // filters can be appended.
            string query = GetInvoices(Ids).Where(e => e.Status > 1).ToString();
            // This keeps invoices that have a seller signature but no buyer signature, treating an
            // empty string the same as null for SignXmlFileBuy.
            query += "and(SignXmlFile is not null or convert(nvarchar(max),SignXmlFile) <> N'') and (SignXmlFileBuy is null or convert(nvarchar(max),SignXmlFileBuy) = N'')";
            return DatabaseFactory.Get().Database.SqlQuery<InvoiceModel>(query).ToList();
        }

        public string BuyerSignMultiInvoice(List<InvoiceModel> models)
        {
            var ids = models.Select(e => e.Id).ToArray();
            var lstInvoice = invoiceDAL.GetAll().Where(e => ids.Contains(e.Id)).ToList();
            // Ids with no stored invoice are skipped silently, because the loop runs over the
            // loaded rows.
            foreach (var item in lstInvoice)
            {
                var model = models.FirstOrDefault(e => e.Id == item.Id);
                if (item == null) throw new BusinessException("Không tìm thấy hóa đơn cần ký");
                item.SignBuyDate = model.DateofInvoice;
                item.SignBuyBy = model.CompanyName;
                item.SignXmlFileBuy = model.SignXmlFileBuy;
                item.IvoiceUrl = model.IvoiceUrl;
                invoiceDAL.Update(item);
            }
            // A single save commits the whole batch together.
            SaveChanges();
            return string.Empty;
        }

        public List<InvoiceModel> GetListSignInvoiceByGuideIds(int customerId, List<string> guideIds,int BranchId = 0)
        {
            var q = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.Status == 1);
            if (BranchId > 0)
                q = q.Where(e => e.BranchId == BranchId);
            // Only Status 1 invoices of this customer, and of the branch when given, whose GuideId
            // is in the list are passed on.
            q = q.Where(e => guideIds.Contains(e.GuideId));
            var ids = q.Select(e => e.Id).ToList();
            return GetListSignInvoice(customerId, ids, BranchId);
        }

    }
}
