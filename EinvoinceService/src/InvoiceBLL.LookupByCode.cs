/*
 * Looks up one invoice by its code and returns it as an InvoiceModel, throwing BusinessException
 * when the code is blank or no invoice matches. It first runs existence checks and a preliminary
 * load to work out which kind of invoice the code belongs to. That decides which related tables
 * are eager-loaded before a second, full load. The loaded entity is then mapped with AutoMapper,
 * and its detail lines, tax-fee rows and old-circular process record are attached.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Library;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Tra cứu hóa đơn
        /// </summary>
        public InvoiceModel GetInvoiceByCode(string code = "")
        {
            // A blank or whitespace code is rejected before any database query, with the same
            // message as a missing invoice.
            if (string.IsNullOrWhiteSpace(code))
            {
                throw new BusinessException(message: "Không tìm thấy hóa đơn.");
            }

            var query = invoiceDAL.GetAll()
                .Where(e => e.IvoiceCode == code);

            // Each Any is a separate existence query over all invoices with this code; the else-if
            // chain below tests these flags in order, so if several are true only the first one's
            // tables are loaded.
            var IS_MOST = query.Any(e => e.tblInvoiceMost != null);
            var IS_PRIDATO = query.Any(e => e.tblInvoicePridaTo != null);
            var IS_MOST_ELECTRIC = query.Any(e => e.tblInvoiceElectric != null);
            var IS_XKK = query.Any(e => e.tblInvoiceXKKVCBN != null);
            query = query.Include(e => e.InvoiceMessage).Include(e => e.ProcessOldCircular);

            // The preliminary load supplies InvoiceType and InvoiceTypeType for the pharmacy and
            // gift-card branches. The empty fallback keeps those checks from dereferencing null,
            // and a missing invoice is still rejected after the second load.
            tblIvoice tmpIv = query.FirstOrDefault() ?? new tblIvoice();

            if (IS_MOST)
            {
                query = query
                    .Include(e => e.tblInvoiceMost)
                    .Include(e => e.tblIvoiceDetail);
            }
            else if (IS_PRIDATO)
            {
                // The PridaTo and XKK branches also load a per-line extension row for each detail
                // through Select, while most other branches load only the detail lines.
                query = query
                    .Include(e => e.tblInvoicePridaTo)
                    .Include(e => e.tblIvoiceDetail.Select(d => d.tblInvoicePridaToDetail));
            }
            else if (IS_MOST_ELECTRIC)
            {
                query = query
                   .Include(e => e.tblInvoiceElectric)
                   .Include(e => e.tblIvoiceDetail);
            }
            else if (IS_XKK)
            {
                query = query
                    .Include(e => e.tblInvoiceXKKVCBN)
                    .Include(e => e.tblIvoiceDetail.Select(d => d.tblInvoiceDetailXKKVCBN));
            }
            else if (tmpIv.InvoiceType == 1 && tmpIv.InvoiceTypeType == (int)EInvoiceTypeTypePharmacy.Pharmacy)
            {
                query = query
                    .Include(e => e.tblIvoiceDetail.Select(d => d.InvoiceDetailPharmacy));
            }
            else if (tmpIv.InvoiceType == (int)Domain.Common.EnumInvoiceType.TravelTicket && tmpIv.InvoiceTypeType == (int)Domain.Common.EnumInvoiceTypeTypeExtension.GiltCardInvoice)
            {
                query = query
                    .Include(e => e.PubPropInvoice)
                    .Include(e => e.tblIvoiceDetail);
            }
            else
            {
                query = query
                    .Include(e => e.tblIvoiceDetail);
            }

            // Tax-fee rows are added after whichever branch ran, so the final load always includes
            // them together with InvoiceMessage and ProcessOldCircular.
            query = query
            .Include(e => e.InvoiceTaxFee);

            // This second query goes back to the database with the full include set rather than
            // reusing tmpIv.
            tblIvoice tblIvoice = query.FirstOrDefault();
            if (tblIvoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            InvoiceModel invoice = mapper.Map<tblIvoice, InvoiceModel>(tblIvoice);
            // Details are sorted by Id after mapping, so ids 7, 3, 5 come back as 3, 5, 7.
            invoice.Details = mapper
                .Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(tblIvoice.tblIvoiceDetail.ToList())
                .OrderBy(e => e.Id)
                .ToList();

            // With no tax-fee rows, the model's InvoiceTaxFee is left as the whole-invoice mapping
            // set it.
            if (tblIvoice.InvoiceTaxFee != null && tblIvoice.InvoiceTaxFee.Count > 0)
            {
                invoice.InvoiceTaxFee = mapper
               .Map<List<InvoiceTaxFee>, List<InvoiceTaxFeeModel>>(tblIvoice.InvoiceTaxFee.ToList())
               .OrderBy(e => e.Id)
               .ToList();
            }

            // Process is filled only when an old-circular record exists for this invoice.
            var IsProcessOldCircular = tblIvoice.ProcessOldCircular != null;
            if (IsProcessOldCircular)
            {
                invoice.Process = mapper
                    .Map<ProcessOldCircular, ProcessOldCircularModel>(tblIvoice.ProcessOldCircular);
            }

            return invoice;
        }
    }
}
