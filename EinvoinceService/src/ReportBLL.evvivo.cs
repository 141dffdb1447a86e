/*
 * Builds a tax report request for customers whose tax code starts with "26", optionally narrowed
 * to one tax code, covering invoices dated or modified inside the given range. It also writes to
 * the database along the way: for customers with IsKeepInvocie set, each status-0 invoice gets a
 * code if it has none, status 5 and a sign date. For other customers, status-0 invoices are
 * dropped from the report. The remaining invoices are joined to their notice and template data,
 * mapped to HDon objects, and given their detail lines and any adjustment or replacement
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using System.Data;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.PT;
using PT = Einvoince.Domain.PT;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        public PT.Request GetEvviVoTaxReport(DateTime fromdate, DateTime todate, string Taxcode = "")
        {
            PT.Request request = new PT.Request();
            List<tblIvoice> tblInvoices = new List<tblIvoice>();

            // Only customers with this prefix are candidates, and an optional Taxcode filter
            // narrows them further; an empty or null Taxcode keeps the whole prefix set.
            var tblCustomers = customerDAL.GetAll().Where(e => e.Taxcode.StartsWith("26"));

            if (!string.IsNullOrEmpty(Taxcode))
            {
                tblCustomers = tblCustomers.Where(e => e.Taxcode == Taxcode);
            }

            var customers = tblCustomers.ToList();
            var customerIds = customers.Select(e => e.Id).ToArray();

            // With no matching customer the method throws rather than returning an empty request.
            if (customerIds.Count() < 1)
            {
                throw new BusinessException("Không tìm thấy khách hàng thuộc khu vực");
            }

            var tblInvoiceQuery = invoiceDAL.GetAll();

            // The template rows of the selected customers give two id sets: template ids, which
            // limit the notices, and customer template ids, which supply the Type and InvoiceType
            // values.
            var todoTempts = invoiceTemptDAL.GetAll()
                .Where(e => customerIds.Contains(e.CustomerID ?? 0));
            var temptIds = todoTempts.Select(e => e.Id).ToList();
            var custemptIds = todoTempts.Select(e => e.CusivoiceTemptId).Distinct().ToList();

            var tempts = todoTempts.ToList();
            var custempts = cusInvoiceTemptDAL.GetAll().Where(e => custemptIds.Contains(e.Id)).ToList();
            var todoNotices = noticeissuedDAL.GetAll()
                .Where(e => customerIds.Contains(e.CustomerId) && temptIds.Contains(e.IvoiceTemptId));
            var noticeIds = todoNotices.Select(e => e.Id).ToList();


            // The anonymous notice projection is materialised once, but the joins run over
            // in-memory lists each time notices is enumerated, both in the loop below and in the
            // final join. Each row carries the symbol, template code, seller name, tax code and
            // address, and the two invoice type numbers.
            var notices = from notice in todoNotices.Select(e => new { e.Id, e.IvoiceTemptId, e.Symbol, e.CustomerId }).ToList()
                       join tempt in tempts on notice.IvoiceTemptId equals tempt.Id
                       join custempt in custempts on tempt.CusivoiceTemptId equals custempt.Id
                       select new { notice.Id, symbol = notice.Symbol, temptcode = tempt.TemptCode, notice.CustomerId, SellerCompanyName = tempt.Name, SellerTaxCode = tempt.Taxcode, SellerCompanyAddress = tempt.Address, InvoiceTypeType = Convert.ToInt32(custempt.Type), InvoiceType = Convert.ToInt32(custempt.InvoiceType) };

            tblInvoiceQuery = tblInvoiceQuery.Where(e => customerIds.Contains(e.CustomerID));
            // An invoice qualifies if either its invoice date or its modified date falls inside
            // the range. Both ends are inclusive, so an invoice dated before the range but
            // modified inside it is still reported.
            tblInvoiceQuery = tblInvoiceQuery.Where(e => (e.DateofInvoice >= fromdate && e.DateofInvoice <= todate) || (e.ModifiedDate >= fromdate && e.ModifiedDate <= todate));

            tblInvoices = tblInvoiceQuery.ToList();
            // When no invoice matches, the method returns null, not a request with an empty HDon
            // list.
            if (tblInvoices.Count < 1)
            {
                return null;
            }

            // Each notice is handled on its own. The branch below runs only when at least one
            // loaded invoice belongs to the notice, and the customer's IsKeepInvocie flag decides
            // whether its unsigned invoices are finalised or removed.
            foreach (var notice in notices)
            {
                var cus = customers.FirstOrDefault(e => e.Id == notice.CustomerId);
                var LastInvoiceInList = tblInvoices.Where(e => e.NoticeissuedId == notice.Id).OrderByDescending(e => e.InvoiceNumber).FirstOrDefault();

                if (LastInvoiceInList != null)
                {
                    var ListInvoice = tblInvoices.Where(e => e.NoticeissuedId == notice.Id).OrderBy(e => e.InvoiceNumber).ToList();
                    if (ListInvoice.Count >= 1)
                    {
                        #region customer keep invoice
                        if (Convert.ToInt32(cus.IsKeepInvocie) == 1)
                        {
                            var notSignedInvoices = tblInvoices.Where(e => e.NoticeissuedId == notice.Id && e.Status == 0).ToList();
                            if (notSignedInvoices != null && notSignedInvoices.Count > 0)
                            {
                                var todoNotSigned = tblInvoices.Where(e => e.NoticeissuedId == notice.Id && e.Status == 0).ToList();
                                foreach (var notSignedInvoice in todoNotSigned)
                                {
                                    // The invoice is reloaded from the DAL so the database row can
                                    // be updated. The in-memory copy in tblInvoices is changed in
                                    // step, so the report shows the new code, status and sign
                                    // date.
                                    var invoice = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == notSignedInvoice.Id);
                                    if (string.IsNullOrWhiteSpace(invoice.IvoiceCode))
                                    {
                                        // A code is only generated when the stored code is blank,
                                        // so invoices that already have a code keep it.
                                        invoice.IvoiceCode = notSignedInvoice.InvoiceCode = GetInvoiceCode();
                                    }
                                    notSignedInvoice.Status = invoice.Status = 5;
                                    // The sign date is set to the invoice's own date, not the
                                    // current time.
                                    notSignedInvoice.DateofSign = invoice.DateofSign = invoice.DateofInvoice;

                                    invoiceDAL.Update(invoice);
                                }

                                // Changes are saved once per notice, after all of that notice's
                                // status-0 invoices have been updated.
                                SaveChanges();
                            }
                        }
                        #endregion
                        #region customer not keep invoice
                        else
                        {
                            var unSignedInvoicesByNotice = tblInvoices.Where(e => e.NoticeissuedId == notice.Id && e.Status == 0).ToList();
                            var listIdNotSignedByNotice = unSignedInvoicesByNotice.Select(e => e.Id).ToArray();
                            if (listIdNotSignedByNotice.Count() > 0)
                            {
                                // For customers without the keep flag, status-0 invoices of this
                                // notice are removed from tblInvoices, so they appear in neither
                                // the HDon list nor the detail and adjustment lookups.
                                tblInvoices = tblInvoices.Where(e => !listIdNotSignedByNotice.Contains(e.Id)).ToList();
                            }                            
                        }
                        #endregion
                    }
                }
            }

            // This is an inner join on NoticeissuedId, so an invoice whose notice is not among the
            // selected customers' notices is dropped. Each invoice is copied into a new tblIvoice
            // with the template code, symbol, seller data and invoice types from its notice filled
            // in.
            tblInvoices = tblInvoices
                .Join(notices,
                    e => e.NoticeissuedId,
                    notice => notice.Id,
                    (e, notice) => new tblIvoice
                    {
                        Id = e.Id,
                        CreateBy = e.CreateBy,
                        CreateDate = e.CreateDate,
                        ModifiedBy = e.ModifiedBy,
                        ModifiedDate = e.ModifiedDate,
                        Status = e.Status,
                        Tax = e.Tax,
                        TotalMoney = e.TotalMoney,
                        CustomerID = e.CustomerID,
                        AccBank = e.AccBank,
                        AdjustedDate = e.AdjustedDate,
                        Amount0 = e.Amount0,
                        Amount10 = e.Amount10,
                        Amount5 = e.Amount5,
                        AmountNo = e.AmountNo,
                        AmountNoTax = e.AmountNoTax,
                        AmountNoTax0 = e.AmountNoTax0,
                        AmountNoTax10 = e.AmountNoTax10,
                        AmountNoTax5 = e.AmountNoTax5,
                        AmountTax10 = e.AmountTax10,
                        AmountTax5 = e.AmountTax5,
                        AuthorisedCollection = e.AuthorisedCollection,
                        Bank = e.Bank,
                        BranchId = e.BranchId,
                        ChangeDate = e.ChangeDate,
                        CompanyAdd = e.CompanyAdd,
                        CompanyName = e.CompanyName,
                        CompanyTaxcode = e.CompanyTaxcode,
                        ContentInvoiceDelete = e.ContentInvoiceDelete,
                        ContractName = e.ContractName,
                        ConvertDate = e.ConvertDate,
                        DateofInvoice = e.DateofInvoice,
                        DateofSign = e.DateofSign,
                        Email = e.Email,
                        ExchangeRate = e.ExchangeRate,
                        Fax = e.Fax,
                        GuideCode = e.GuideCode,
                        GuideId = e.GuideId,
                        InvoiceNumber = e.InvoiceNumber,
                        IsAdjusted = e.IsAdjusted,
                        IsChange = e.IsChange,
                        IsConvert = e.IsConvert,
                        IvoiceAdjustedId = e.IvoiceAdjustedId,
                        IvoiceChangeId = e.IvoiceChangeId,
                        IvoiceCode = e.IvoiceCode,
                        IvoiceUrl = e.IvoiceUrl,
                        MoneyCode = e.MoneyCode,
                        MoneyTax = e.MoneyTax,
                        Notes = e.Notes,
                        NoticeissuedId = e.NoticeissuedId,
                        OtherCharges = e.OtherCharges,
                        OtherTax = e.OtherTax,
                        PaymentTerm = e.PaymentTerm,
                        Phone = e.Phone,
                        ServiceAmountTax = e.ServiceAmountTax,
                        ServiceCharge = e.ServiceCharge,
                        ServiceTax = e.ServiceTax,
                        SignBuyBy = e.SignBuyBy,
                        SignBuyDate = e.SignBuyDate,
                        SignXmlFile = e.SignXmlFile,
                        SignXmlFileBuy = e.SignXmlFileBuy,
                        TextTotalMoney = e.TextTotalMoney,
                        TotalAmount = e.TotalAmount,
                        TotalMoneyNoTax = e.TotalMoneyNoTax,
                        TotalServiceAmount = e.TotalServiceAmount,
                        UrlAdjustedInvoice = e.UrlAdjustedInvoice,
                        UrlInvoiceDelete = e.UrlInvoiceDelete,
                        CompanyId = e.CompanyId,
                        Duration = e.Duration,
                        ReferenceNumber = e.ReferenceNumber,
                        Warehouse = e.Warehouse,
                        TextTotalMoneyEn = e.TextTotalMoneyEn,
                        Discount = e.Discount,
                        TotalMoneyAfterDiscount = e.TotalMoneyAfterDiscount,
                        TemptCode = notice.temptcode,
                        Symbol = notice.symbol,
                        SellerCompanyName = notice.SellerCompanyName,
                        SellerTaxCode = notice.SellerTaxCode,
                        SellerCompanyAddress = notice.SellerCompanyAddress,
                        InvoiceType = notice.InvoiceType,
                        InvoiceTypeType = notice.InvoiceTypeType
                    }).ToList();


            // The mapping configuration decides how tblIvoice fields become HDon fields. Below,
            // HDon.MHDon is matched against detail IvoiceId values and against the invoice ids of
            // adjustment and replacement rows.
            var HDons = mapper.Map<List<tblIvoice>, List<PT.HDon>>(tblInvoices);

            var invoiceIds = tblInvoices.Select(e => e.Id).ToArray();
            // This is the number of 500-id batches, rounded up. For example, 1,234 ids give 1234 /
            // 500 = 2 with remainder 234, so listRun becomes 3 and the batches cover ids 0–499,
            // 500–999 and 1000–1233.
            int listRun = invoiceIds.Count() / 500;
            if (invoiceIds.Count() % 500 > 0)
                listRun++;

            List<tblIvoiceDetail> invoiceDetails = new List<tblIvoiceDetail>();

            for (int i = 0; i < listRun; i++)
            {
                int begin = i * 500;
                int take = 500;
                // The ids are sorted before Skip and Take, so the batches follow ascending id
                // order and do not overlap.
                var listInvoiceId = invoiceIds.OrderBy(e => e).Skip(begin).Take(take).ToArray();
                string listIdJoined = string.Join(",", listInvoiceId);
                // The SQL text of the detail query is taken and an IN filter on the batch's
                // numeric ids is appended. The result is then run as a raw query through the
                // database context.
                var todoQuery = invoiceDetailDAL.GetAll().ToString();
                todoQuery += " where ivoiceId in (" + listIdJoined + ")";
                List<tblIvoiceDetail> todoDetails = new List<tblIvoiceDetail>();
                todoDetails = DatabaseFactory.Get().Database.SqlQuery<tblIvoiceDetail>(todoQuery).ToList();
                invoiceDetails.AddRange(todoDetails);
            }

            var adjustedInvoices = new List<tblAdjustedInvoice>();
            var replacedInvoices = new List<tblInvoiceReplace>();

            // The guard checks IsAdjusted, while the id lists use IvoiceAdjustedId. An adjustment
            // row is loaded when it points at one of these invoices as the original (InvoiceId),
            // or as the adjusting invoice with a status other than 3.
            if (tblInvoices.Any(e => e.IsAdjusted > 0))
            {
                var AdjustedIds = tblInvoices.Where(e => e.IvoiceAdjustedId > 0).Select(e => e.IvoiceAdjustedId).Distinct().ToArray();
                var AdjustIds = tblInvoices.Where(e => e.IvoiceAdjustedId > 0).Select(e => e.Id).Distinct().ToArray();
                adjustedInvoices = adjustedInvoiceDAL.GetAll().Where(e => AdjustedIds.Contains(e.InvoiceId) || (AdjustIds.Contains(e.AdjustedInvoiceId) && e.Status != 3)).ToList();
            }

            // Replacements are loaded the same way: by the replaced invoice id, or by the
            // replacing invoice id with a status other than 3.
            if (tblInvoices.Any(e => e.IsChange > 0))
            {
                var ReplacedIds = tblInvoices.Where(e => e.IvoiceChangeId > 0).Select(e => e.IvoiceChangeId).Distinct().ToArray();
                var ReplaceIds = tblInvoices.Where(e => e.IvoiceChangeId > 0).Select(e => e.Id).Distinct().ToArray();
                replacedInvoices = replacedInvoiceDAL.GetAll().Where(e => ReplacedIds.Contains(e.InvoiceId) || (ReplaceIds.Contains(e.ReplaceInvoiceId) && e.Status != 3)).ToList();
            }

            foreach (var HDon in HDons)
            {
                // Detail lines are attached by matching IvoiceId to MHDon. An invoice with no
                // details gets an empty list after mapping.
                var HHDVus = invoiceDetails.Where(e => e.IvoiceId == HDon.MHDon).ToList();
                var HHDVu = mapper.Map<List<tblIvoiceDetail>, List<PT.HHDVu>>(HHDVus);
                HDon.HHDVu = HHDVu;

                // A row is matched whichever side of the pair this invoice is on, and only the
                // first match is used. If both an adjustment and a replacement match, the
                // adjustment wins because of the else-if below.
                var AdjustedInvoice = adjustedInvoices.FirstOrDefault(e => e.InvoiceId == HDon.MHDon || HDon.MHDon == e.AdjustedInvoiceId);
                var ReplacedInvoice = replacedInvoices.FirstOrDefault(e => e.InvoiceId == HDon.MHDon || HDon.MHDon == e.ReplaceInvoiceId);

                if (AdjustedInvoice != null)
                {
                    HDon.LDXLy = AdjustedInvoice.AdjustedContent;
                    // MHDSXLy is set to the other invoice in the pair. If this invoice is the
                    // pair's InvoiceId, it takes AdjustedInvoiceId; otherwise it takes InvoiceId.
                    HDon.MHDSXLy = AdjustedInvoice.InvoiceId == HDon.MHDon ? AdjustedInvoice.AdjustedInvoiceId : AdjustedInvoice.InvoiceId;
                    var InvoiceAdjusted = tblInvoices.FirstOrDefault(e => e.Id == HDon.MHDSXLy);
                    if (InvoiceAdjusted == null)
                    {
                        // The related invoice may be outside the report's date range or customer
                        // set, so the DAL is queried when it is not in tblInvoices.
                        InvoiceAdjusted = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == HDon.MHDSXLy);
                    }
                    // The related invoice's date is written as day/month/four-digit year.
                    HDon.NHDSXLy = string.Format("{0:dd/MM/yyyy}", InvoiceAdjusted.DateofInvoice);
                }
                else if (ReplacedInvoice != null)
                {
                    HDon.LDXLy = ReplacedInvoice.ReplaceContent;
                    // The same direction rule applies to replacements: MHDSXLy becomes whichever
                    // id of the pair is not this invoice.
                    HDon.MHDSXLy = ReplacedInvoice.InvoiceId == HDon.MHDon ? ReplacedInvoice.ReplaceInvoiceId : ReplacedInvoice.InvoiceId;
                    var InvoiceAdjusted = tblInvoices.FirstOrDefault(e => e.Id == HDon.MHDSXLy);
                    if (InvoiceAdjusted == null)
                    {
                        InvoiceAdjusted = invoiceDAL.GetAll().FirstOrDefault(e => e.Id == HDon.MHDSXLy);
                    }
                    HDon.NHDSXLy = string.Format("{0:dd/MM/yyyy}", InvoiceAdjusted.DateofInvoice);
                }
            }

            // The request carries only the HDon list built here; no other request field is set in
            // this method.
            request.HDon = HDons;
            return request;

        }
    }
}
