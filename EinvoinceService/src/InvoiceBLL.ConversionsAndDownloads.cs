/*
 * Converts invoices between the XML invoice structure (HDon), the API invoice structure and the
 * service's input, standard and XKKVCBN models, and loads invoice sets with their lines for draft
 * handling and PDF download. Conversions rely on the shared AutoMapper instance and then patch the
 * fields mapping alone does not fill, such as service fees, related-invoice links, numbering and
 * line lists. Some conversions also touch storage: the input conversion may insert a placeholder
 * invoice, and the XKKVCBN conversion reads notices, templates and stored invoices. The two
 * loaders return invoice models together with a single flat detail list through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library;
using AutoMapper;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain.Enums;
using System.Data.Entity;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Service;
using Library.Encryption;
using static System.Net.WebRequestMethods;
using Einvoince.Domain.XML.TT78.HDon;
using HDon = Einvoince.Domain.XML.TT78.HDon.HDon;
using System.Data.Entity.Infrastructure;
using System.Xml.Serialization;
using System.Net;
using Newtonsoft.Json;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Builds an input-invoice record from an XML invoice and the caller's context. A related
        /// invoice that is not yet stored is inserted as a placeholder, so calling this has a
        /// database side effect even before the result is saved.
        /// </summary>
        public InputInvoiceModel ConvertInpuInvoiceModel(HDon model,int customerId,DateTime? signingTime,string invoiceUrl,int? status, int? statusHD = null,string supplierTaxcode = null, string lookupPath = null, string invoiceCode = null)
        {
            var invoice = new InputInvoiceModel();
            invoice = mapper.Map<HDon, InputInvoiceModel>(model);
            invoice.CustomerID = customerId;
            invoice.DateImport = Now;
            invoice.SignedDate = signingTime;
            invoice.InvoiceUrl = invoiceUrl;
            // Any URL containing that host forces StatusHD to 3 and ignores the statusHD argument;
            // other URLs take the argument as given, null included.
            if (invoiceUrl.ToLower().Contains("hoadondientu.gdt.gov.vn"))
            {
                invoice.StatusHD = 3;
            }
            else
            {
                invoice.StatusHD = statusHD;
            }
            // A blank supplierTaxcode keeps whatever the mapper produced instead of clearing it.
            if (!string.IsNullOrWhiteSpace(supplierTaxcode))
            {
                invoice.SupplierTaxcode = supplierTaxcode;
            }
            invoice.LookupPath = lookupPath;
            invoice.InvoiceCode = invoiceCode;
            invoice.Status = status;
            invoice.IsDraft = 0;
            invoice.TotalServiceAmount = 0;
            // Fee amounts are summed into one total, and entries that do not parse as decimal are
            // skipped. For example, TPhi values "10000", "abc" and "5000" give a
            // TotalServiceAmount of 15000.
            if (model.DLHDon.NDHDon.TToan.DSLPhi != null)
            {
                foreach (var item in model.DLHDon.NDHDon.TToan.DSLPhi.LPhi)
                {
                    decimal value = 0;
                    if (decimal.TryParse(item.TPhi, out value))
                    {
                        invoice.TotalServiceAmount += value;
                    }
                }
            }
            if (model.DLHDon.TTChung.TTHDLQuan != null)
            {
                var TTHD = model.DLHDon.TTChung.TTHDLQuan;
                // The link is resolved only when the related template code is non-empty; the
                // symbol and number are then read as given.
                if (TTHD.KHMSHDCLQuan != null && TTHD.KHMSHDCLQuan != "")
                {
                    var relatedInvoiceTemptCode = TTHD.KHMSHDCLQuan;
                    var relatedInvoiceSymbol = TTHD.KHHDHDCLQuan;
                    var relatedInvoiceNumber = int.Parse(TTHD.SHDCLQuan);
                    // The match uses the seller tax code of the invoice being converted plus the
                    // template code, symbol and number, with no customer filter, and takes the
                    // first hit.
                    var relatedInvoice = inputInvoiceDAL.GetAll().Where(e => e.SellerTaxCode == invoice.SellerTaxCode && e.TemptCode == relatedInvoiceTemptCode && e.Symbol == relatedInvoiceSymbol && e.InvoiceNumber == relatedInvoiceNumber).FirstOrDefault();
                    if (relatedInvoice != null)
                    {
                        invoice.RelatedInvoiceId = relatedInvoice.Id;
                    }
                    else
                    {
                        // If no match exists, a draft stub (IsDraft 1) with the same four keys is
                        // inserted so RelatedInvoiceId can point to a real Id. A later invoice
                        // with those keys will then find this stub through the query above.
                        var relateInvoiceInsert = new InputInvoiceModel();
                        relateInvoiceInsert.CustomerID = invoice.CustomerID;
                        relateInvoiceInsert.TemptCode = relatedInvoiceTemptCode;
                        relateInvoiceInsert.Symbol = relatedInvoiceSymbol;
                        relateInvoiceInsert.InvoiceNumber = relatedInvoiceNumber;
                        relateInvoiceInsert.SellerTaxCode = invoice.SellerTaxCode;
                        relateInvoiceInsert.IsDraft = 1;
                        var relateInvoiceId = InsertInputInvoice(relateInvoiceInsert);
                        invoice.RelatedInvoiceId = relateInvoiceId;
                    }
                }
            }
            // Lines are mapped only when the XML has at least one; otherwise Details stays as the
            // mapper left it.
            if(model.DLHDon.NDHDon.DSHHDVu.HHDVu.Count>0)
            {
                invoice.Details = mapper.Map<List<HHDVu>, List<InputInvoiceDetailModel>>(model.DLHDon.NDHDon.DSHHDVu.HHDVu);
            }
            return invoice;
        }
        /// <summary>
        /// Reverses the input conversion. The fee list collapses into a single entry holding
        /// TotalServiceAmount, so the 15000 from the example above comes back as one LPhi of
        /// "15000" rather than the original two fees.
        /// </summary>
        public HDon ConvertInputInvoiceModelToHDon(InputInvoiceModel model)
        {
            var hdon = new HDon();
            hdon = mapper.Map<InputInvoiceModel,HDon>(model);
            // A null or empty Details list leaves the mapped line list untouched rather than
            // clearing it.
            if(model.Details != null && model.Details.Count>0)
            {
                List<HHDVu> lst = new List<HHDVu>();
                foreach (var item in model.Details)
                {
                    var hHDVu = mapper.Map<InputInvoiceDetailModel,HHDVu>(item);
                    
                    lst.Add(hHDVu);
                }
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu = lst;
            }
            if (model.TotalServiceAmount>0)
            {
                hdon.DLHDon.NDHDon.TToan.DSLPhi = new DSLPhi();
                hdon.DLHDon.NDHDon.TToan.DSLPhi.LPhi = new List<LPhi>();
                LPhi lPhi = new LPhi();
                lPhi.TPhi = model.TotalServiceAmount.ToString();
                hdon.DLHDon.NDHDon.TToan.DSLPhi.LPhi.Add(lPhi);
            }
            // The related-invoice block is filled from the template code, symbol and number of
            // the invoice that RelatedInvoiceId points to.
            if (model.RelatedInvoiceId.HasValue && model.RelatedInvoiceId != 0)
            {
                var relatedId = model.RelatedInvoiceId.Value;
                var related = inputInvoiceDAL.GetAll().Where(e => e.Id == relatedId).FirstOrDefault();
                if (related != null)
                {
                TTHDLQuan tTHDLQuan = new TTHDLQuan();
                tTHDLQuan.KHMSHDCLQuan = related.TemptCode;
                tTHDLQuan.KHHDHDCLQuan = related.Symbol;
                tTHDLQuan.SHDCLQuan = related.InvoiceNumber.ToString();
                hdon.DLHDon.TTChung.TTHDLQuan = tTHDLQuan;
                }
            }
            return hdon;
        }
        /// <summary>
        /// Without guideId, builds a new invoice numbered after its notice. With guideId, the API
        /// data is laid over an existing stored invoice of the same customer.
        /// </summary>
        public Domain.InvoiceXKKVCBNModel ConvertInvoiceXKKVCBNModel(Domain.API.HDon model, int customerId,string guideId="")
        {
            var invoice = new Domain.InvoiceXKKVCBNModel();
            if (String.IsNullOrEmpty(guideId))
            {
                invoice = mapper.Map<Domain.API.HDon, Domain.InvoiceXKKVCBNModel>(model);
                // Only notices and templates with Status 2 for this customer, symbol and template
                // code are considered. They are joined on the template id, and the first pair
                // supplies the notice Id and its current number.
                var notice = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Symbol == invoice.Symbol && e.Status == 2).ToList();
                var invoiceTempt = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.TemptCode == invoice.TemptCode && e.Status == 2).ToList();
                var idAndNumber = notice.Join(invoiceTempt,
                                    n => n.IvoiceTemptId,
                                    t => t.Id,
                                    (n, t) => new hp<int, int>(n.Id, n.CurrentNumber)).FirstOrDefault();
                if (idAndNumber == null)
                {
                    throw new BusinessException("Ký hiệu không tồn tại");
                }
                invoice.NoticeissuedId=idAndNumber.Id;
                // The number is the notice's CurrentNumber plus one, for example 41 gives 42.
                // Nothing here writes the new number back to the notice.
                invoice.InvoiceNumber=idAndNumber.Number + 1;
                invoice.CustomerId = customerId;
            }
            else
            {
                var revision = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.GuideId == guideId);
                if (!revision.Any())
                {
                    throw new BusinessException("Không tìm thấy hóa đơn");
                }
                var p = revision.Include(e => e.tblIvoiceDetail).Include(e => e.tblInvoiceXKKVCBN).FirstOrDefault();
                Domain.InvoiceXKKVCBNModel pp = mapper.Map<tblIvoice, Domain.InvoiceXKKVCBNModel>(p);
                // The API invoice is mapped onto the model built from the stored row, so members
                // the mapping does not set keep their stored values.
                invoice = mapper.Map<Domain.API.HDon, Domain.InvoiceXKKVCBNModel>(model, pp);
                // The stored lines, ordered by Id, become the default DetailsJson for the
                // revision.
                var lstdetail = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(p.tblIvoiceDetail.OrderBy(d=>d.Id).ToList());
                invoice.DetailsJson = JsonHelper.SerializeObject(lstdetail);
            }
            // Incoming lines, when present, replace DetailsJson in both branches. On the guideId
            // path the stored lines survive only when the request carries no lines.
            if(model.DSHHDVu.HHDVu.Count>0)
            {
                var details = mapper.Map<List<Domain.API.Base.HHDVu>, List<InvoiceDetailModel>>(model.DSHHDVu.HHDVu);
                invoice.DetailsJson = invoice.DetailsJson = JsonHelper.SerializeObject(details);
            }
            return invoice;
        }
        /// <summary>
        /// Maps a standard invoice model back to the API structure, with lines copied only when
        /// Details has any.
        /// </summary>
        public Domain.API.HDon RevertInvoiceModel(InvoiceModel model)
        {
            var hdon = mapper.Map<InvoiceModel, Domain.API.HDon>(model);
            if(model.Details.Count>0)
            {
                hdon.DSHHDVu.HHDVu = mapper.Map<List<InvoiceDetailModel>, List<Domain.API.Base.HHDVu>>(model.Details);
            }
            return hdon;
        }
        public Domain.API.HDon RevertInvoiceXKKVCBNModel(Domain.InvoiceXKKVCBNModel model)
        {
            return mapper.Map<Domain.InvoiceXKKVCBNModel, Domain.API.HDon>(model);
        }
        #region chức năng hóa đơn nháp và nghị quyết 01
        /// <summary>
        /// Returns null when none of the requested ids belong to the customer (and branch), and
        /// details is then an empty list. The lines come back as one flat list for all drafts and
        /// are not attached to their invoices.
        /// </summary>
        public List<InvoiceModel> GetListInvoicesDraft(int customerId, List<long> ids, out List<InvoiceDetailModel> details, int branchId = 0)
        {
            var invoices = InvoiceDraftDAL.GetAll().Where(e => ids.Contains(e.Id) && e.CustomerID == customerId).OrderByDescending(e=>e.CreateDate);
            details = new List<InvoiceDetailModel>();
            if (branchId > 0)
            {
                // Applying the branch filter also flips the order from newest-first to
                // oldest-first by CreateDate.
                invoices = invoices.Where(e=>e.BranchId == branchId).OrderBy(e => e.CreateDate);
            }
            if (invoices.ToList().Count > 0)
            {
                // Drafts go through the stored-invoice entity type first so the existing
                // invoice-to-model mapping can be reused; the lines go through the same two steps
                // below.
                var lstTblIvoice = mapper.Map<List<InvoiceDraft>, List<tblIvoice>>(invoices.ToList());
                var invoicemodels = mapper.Map<List<tblIvoice>, List<InvoiceModel>>(lstTblIvoice);
                // Lines are loaded only for drafts that passed the customer and branch checks.
                var draftIds = invoices.Select(e => e.Id).ToList();
                var detailsDraft = InvoiceDetailDraftDAL.GetAll().Where(e => draftIds.Contains(e.InvoiceDraftId)).ToList();
                if (detailsDraft.Count > 0)
                {
                    var listDetails = mapper.Map<List<InvoiceDetailDraft>, List<tblIvoiceDetail>>(detailsDraft);
                    details = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(listDetails);
                }
                return invoicemodels;
            }
            else return null;
        }
        #endregion
        /// <summary>
        /// Unlike the draft loader, this returns an empty list, not null, when no id matches. The
        /// customer filter keeps ids of other customers out.
        /// </summary>
        public List<InvoiceModel> GetInvoicesDownloadPDF(int customerId, List<long> Ids, out List<InvoiceDetailModel> details, int branchId = 0)
        {
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (branchId > 0)
            {
                invoices = invoices.Where(e=>e.BranchId == branchId);
            }
            invoices = invoices.Include(e => e.InvoiceMessage)
                                .Include(e=>e.tblInvoiceMost);
            invoices = invoices.Where(e => Ids.Contains(e.Id));
            invoices = invoices.OrderBy(e => e.InvoiceNumber);
            // These flags are evaluated as separate queries over the filtered set. They decide
            // which extension data is eager-loaded for the whole batch.
            var isMostIncluded = invoices.Any(e => e.tblInvoiceMost != null);
            var isPridaToIncluded = invoices.Any(e => e.tblInvoicePridaTo != null);
            var isElectricIncluded = invoices.Any(e => e.tblInvoiceElectric != null);
            var isPharmacyIncluded = invoices.Any(e => e.InvoiceType == 1 && e.InvoiceTypeType == 10);
            var isTicketIncluded = invoices.Any(e => e.InvoiceType == 2 && e.InvoiceTypeType == 2);
            var isXKKVCBNIncluded = invoices.Any(e => (e.InvoiceType == 4 || e.InvoiceType == 6) && (e.InvoiceTypeType == 1 || e.InvoiceTypeType == 2 || e.InvoiceTypeType == 3));
            // Only the first true flag in this order picks the includes, so a batch mixing kinds
            // loads just that kind's extension data. A batch with none of them gets the plain
            // lines only.
            if (isMostIncluded)
            {
                invoices = invoices.Include(e => e.tblInvoiceMost);
                invoices = invoices.Include(e => e.tblIvoiceDetail);
            }
            else if (isPridaToIncluded)
            {
                invoices = invoices.Include(e => e.tblInvoicePridaTo);
                invoices = invoices.Include(e => e.tblIvoiceDetail.Select(d=>d.tblInvoicePridaToDetail));
            }
            else if (isElectricIncluded)
            {
                invoices = invoices.Include(e => e.tblInvoiceElectric);
                invoices = invoices.Include(e => e.tblIvoiceDetail);
            }
            else if(isPharmacyIncluded)
            {
                invoices = invoices.Include(e => e.tblIvoiceDetail.Select(d => d.InvoiceDetailPharmacy));
            }
            else if (isTicketIncluded)
            {
                invoices = invoices.Include(e => e.PubPropInvoice);
                invoices = invoices.Include(e => e.tblIvoiceDetail);
            }
            else if(isXKKVCBNIncluded)
            {
                invoices = invoices.Include(e => e.tblInvoiceXKKVCBN);
                invoices = invoices.Include(e => e.tblIvoiceDetail.Select(d=>d.tblInvoiceDetailXKKVCBN));
            }
            else
            {
                invoices = invoices.Include(e => e.tblIvoiceDetail);
            }

            var lst = invoices.ToList();
            var invoicemodels = mapper.Map<List<tblIvoice>, List<InvoiceModel>>(lst);
            // The lines are fetched by a separate query over the same filtered invoices, ordered
            // by detail Id across all invoices rather than grouped per invoice.
            var InvoiceDetailFromBus = invoices.SelectMany(e => e.tblIvoiceDetail).OrderBy(e=>e.Id);
            details = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(InvoiceDetailFromBus.ToList());
            return invoicemodels;
        }
    }
}
