/*
 * Two operations on declarations and the invoices tied to them. UpdateStatusDeclarationResult
 * finds a declaration through the message whose MTDGoc equals the given reference and applies a
 * result to it. When the new status is 4, it also marks the customer's other status-4 declarations
 * with a cancelled status and moves their open notices onto this declaration, all in one
 * SaveChanges. GetDataFor400Invoice selects a customer's official invoices under matching notices
 * and drops those already in waiting 400 declarations. It maps each remaining invoice to a
 * Declaration400DetailModel, adds related-invoice and 300-notice details, and sorts the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Einvoince.DAL;
using AutoMapper;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        /// <summary>
        /// Applies a result, identified by MTDTChieu and Code, to one declaration and persists it
        /// only when the declaration's current status still allows that code.
        /// </summary>
        public void UpdateStatusDeclarationResult(string MTDTChieu = "", int THop = 0, DateTime? TGNhan = null, string MTa = "", string XML = "", int Code = 0, string MCCQT = null)
        {
            // The reply reference is matched against the message's MTDGoc; with the default empty
            // string only a message whose MTDGoc is empty would match.
            Message message = _messageDAL.GetAll().FirstOrDefault(e => e.MTDGoc == MTDTChieu);
            if (message == null)
            {
                throw new BusinessException("Không tìm thấy thông điệp gốc");
            }
            // int.Parse throws if ObjID is not an integer, so a malformed message fails here
            // before any declaration is touched.
            var Id = int.Parse(message.ObjID);
            var query = declarationDAL.GetAll();
            Declaration declare = query.FirstOrDefault(e => e.Id == Id);
            if (declare == null)
            {
                throw new BusinessException("Không tìm thấy tờ khai");
            }
            // Code 102 is applied only while Status is below 2, and Code 103 only while it is
            // below 4; for example, Code 102 on a declaration at Status 3 changes nothing and
            // saves nothing.
            if ((Code == 102 && declare.Status < 2)  || (Code == 103 && declare.Status < 4))
            {
                // The new status is THop as given, unvalidated, and DateStatusDK, MTLoi and MCCQT
                // are overwritten even when their arguments are null or empty.
                declare.Status = THop;
                declare.DateStatusDK = TGNhan;
                declare.MTLoi = MTa;
                declare.MCCQT = MCCQT;
                // A blank XML argument keeps the stored XML rather than clearing it.
                if (!string.IsNullOrWhiteSpace(XML))
                {
                    declare.XML = XML;
                }

                declarationDAL.Update(declare);
                if (THop == 4)
                {
                    // The same query object is run again, so it sees all the customer's
                    // declarations; the current one is excluded by Id because it may already carry
                    // Status 4.
                    var declarationPrevDK = query.Where(e => e.Id != declare.Id && e.CustomerId == declare.CustomerId && e.Status == 4).ToList();
                    if (declarationPrevDK.Count > 0)
                    {
                        var prevDeclareIds = declarationPrevDK.Select(e => e.Id).ToArray();
                        // A null DeclarationId is compared as 0, so notices without a declaration
                        // are not picked up. The notice list is read before the loop below changes
                        // the declarations' statuses.
                        var notEndTbao = noticeDAL.GetAll().Where(e => e.Status == (int)TBaoStatus.HavingDeclare && prevDeclareIds.Contains(e.DeclarationId ?? 0)).ToList();
                        foreach (var item in declarationPrevDK)
                        {
                            item.Status = (int)DeclareStatus.DecalareSuccessAlreadCancel;
                            declarationDAL.Update(item);
                        }

                        // Each open notice of a replaced declaration now points at this
                        // declaration and takes the new MCCQT.
                        foreach (var item in notEndTbao)
                        {
                            item.DeclarationId = declare.Id;
                            item.MCCQT = MCCQT;
                            noticeDAL.Update(item);
                        }

                    }
                }
                // A single save covers the declaration, the cancelled ones and the moved notices,
                // and runs only inside the status guard.
                SaveChanges();
            }


        }

        /// <summary>
        /// Builds the rows for a 400 declaration from a customer's invoices. NoticeId 0 means every
        /// matching notice, FDate and TDate are optional inclusive bounds, and isFromMTT selects
        /// invoices with CMTMTTien equal to 1 or all the others.
        /// </summary>
        public List<Declaration400DetailModel> GetDataFor400Invoice(int CustomerId, String LKDLieu, DateTime? FDate = null, DateTime? TDate = null, int NoticeId = 0, bool isFromMTT = false)
        {
            var _Declarations = new List<Declaration400DetailModel>();
            #region Get notice data
            // Notices are limited to the customer, the given LKDLieu, the XTNgay reporting form
            // and LHHoa 9; only their Ids are kept and used below.
            var _itblNoticeissuedQuery = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.LKDLieu == LKDLieu && e.SendInvoiceType == (int)HinhThucBaoCao.XTNgay && e.LHHoa == 9);
            if (NoticeId > 0)
            {
                _itblNoticeissuedQuery = _itblNoticeissuedQuery.Where(e => e.Id == NoticeId);
            }
            var arrNoticeId = _itblNoticeissuedQuery.Select(e => e.Id).ToArray();

            #endregion
            #region Get invoice
            // Only official, non-IsTH invoices in one of the listed statuses and issued under one
            // of the selected notices are kept.
            var _itblIvoiceQuery = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && (e.Status == (int)SystemInvoiceStatus.Using || e.Status == (int)SystemInvoiceStatus.Cancel || e.Status == (int)SystemInvoiceStatus.Adjusted || e.Status == (int)SystemInvoiceStatus.Replaced || e.Status == (int)SystemInvoiceStatus.AdjustedSource || e.Status == (int)SystemInvoiceStatus.ReplacedSource || e.Status == (int)SystemInvoiceStatus.ReplacedStatus) && arrNoticeId.Contains(e.NoticeissuedId) && e.IsTH == false && e.StatusHD == (int)StatusHD.Official);

            if (isFromMTT)
            {
                _itblIvoiceQuery = _itblIvoiceQuery.Where(e => e.CMTMTTien == 1);
            }
            else
            {
                _itblIvoiceQuery = _itblIvoiceQuery.Where(e => e.CMTMTTien != 1);
            }

            // Both date bounds are inclusive, so an invoice dated exactly FDate or TDate is
            // included.
            if (FDate.HasValue)
            {
                _itblIvoiceQuery = _itblIvoiceQuery.Where(e => FDate <= e.DateofInvoice);
            }
            if (TDate.HasValue)
            {
                _itblIvoiceQuery = _itblIvoiceQuery.Where(e => TDate >= e.DateofInvoice);
            }

            // The adjustment query is only built here and runs later, once per adjusting invoice.
            var adjustQuery = adjustedInvoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            var _itblIvoices = _itblIvoiceQuery.ToList();
            #endregion

            #region
            var symbol = _itblIvoices.Select(e => e.Symbol).ToArray();
            var temptCode = _itblIvoices.Select(e => e.TemptCode).ToArray();
            var declare = _declaration400DAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Status == (int)TStatus.Waitting).Select(e => e.ID).ToArray();
            // Invoices already in a waiting 400 declaration are removed. Symbol and template are
            // matched as separate sets, not as pairs, and the final exclusion is by InvoiceID.
            var existDeclare400Invoice = _declaration400InvoiceDAL.GetAll().Where(e => declare.Contains(e.Declaration400Id) && symbol.Contains(e.Symbol) && temptCode.Contains(e.TemptCode)).Select(e => e.InvoiceID).ToArray();
            if (existDeclare400Invoice.Length > 0)
            {
                _itblIvoices = _itblIvoices.Where(e => !existDeclare400Invoice.Contains(e.Id)).ToList();
            }
            #endregion

            if (_itblIvoices.Count > 0)
            {
                // InvoiceTypeType values that pick the single Tax/MoneyTax mapping in the else
                // branch.
                int?[] generalTaxType = { 1, 3, 4, 5, 7, 9, 10, 11 };
                #region Invoice
                // Rows are grouped by notice in the order of arrNoticeId, before the final sort.
                foreach (var notice in arrNoticeId)
                {
                    var invFollowNotice = _itblIvoices.Where(e => e.NoticeissuedId == notice).ToList();
                    if (invFollowNotice != null && invFollowNotice.Count > 0)
                    {
                        // One InvoiceType 1 invoice with an InvoiceTypeType outside
                        // generalTaxType, for example 2, switches every invoice of that notice to
                        // the per-rate mapping below.
                        if (invFollowNotice.Any(e => e.InvoiceType == 1 && generalTaxType.Contains(e.InvoiceTypeType) == false))
                        {
                            foreach (var invoice in invFollowNotice)
                            {

                                var item = new Declaration400DetailModel();
                                item.TemptCode = invoice.TemptCode;
                                item.Symbol = invoice.Symbol;
                                item.InvoiceNumber = invoice.InvoiceNumber;
                                item.InvoiceDate = invoice.DateofInvoice;
                                item.InvoiceID = invoice.Id;
                                item.BuyerCompanyName = invoice.CompanyName;
                                item.BuyerTaxcode = invoice.CompanyTaxcode;
                                item.MoneyCode = invoice.MoneyCode;
                                item.TotalMoneyNoTax = invoice.TotalMoneyNoTax;
                                #region
                                // Tax comes from the first positive amount, checked in the order
                                // AmountNo, Amount0, Amount5, Amount10, giving -1, 0, 5 or 10,
                                // else null; for example, AmountNo 0, Amount0 0 and Amount5 50
                                // give Tax 5.
                                item.Tax = invoice.AmountNo > 0 ? -1 : (invoice.Amount0 > 0 ? 0 : (invoice.Amount5 > 0 ? 5 : (invoice.Amount10 > 0 ? 10 : (int?)null)));
                                #endregion
                                #region
                                // AmountTax follows the same order as Tax, so the example above
                                // gives AmountTax 50; when every amount is zero both stay null.
                                item.AmountTax = invoice.AmountNo > 0 ? invoice.AmountNo : (invoice.Amount0 > 0 ? invoice.Amount0 : (invoice.Amount5 > 0 ? (decimal?)invoice.Amount5 : (invoice.Amount10 > 0 ? (decimal?)invoice.Amount10 : null)));
                                #endregion
                                item.TotalMoney = invoice.TotalMoney;
                                item.TThai = invoice.Status;
                                item.GChu = invoice.Notes;
                                item.SignXmlFile = invoice.SignXmlFile;
                                item.ExchangeRate = invoice.ExchangeRate;
                                _Declarations.Add(item);
                            }
                        }
                        else
                        {
                            // This branch appends this notice's invoices, taking the rate and tax
                            // from Tax and MoneyTax.
                            _Declarations.AddRange(
                                invFollowNotice.Select(invoice => new Declaration400DetailModel
                                {
                                    TemptCode = invoice.TemptCode,
                                    Symbol = invoice.Symbol,
                                    InvoiceNumber = invoice.InvoiceNumber,
                                    InvoiceDate = invoice.DateofInvoice,
                                    InvoiceID = invoice.Id,
                                    BuyerCompanyName = invoice.CompanyName,
                                    BuyerTaxcode = invoice.CompanyTaxcode,
                                    MoneyCode = invoice.MoneyCode,
                                    TotalMoneyNoTax = invoice.TotalMoneyNoTax,
                                    Tax = invoice.Tax,
                                    AmountTax = invoice.MoneyTax,
                                    TotalMoney = invoice.TotalMoney,
                                    TThai = invoice.Status,
                                    GChu = invoice.Notes,
                                    SignXmlFile = invoice.SignXmlFile,
                                    ExchangeRate = invoice.ExchangeRate

                                })
                                .ToList());
                        }
                    }
                }

                // A second pass adds details from other tables, keyed on the status copied into
                // TThai.
                foreach (var invoice in _Declarations)
                {
                    if (invoice.TThai == (int)TStatus.Adjust)
                    {
                        // An adjusting invoice is expected to have an adjustment record; without
                        // one, no related invoice is set.
                        var invoiceRelated = adjustQuery.Where(e => e.AdjustedInvoiceId == invoice.InvoiceID).FirstOrDefault();
                        // The related invoice must belong to the same customer. When it is found,
                        // LHDCLQuan is set to 1 and its template, symbol and number are copied.
                        var relate = invoiceRelated == null ? null : invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Id == invoiceRelated.InvoiceId).FirstOrDefault();
                        if (relate != null)
                        {
                            invoice.LHDCLQuan = 1;
                            invoice.KHMSHDCLQuan = relate.TemptCode;
                            invoice.KHHDCLQuan = relate.Symbol;
                            invoice.SHDCLQuan = relate.InvoiceNumber;
                        }
                    }

                    if (invoice.TThai == (int)TStatus.Replace)
                    {
                        // Replacement works like adjustment but reads the replace table, keyed on
                        // ReplaceInvoiceId.
                        var invoiceRelated = replaceInvoiceDAL.GetAll().FirstOrDefault(e => e.CustomerID == CustomerId && e.ReplaceInvoiceId == invoice.InvoiceID);
                        var relate = invoiceRelated == null ? null : invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Id == invoiceRelated.InvoiceId).FirstOrDefault();
                        if (relate != null)
                        {
                            invoice.LHDCLQuan = 1;

                            invoice.KHMSHDCLQuan = relate.TemptCode;
                            invoice.KHHDCLQuan = relate.Symbol;
                            invoice.SHDCLQuan = relate.InvoiceNumber;
                        }
                    }

                    if (invoice.TThai == (int)TStatus.ExchangeAdjusted)
                    {
                        // These queries run once per invoice with this status and cover all the
                        // customer's 300 declarations.
                        var tbao300Query = _declaration300DAL.GetAll().Where(e => e.CustomerID == CustomerId);
                        var arrId300 = tbao300Query.Select(e => e.ID).ToArray();
                        var tbao300DetailsQuery = _declaration300DetailDAL.GetAll().Where(e => arrId300.Contains(e.ParentID));
                        // The first detail with the same number, template and symbol is used; if
                        // several 300 declarations list the invoice, which one is picked is not
                        // defined by any ordering.
                        var invoice300 = tbao300DetailsQuery.Where(e => e.InvoiceNumber == invoice.InvoiceNumber && e.TemptCode == invoice.TemptCode && e.Symbol == invoice.Symbol).FirstOrDefault();
                        if (invoice300 != null)
                        {
                            var tbao300 = tbao300Query.Where(e => e.ID == invoice300.ParentID).FirstOrDefault();
                            if (tbao300 != null)
                            {
                                invoice.STBao = tbao300.SoTax;
                                invoice.NTBao = tbao300.NTBaoTax;
                            }
                        }

                    }
                }
                    // Rows are sorted by template code, then invoice number, across all notices.
                    _Declarations = _Declarations.OrderBy(e => e.TemptCode).ThenBy(o => o.InvoiceNumber).ToList();
                #endregion
            }
            // Returns an empty list when no invoice survives the filters.
            return _Declarations;
        }
    }
}
