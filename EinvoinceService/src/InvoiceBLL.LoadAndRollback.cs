/*
 * Loads invoices into InvoiceModel objects and moves stored invoices back to earlier statuses. The
 * three GetInvoice overloads only build a filter and pass it to ReturnInvoiceFromInvoiceQuery.
 * That method chooses which related tables to eager-load by probing the matched rows, then maps
 * the first row with its details, tax fees and process record, and resolves a payment term name.
 * The two rollback methods find an invoice by the customer's tax code, template code, symbol and
 * number in a required status, clear fields, add a LogProcess row and persist both with a single
 * SaveChanges call. RevertInvoice and UpdateInvoiceXml change one invoice found by Id and save at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using Einvoince.DAL;
using Einvoince.Domain;
using Library;

namespace Einvoince.Service
{
    public partial class InvoiceBLL :BLLBase
    {
        /// <summary>
        /// Returns null when the filter matches nothing. Otherwise the conditions below are tried
        /// in order and only the first one that any matched row satisfies decides the extra
        /// includes. A query whose rows are of several kinds therefore gets the includes of the
        /// earliest kind. Each Any() call is a separate database query.
        /// </summary>
        private InvoiceModel ReturnInvoiceFromInvoiceQuery(IQueryable<tblIvoice> invoiceQuery)
        {
            if (!invoiceQuery.Any())
            {
                return null;
            }
            tblIvoice invoice = new tblIvoice();
            invoiceQuery = invoiceQuery.Include(e => e.InvoiceMessage);
            invoiceQuery = invoiceQuery.Include(e => e.ProcessOldCircular);
            if (invoiceQuery.Any(e => e.tblInvoiceMost != null))
            {
                // Ordering by Id makes FirstOrDefault pick the lowest Id. The PridaTo, XKKVCBN,
                // pharmacy, PubProp and default branches add no ordering, so with several matches
                // the database decides which row comes first.
                invoiceQuery = invoiceQuery.Include(e => e.tblInvoiceMost).Include(e => e.tblIvoiceDetail).OrderBy(e=>e.Id);
            }
            else if (invoiceQuery.Any(e => e.tblInvoicePridaTo != null))
            {
                // Select inside Include loads each detail's PridaTo child row along with the
                // detail collection.
                invoiceQuery = invoiceQuery.Include(e => e.tblInvoicePridaTo).Include(e => e.tblIvoiceDetail.Select(d => d.tblInvoicePridaToDetail));
            }
            else if (invoiceQuery.Any(e => e.tblInvoiceElectric != null))
            {
                invoiceQuery = invoiceQuery.Include(e => e.tblInvoiceElectric).Include(e => e.tblIvoiceDetail).OrderBy(e => e.Id);
            }
            else if (invoiceQuery.Any(e => e.tblInvoiceXKKVCBN != null))
            {
                invoiceQuery = invoiceQuery.Include(e => e.tblInvoiceXKKVCBN).Include(e => e.tblIvoiceDetail.Select(d => d.tblInvoiceDetailXKKVCBN));
            }
            else if(invoiceQuery.Any(e=>e.InvoiceType == (int)InvoiceTypes.hoadonphatsinhtrongquatrinhtauxuathang && e.InvoiceTypeType == (int)InvoiceTypeTypes.bandochobacxi))
            {
                // The pharmacy details are included without a separate header table, because this
                // case is chosen by InvoiceType and InvoiceTypeType rather than by a related row.
                invoiceQuery = invoiceQuery.Include(e => e.tblIvoiceDetail.Select(d => d.InvoiceDetailPharmacy));
            }
            else if (invoiceQuery.Any(e => e.PubPropInvoice != null))
            {
                invoiceQuery = invoiceQuery.Include(e => e.PubPropInvoice).Include(e => e.tblIvoiceDetail);
            }
            else
            {
                invoiceQuery = invoiceQuery.Include(e => e.tblIvoiceDetail);
            }
            invoiceQuery = invoiceQuery.Include(e => e.InvoiceTaxFee);
            // The query matched at least one row at the start, so the mapping below expects an
            // entity here.
            invoice = invoiceQuery.FirstOrDefault();
            var invoiceModel = mapper.Map<tblIvoice, InvoiceModel>(invoice);
            // Details are re-sorted by Id after mapping, so their order in the model does not
            // depend on the order in which they were loaded.
            invoiceModel.Details = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(invoice.tblIvoiceDetail.ToList()).OrderBy(e=>e.Id).ToList();
            // With no tax fees, the model keeps whatever the whole-invoice Map call set for
            // InvoiceTaxFee.
            if (invoice.InvoiceTaxFee != null && invoice.InvoiceTaxFee.Count > 0)
            {
                invoiceModel.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFee>, List<InvoiceTaxFeeModel>>(invoice.InvoiceTaxFee.ToList()).OrderBy(e => e.Id).ToList();
            }
            if(invoice.ProcessOldCircular != null)
            {
                invoiceModel.Process = mapper.Map<ProcessOldCircular,ProcessOldCircularModel>(invoice.ProcessOldCircular);
            }
            var paymentTermList = paymentTermsDAL.GetAll();
            if (!string.IsNullOrEmpty(invoiceModel.PaymentTerm))
            {
                // A known code gets its XML name and an unknown code gets the fixed fallback
                // "Khác". A null or empty PaymentTerm skips this lookup and leaves
                // PaymentTermXMLName as mapped.
                var paymentTerm = paymentTermList.Where(term => term.PaymentTermCode == invoiceModel.PaymentTerm).FirstOrDefault();
                if (paymentTerm != null)
                {
                    invoiceModel.PaymentTermXMLName = paymentTerm.PaymentTermXMLName;
                }
                else
                {
                    invoiceModel.PaymentTermXMLName = "Khác";
                }
            }
            
            return invoiceModel;
        }

        public InvoiceModel GetInvoice(string guideId,int customerid)
        {
            // Both GuideId and CustomerID must match, so one customer cannot load another
            // customer's invoice by guide id.
            var invoiceQuery = invoiceDAL.GetAll().Where(e => e.GuideId == guideId && e.CustomerID == customerid);
            
            return ReturnInvoiceFromInvoiceQuery(invoiceQuery);
        }

        public InvoiceModel GetInvoice(long Id, int customerid)
        {
            var invoiceQuery = invoiceDAL.GetAll().Where(e => e.Id == Id && e.CustomerID == customerid);

            return ReturnInvoiceFromInvoiceQuery(invoiceQuery);
        }
        

        /// <summary>
        /// This overload has no customer filter. The invoice is identified only by seller tax code,
        /// template code, symbol and number.
        /// </summary>
        public InvoiceModel GetInvoice(string sellerTaxCode, string TemptCode, string symbol, int invoiceNumber)
        {
            var invoiceQuery = invoiceDAL.GetAll().Where(e => e.SellerTaxCode == sellerTaxCode &&  e.TemptCode == TemptCode && e.Symbol == symbol && e.InvoiceNumber == invoiceNumber);
            return ReturnInvoiceFromInvoiceQuery(invoiceQuery);
        }

        /// <summary>
        /// Runs one query to test for a match and a second to read IvoiceCode. It returns null when
        /// nothing matches.
        /// </summary>
        public string GetInvoiceCode(string sellerTaxCode, string TemptCode, string symbol, int invoiceNumber)
        {
            var invoiceQuery = invoiceDAL.GetAll().Where(e => e.SellerTaxCode == sellerTaxCode && e.TemptCode == TemptCode && e.Symbol == symbol && e.InvoiceNumber == invoiceNumber);
            if (!invoiceQuery.Any())
            {
                return null;
            }
            return invoiceQuery.FirstOrDefault().IvoiceCode;
        }

        public int getLastInvoiceNumber(int NoticeId,int UserId)
        {
            // Takes the highest InvoiceNumber for the notice and customer. For numbers 3, 7 and 5
            // the result is 7. With no rows FirstOrDefault yields the default, which fails the > 0
            // test, so the method returns 0.
            var lastNumber = invoiceDAL.GetAll().Where(e=>e.NoticeissuedId == NoticeId && e.CustomerID == UserId).Select(e=>e.InvoiceNumber).OrderByDescending(e=>e).FirstOrDefault();
            if(lastNumber > 0)
            {
                return lastNumber.ToInt();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns a signed, issued invoice to New and clears its seller and buyer signature data.
        /// The old values are returned and logged.
        /// </summary>
        public string RollbackInvoice21(string taxcode,string mauso,string kihieu,int? sohoadon,int userId, string reason="",string bienBan = "")
        {

            // The customer is the first one whose Taxcode equals the given value. An unknown tax
            // code throws before any invoice lookup.
            var customer = customerDAL.GetAll().Where(e => e.Taxcode.Equals(taxcode)).FirstOrDefault();
            if(customer == null)
            {
                throw new BusinessException("MST không tồn tại");
            }
            // Only an invoice with Status PhatHanh whose message has StatusHD HoaDonDaKy
            // qualifies. Any other state leads to the "not found" exception at the end.
            var invoice = invoiceDAL.GetAll().Where(e => customer.Id == e.CustomerID && e.Symbol == kihieu && e.InvoiceNumber == sohoadon && e.TemptCode == mauso
                                                         && e.Status == (int)InvoiceStatus.PhatHanh && e.InvoiceMessage.StatusHD == (int)StatusHD.HoaDonDaKy).
                                                         FirstOrDefault();
            if (invoice != null)
            {
                // The prior values are captured before being cleared, so the log entry and the
                // return value keep the state that the rollback overwrote.
                var result = invoice.Id + "|" + invoice.Status + "|" + invoice.DateofSign + "|" + invoice.SignXmlFile+"|"+invoice.SignXmlFileBuy + invoice.SignBuyDate + "|" + invoice.SignBuyBy;
                invoice.Status = (int)InvoiceStatus.New;
                invoice.SignBuyDate = null;
                invoice.SignBuyBy = null;
                invoice.DateofSign = null;
                invoice.SignXmlFile = null;
                invoice.SignXmlFileBuy = null;
                invoiceDAL.Update(invoice);

                LogProcess log = new LogProcess();
                log.Date = DateTime.Now;
                log.Action = (int)LogAction.RollBack;
                log.UserId = userId;
                log.Reason = reason;
                log.Result = result;
                log.Document = bienBan;
                log.TaxCode = taxcode;
                logProcessDAL.Add(log);

                // One SaveChanges persists the invoice change and the log row together.
                SaveChanges();
                return result;
            }

            throw new BusinessException("Không tìm thấy hóa đơn");
        }

		/// <summary>
		/// Moves an invoice with status 5 back to PhatHanh and clears its deletion URL and content.
		/// The result string records the transition with a fixed "5-&gt;2" text.
		/// </summary>
		public string RollbackInvoice52(string taxcode,string mauso,string kihieu,int sohoadon,int userId, string reason="", string bienBan = "")
        {
    		var customer = customerDAL.GetAll().Where(e => e.Taxcode.Equals(taxcode)).FirstOrDefault();
            if(customer == null)
            {
                throw new BusinessException("MST không tồn tại");
            }
            var invoice = invoiceDAL.GetAll().Include(e=>e.Declaration300Detail)
                .Where(e => customer.Id == e.CustomerID && e.Symbol == kihieu && e.InvoiceNumber == sohoadon && e.TemptCode == mauso && e.Status == 5).
                                                         FirstOrDefault();
            if(invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }

            // Only the Id and the fixed transition text are kept, unlike the 21 variant, which
            // records the cleared fields.
            string result = invoice.Id + "|" + "5->2";
            invoice.UrlInvoiceDelete = null;
            invoice.ContentInvoiceDelete = null;
            invoice.Status = (int)InvoiceStatus.PhatHanh;
            invoiceDAL.Update(invoice);

            LogProcess log = new LogProcess();
            log.Date = DateTime.Now;
            log.Action = 2;
            log.UserId = userId;
            log.Reason = reason;
            log.Result = result;
            log.Document = bienBan;
            log.TaxCode = taxcode;
            logProcessDAL.Add(log);

            SaveChanges();

            return result;
        }

        /// <summary>
        /// Resets an invoice to New and clears its URL and sign date. An unknown Id does nothing
        /// and raises no error.
        /// </summary>
        public void RevertInvoice(long Id)
        {
            var currentInvoice = invoiceDAL.GetAll().Where(e => e.Id == Id).FirstOrDefault();
            if (currentInvoice != null)
            {
                currentInvoice.IvoiceUrl = null;
                currentInvoice.Status = (int)InvoiceStatus.New;
                currentInvoice.DateofSign = null;
                invoiceDAL.Update(currentInvoice);
                SaveChanges();
            }
        }


        /// <summary>
        /// Stores the given URL as IvoiceUrl and saves immediately. An unknown Id is ignored
        /// without an error.
        /// </summary>
        public void UpdateInvoiceXml(long InvoiceId,string URL)
        {
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == InvoiceId).FirstOrDefault();
            if(invoice != null)
            {
                invoice.IvoiceUrl = URL;
                invoiceDAL.Update(invoice);
                SaveChanges();
            }
        }
    }
}
