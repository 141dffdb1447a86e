/*
 * Builds the tax declaration report rows for one customer, found by tax code, over a date range,
 * and returns them as one flat list. Input is checked first: the tax code must be given, the range
 * may span at most three months unless canGetAll is set, and the customer must exist and match the
 * given ProvinceId. The customer's invoices are then handled one notice at a time. Each notice's
 * rows get the template code and symbol, data from related adjusted or replaced invoices,
 * certificates taken from the signed XML, and report status codes. For customers that keep
 * invoices, unsigned invoices are first saved back to the database, so the report is not
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Data.SqlClient;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {


        #region Báo cáo tờ khai thuế
        public List<ReportTaxMaster> ReportTaxMaster(DateTime fromdate, DateTime todate, string Taxcode, string ProvinceId, bool canGetAll = false)
        {
            // Collects the rows of every notice in the order the notices are visited; an empty
            // list is returned when no notice has matching invoices.
            List<ReportTaxMaster> lResult = new List<ReportTaxMaster>();
            // A null or empty tax code is rejected before any database access; a whitespace-only
            // code passes and simply finds no customer.
            if (string.IsNullOrEmpty(Taxcode))
            {
                throw new BusinessException("Vui lòng nhập mã số thuế khách hàng");
            }
            if (!canGetAll)
            {
                // The range runs up to one millisecond before the same day-of-month three months
                // after fromdate. For example, starting on the 10th of a month, any todate before
                // the 10th three months later passes, and a todate on that later 10th is rejected.
                if (todate > fromdate.AddMonths(3).AddMilliseconds(-1))
                {
                    throw new BusinessException("Vui lòng không xuất dữ liệu quá 3 tháng");
                }
            }
            // The customer's area is checked below through its ProvinceId, the column that
            // GetListTaxCodeForTaxReport selects the area's tax codes by.
            var customer = this.customerDAL.GetAll().Where(e => e.Taxcode == Taxcode).FirstOrDefault();
            // With no customer for the tax code, no query further down can run, so the call fails
            // with a message naming the tax code.
            if (customer == null)
            {
                throw new BusinessException(string.Format("Không tìm thấy khách hàng với mã số thuế {0}", Taxcode));
            }
            // ProvinceId is compared as an exact string, so a code differing only in case or
            // spacing counts as another area.
            if (customer != null && customer.ProvinceId != ProvinceId)
            {
                throw new BusinessException("Mã số thuế này không thuộc khu vực quản lý");
            }
            // Deferred query with both bounds inclusive; it is not run here but each time it is
            // filtered by notice below.
            var lResultInDb = this.invoiceDAL.GetAll().Where(e => e.CustomerID == customer.Id && e.DateofInvoice >= fromdate && e.DateofInvoice <= todate);
            // The customer id is cast to a nullable int to compare with the template's customer
            // column; templates with no customer never match.
            var dStatus = this.invoiceTemptDAL.GetAll().Where(e => e.CustomerID == (int?)customer.Id);
            var temptIds = dStatus.Select(e => e.Id).ToList();
            var dataTempt = dStatus.Select(e => new { e.Id, e.TemptCode }).ToList();

            // The template id list is sent with the query, so only notices of this customer's own
            // templates are read.
            var noticeIssueds = this.noticeissuedDAL.GetAll().Where(e => e.CustomerId == customer.Id && temptIds.Contains(e.IvoiceTemptId)).Select(e => new { e.Id, e.IvoiceTemptId, e.Symbol }).ToList();
            // An in-memory join that gives each notice the code of its template, used later for
            // ordering and output.
            var dataNotice = noticeIssueds.Join(dataTempt, p1 => p1.IvoiceTemptId, p2 => p2.Id,
                (p1, p2) => new { p1.Id, p2.TemptCode, p1.Symbol });
            foreach (var itemNotice in dataNotice)
            {
                // A separate database query runs for each notice. The second OrderByDescending
                // replaces the first, so the list ends up in descending invoice number order, and
                // FirstOrDefault further down sees the highest number first.
                var invoices = lResultInDb.Where(e => e.NoticeissuedId == itemNotice.Id).Select(e => new ReportTaxMaster()
                {
                    InvoiceNumber = e.InvoiceNumber,
                    DateofInvoice = e.DateofInvoice,
                    CompanyTaxcode = e.CompanyTaxcode,
                    Status = e.Status,
                    TotalMoneyNoTax = e.TotalMoneyNoTax,
                    MoneyTax = e.MoneyTax,
                    TotalMoney = e.TotalMoney,
                    CompanyName = e.CompanyName,
                    CompanyAdd = e.CompanyAdd,
                    PaymentTerm = e.PaymentTerm,
                    OtherCharges = e.OtherCharges,
                    OtherTax = e.OtherTax,
                    Tax = e.Tax,
                    ContractName = e.ContractName,
                    ContentInvoiceDelete = e.ContentInvoiceDelete,
                    ServiceCharge = e.ServiceCharge,
                    ServiceTax = e.ServiceTax,
                    ServiceAmountTax = e.ServiceAmountTax,
                    TotalServiceAmount = e.TotalServiceAmount,
                    TotalAmount = e.TotalAmount,
                    NoticeissuedId = e.NoticeissuedId,
                    CreateBy = e.CreateBy,
                    Id = e.Id,
                    SignXML = e.SignXmlFile,
                    SignXMLBuy = e.SignXmlFileBuy,
                    IsChange = e.IsChange,
                    IsAdjusted = e.IsAdjusted,
                    IsConvert = e.IsConvert,
                    ExchangeRate = e.ExchangeRate,
                    MoneyCode = e.MoneyCode,
                    BuyerSignDate = e.SignBuyDate,
                    InvoiceCode = e.IvoiceCode,
                    ConvertDate = e.ConvertDate,
                    TotalAmountInWords = e.TextTotalMoney,
                    DateofSign = e.DateofSign
                }).OrderByDescending(e => e.NoticeissuedId).OrderByDescending(e => e.InvoiceNumber).ToList();

                // Notices with no invoice in the date range add nothing to the result.
                if (invoices.Count<ReportTaxMaster>() < 1)
                {
                    continue;
                }

                // When the customer keeps invoices, unsigned invoices (status 1) are written back
                // to the database as status 5. This only happens if the notice has at least one
                // invoice in a status other than 5 and 6. The reported list is not re-read
                // afterwards; the rows are changed in place.
                if (CGlobal.ToInt(customer.IsKeepInvocie) == 1)
                {
                    // Hóa đơn hạch toán bù trừ hóa đơn mới nhất của từng ký hiệu Không ký
                    var LastInvoiceInList = invoices.FirstOrDefault(e => e.Status != 5 && e.Status != 6);

                    // If every invoice of the notice has status 5 or 6, the whole notice is left
                    // out of the report, not only the update step.
                    if (LastInvoiceInList == null)
                    {
                        continue;
                    }

                    // Status 1 rows are gathered before any change, so rows already at 5 are not
                    // rewritten.
                    var notSignedInvoices = invoices.Where(e => e.Status == 1).ToList();
                    if (notSignedInvoices != null && notSignedInvoices.Count > 0)
                    {
                        foreach (ReportTaxMaster notSignedInvoice in notSignedInvoices)
                        {
                            Einvoince.DAL.tblIvoice tblIvoice;
                            // The tracked entity is read again by id, since the report rows are
                            // plain projections that the data layer cannot update.
                            var curInv = this.invoiceDAL.GetAll().Where(e => e.Id == notSignedInvoice.Id).FirstOrDefault();
                            tblIvoice = curInv;
                            if (string.IsNullOrWhiteSpace(tblIvoice.IvoiceCode))
                            {
                                // A missing invoice code gets a new one from GetInvoiceCode, and
                                // the chained assignment stores it on both the entity and the
                                // report row.
                                notSignedInvoice.InvoiceCode = tblIvoice.IvoiceCode = GetInvoiceCode();
                            }
                            notSignedInvoice.Status = tblIvoice.Status = 5;
                            // The sign date is set to the invoice date, the same value written to
                            // the database.
                            notSignedInvoice.DateofSign = tblIvoice.DateofSign = tblIvoice.DateofInvoice;

                            this.invoiceDAL.Update(tblIvoice);
                        }
                        // All updates for this notice are saved in one call, after the loop, so no
                        // save happens when there is nothing to update.
                        base.SaveChanges();
                    }
                }

                // The join with dataNotice adds TemptCode and Symbol. Rows whose CompanyTaxcode
                // does not start with the customer's tax code are dropped. DateofSign is copied
                // too; the ProcessedDate values set below come from this field.
                var lstFilterInvoice = (from i in invoices
                                        join itn in dataNotice
                                        on i.NoticeissuedId equals itn.Id
                                        where i.CompanyTaxcode != null && i.CompanyTaxcode.StartsWith(customer.Taxcode)
                                        select new ReportTaxMaster()
                                        {
                                            InvoiceNumber = i.InvoiceNumber,
                                            DateofInvoice = i.DateofInvoice,
                                            CompanyTaxcode = i.CompanyTaxcode,
                                            Status = i.Status,
                                            TotalMoneyNoTax = i.TotalMoneyNoTax,
                                            MoneyTax = i.MoneyTax,
                                            TotalMoney = i.TotalMoney,
                                            CompanyName = i.CompanyName,
                                            CompanyAdd = i.CompanyAdd,
                                            PaymentTerm = i.PaymentTerm,
                                            OtherCharges = i.OtherCharges,
                                            OtherTax = i.OtherTax,
                                            Tax = i.Tax,
                                            ContractName = i.ContractName,
                                            ContentInvoiceDelete = i.ContentInvoiceDelete,
                                            ServiceCharge = i.ServiceCharge,
                                            ServiceTax = i.ServiceTax,
                                            ServiceAmountTax = i.ServiceAmountTax,
                                            TotalServiceAmount = i.TotalServiceAmount,
                                            TotalAmount = i.TotalAmount,
                                            NoticeissuedId = i.NoticeissuedId,
                                            CreateBy = i.CreateBy,
                                            Id = i.Id,
                                            SignXML = i.SignXML,
                                            SignXMLBuy = i.SignXMLBuy,
                                            IsChange = i.IsChange,
                                            IsAdjusted = i.IsAdjusted,
                                            IsConvert = i.IsConvert,
                                            ExchangeRate = i.ExchangeRate,
                                            MoneyCode = i.MoneyCode,
                                            BuyerSignDate = i.BuyerSignDate,
                                            InvoiceCode = i.InvoiceCode,
                                            ConvertDate = i.ConvertDate,
                                            TotalAmountInWords = i.TotalAmountInWords,
                                            DateofSign = i.DateofSign,
                                            TemptCode = itn.TemptCode,
                                            Symbol = itn.Symbol
                                        }).OrderBy(e => e.TemptCode).ThenBy(e => e.Symbol).ThenBy(e => e.InvoiceNumber).ToList();

                // Only status 3 and 4 rows without a conversion date get related adjusted or
                // replaced invoice data looked up.
                var lstAdjReplByNotReady = lstFilterInvoice.Where(e => (e.Status == 3 || e.Status == 4) && e.ConvertDate == null).ToList();
                if (lstAdjReplByNotReady != null && lstAdjReplByNotReady.Count > 0)
                {
                    var _idList = new List<Domain.AdjustedInvoiceModel>();
                    var _replacedList = new List<Domain.ReplacedInvoiceModel>();
                    var list = lstAdjReplByNotReady.Select(i => i.Id).ToList();
                    int itemPerRq = 500;
                    // Ids are sent in pages of at most 500 to cap the parameters per query. For
                    // example, 1201 ids give 1201 / 500 = 2, with remainder 201, so pageCount
                    // becomes 3.
                    var pageCount = list.Count / itemPerRq;
                    if (list.Count % itemPerRq > 0)
                    {
                        pageCount = pageCount + 1;
                    }

                    for (var k = 0; k < pageCount; k++)
                    {
                        // The ids are sorted the same way on every pass, so Skip and Take give
                        // consecutive, non-overlapping pages.
                        var IdInList = list.OrderBy(e => e).Skip(k * itemPerRq).Take(itemPerRq).ToArray();
                        // Builds the placeholder list, for example "@invId0,@invId1,@invId2" for
                        // three ids; each name is used in both IN lists of the query.
                        var idListString = string.Join(",", IdInList.Select((id, idx) => "@invId" + idx));
                        // The SQL text produced from the LINQ query, which already filters out
                        // status 3 links, gets the id condition appended. A row matches when
                        // either side of the link is in the page.
                        var adjustedInvoiceGetIdList = adjustedInvoiceDAL.GetAll().Where(e => e.Status != 3).Select(e => new Domain.AdjustedInvoiceModel()
                        {
                            InvoiceId = e.InvoiceId,
                            AdjustedInvoiceId = e.AdjustedInvoiceId
                        }).ToString() + " and (invoiceId in (" + idListString + ")or AdjustedInvoiceId in (" + idListString + "))";

                        var replaceInvoiceGetIdList = replacedInvoiceDAL.GetAll().Where(e => e.Status != 3).Select(e => new Domain.ReplacedInvoiceModel()
                        {
                            InvoiceId = e.InvoiceId,
                            ReplaceInvoiceId = e.ReplaceInvoiceId
                        }).ToString() + " and (invoiceId in (" + idListString + ")or ReplaceInvoiceId in (" + idListString + "))";
                        // A new set of SqlParameter objects is built for each query, because one
                        // parameter object cannot be attached to two commands.
                        var dataAdjusted = ((DbContext)DatabaseFactory.Get())
                        .Database.SqlQuery<Domain.AdjustedInvoiceModel>(adjustedInvoiceGetIdList, IdInList.Select((id, idx) => new SqlParameter("@invId" + idx, id)).ToArray())
                        .ToList();
                        var dataReplaced = ((DbContext)DatabaseFactory.Get())
                        .Database.SqlQuery<Domain.ReplacedInvoiceModel>(replaceInvoiceGetIdList, IdInList.Select((id, idx) => new SqlParameter("@invId" + idx, id)).ToArray())
                        .ToList();
                        _idList.AddRange(dataAdjusted);
                        _replacedList.AddRange(dataReplaced);
                    }

                    if (_idList != null && _idList.Count > 0)
                    {
                        // Both sides of every link are gathered so that any invoice missing from
                        // the report list can be read in one query.
                        var _idListAddIds = new List<long>();
                        _idListAddIds.AddRange(_idList.Select(e => e.InvoiceId).ToList());
                        _idListAddIds.AddRange(_idList.Select(e => e.AdjustedInvoiceId).ToList());
                        var _IdNotInList = _idListAddIds.Where(i => !lstFilterInvoice.Any(e => e.Id == i)).ToList();
                        var invoicesNotInList = this.invoiceDAL.GetAll().Where(e => _IdNotInList.Contains(e.Id)).Select(e => new
                        {
                            e.Id,
                            e.IvoiceCode,
                            e.DateofSign
                        }).ToList();
                        // For each link, the adjusting invoice gets the code and sign date of the
                        // invoice it adjusts. The value comes from the list when the invoice is
                        // there, otherwise from the rows read above. A link whose adjusting
                        // invoice is not in the list is skipped.
                        foreach (var item in _idList)
                        {
                            // In each link, the invoice that did the adjusting is found through
                            // AdjustedInvoiceId, and the invoice it adjusted through InvoiceId.
                            var adjusted = lstFilterInvoice.FirstOrDefault(i => i.Id == item.InvoiceId);
                            var adjusting = lstFilterInvoice.FirstOrDefault(i => i.Id == item.AdjustedInvoiceId);
                            if (adjusting == null)
                            {
                                continue;
                            }
                            if (adjusted == null)
                            {
                                var relatedInvoice = invoicesNotInList.FirstOrDefault(i => i.Id == item.InvoiceId);
                                adjusting.ProcessedInvoiceCode = relatedInvoice.IvoiceCode;
                                adjusting.ProcessedDate = relatedInvoice.DateofSign;
                                continue;
                            }
                            adjusting.ProcessedInvoiceCode = adjusted.InvoiceCode;
                            adjusting.ProcessedDate = adjusted.DateofSign;
                        }
                    }

                    if (_replacedList != null && _replacedList.Count > 0)
                    {
                        // Same steps as for adjusted invoices, applied to replacement links: the
                        // replacing invoice receives the code and sign date of the invoice it
                        // replaced.
                        var _replacedListAddIds = new List<long>();
                        _replacedListAddIds.AddRange(_replacedList.Select(e => e.InvoiceId).ToList());
                        _replacedListAddIds.AddRange(_replacedList.Select(e => e.ReplaceInvoiceId).ToList());
                        var _IdNotInList = _replacedListAddIds.Where(i => !lstFilterInvoice.Any(e => e.Id == i)).ToList();
                        var invoicesNotInList = this.invoiceDAL.GetAll().Where(e => _IdNotInList.Contains(e.Id)).Select(e => new
                        {
                            e.Id,
                            e.IvoiceCode,
                            e.DateofSign
                        }).ToList();
                        // As with adjustments, a link whose replacing invoice is not in the list
                        // is skipped, and values for a replaced invoice outside the list come from
                        // the rows read just above.
                        foreach (var item in _replacedList)
                        {
                            var replaced = lstFilterInvoice.FirstOrDefault(i => i.Id == item.InvoiceId);
                            var replacing = lstFilterInvoice.FirstOrDefault(i => i.Id == item.ReplaceInvoiceId);
                            if (replacing == null)
                            {
                                continue;
                            }
                            if (replaced == null)
                            {
                                var relatedInvoice = invoicesNotInList.FirstOrDefault(i => i.Id == item.InvoiceId);
                                replacing.ProcessedInvoiceCode = relatedInvoice.IvoiceCode;
                                replacing.ProcessedDate = relatedInvoice.DateofSign;
                                continue;
                            }
                            replacing.ProcessedInvoiceCode = replaced.InvoiceCode;
                            replacing.ProcessedDate = replaced.DateofSign;
                        }
                    }
                }


                // Database statuses are mapped to report codes. For example, 5 becomes 1, 6 with
                // IsChange 1 becomes 2, 3 with IsAdjusted 1 stays 3, and 7 becomes 4. Every other
                // case becomes 0, including 1, 4, and 6 or 3 without the flag.
                foreach (var invoice in lstFilterInvoice)
                {
                    //Cập nhật trạng thái
                    if (invoice.Status == 5)
                    {
                        invoice.Status = 1;
                    }
                    //khac 5
                    else if (invoice.Status == 6 && invoice.IsChange != null && invoice.IsChange == 1)
                    {
                        invoice.Status = 2;
                    }
                    else if (invoice.Status == 3 && invoice.IsAdjusted != null && invoice.IsAdjusted == 1)
                    {
                        invoice.Status = 3;
                    }
                    else if (invoice.Status == 7)
                    {
                        invoice.Status = 4;
                    }
                    else
                    {
                        invoice.Status = 0;
                    }

                    //update lại trạng thái chuyển đổi sang giấy
                    if (invoice.IsConvert != null && invoice.IsConvert == 1)
                    {
                        // A null or any value other than 1 is normalised to 0, so the report holds
                        // only 0 or 1.
                        invoice.IsConvert = 1;
                    }
                    else
                    {
                        invoice.IsConvert = 0;
                    }

                    // The match ignores case and surrounding spaces, so " vnd " also clears the
                    // exchange rate.
                    if (invoice.MoneyCode.Trim().ToUpper() == "VND")
                    {
                        invoice.ExchangeRate = null;
                    }

                    if (!string.IsNullOrWhiteSpace(invoice.SignXMLBuy))
                    {
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        // With no resolver, the parser does not fetch external DTDs or entities
                        // named in the stored XML.
                        doc.XmlResolver = null;
                        doc.LoadXml(invoice.SignXMLBuy);
                        System.Xml.XmlNodeList nodeList = doc.GetElementsByTagName("X509Certificate");
                        // In buyer-signed XML with two certificate elements, the first is taken as
                        // the seller's and the second as the buyer's. With one element, the
                        // seller's is read from the seller-signed XML. Any other count leaves both
                        // fields as they were.
                        if (nodeList.Count == 2)
                        {
                            invoice.SellerCertificate = nodeList[0].InnerText;
                            invoice.BuyerCertificate = nodeList[1].InnerText;
                        }
                        else if (nodeList.Count == 1)
                        {
                            invoice.SellerCertificate = ExtractStringBetween2String(invoice.SignXML, "<X509Certificate>", "</X509Certificate>");
                            invoice.BuyerCertificate = string.Empty;
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(invoice.SignXML))
                    {
                        // Invoices signed only by the seller get the certificate text cut from the
                        // raw XML string, with an empty buyer certificate.
                        invoice.SellerCertificate = ExtractStringBetween2String(invoice.SignXML, "<X509Certificate>", "</X509Certificate>");
                        invoice.BuyerCertificate = string.Empty;
                    }
                    else
                    {
                        var relatedInvoice = lstFilterInvoice.FirstOrDefault(i => i.Id == invoice.Id);
                        invoice.SellerCertificate = ExtractStringBetween2String(relatedInvoice.SignXML, "<X509Certificate>", "</X509Certificate>");
                        invoice.BuyerCertificate = string.Empty;
                    }

                }

                // Rows of this notice are appended ordered by template code, symbol and invoice
                // number.
                lResult.AddRange(lstFilterInvoice);
            }
            return lResult;
        }
        #endregion
    }
}
