using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Form of ValidateInvoice that callers use with named flags. It runs the same rules as
        /// the version with checkNotice/checkGuideId/isUpdateAction: CodeInvoiceCheck is the
        /// GuideId uniqueness check; IsCheckHHdv, Type and IsDemo select no rule of that version.
        /// </summary>
        public void ValidateInvoice(InvoiceModel invoice, int companyId, bool checkNotice = true, bool IsCheckHHdv = false,
            bool CodeInvoiceCheck = true, bool Type = false, bool IsDemo = false)
        {
            ValidateInvoice(invoice, companyId, checkNotice, CodeInvoiceCheck, invoice.Id > 0);
        }

        /// <summary>
        /// A customer's invoices as a deferred query; each filter applies only when it is given
        /// (non-empty text, a value above zero).
        /// </summary>
        public IQueryable<tblIvoice> GetInvoiceByCustomer(int customerId, string buyer = "", int status = 0, string buyerTax = "",
            string symbol = "", string temptCode = "", int invoiceNumber = 0, int branchId = 0)
        {
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (!string.IsNullOrEmpty(buyer))
                query = query.Where(e => e.CompanyName.Contains(buyer));
            if (status > 0)
                query = query.Where(e => e.Status == status);
            if (!string.IsNullOrEmpty(buyerTax))
                query = query.Where(e => e.CompanyTaxcode == buyerTax);
            if (!string.IsNullOrEmpty(symbol))
                query = query.Where(e => e.Symbol == symbol);
            if (!string.IsNullOrEmpty(temptCode))
                query = query.Where(e => e.TemptCode == temptCode);
            if (invoiceNumber > 0)
                query = query.Where(e => e.InvoiceNumber == invoiceNumber);
            if (branchId > 0)
                query = query.Where(e => e.BranchId == branchId);
            return query;
        }

        /// <summary>The invoices with the given ids, as a deferred query.</summary>
        public IQueryable<tblIvoice> GetInvoices(List<long> Ids)
        {
            return invoiceDAL.GetAll().Where(e => Ids.Contains(e.Id));
        }

        /// <summary>
        /// The customer's unsigned invoices (status 1) among the given ids, with their lines, ready
        /// for signing; a branchId above zero keeps that branch only.
        /// </summary>
        public List<InvoiceModel> GetListSignInvoice(int customerId, List<long> ids, int branchId = 0)
        {
            var query = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.Status == 1 && ids.Contains(e.Id));
            if (branchId > 0)
                query = query.Where(e => e.BranchId == branchId);
            var invoices = query.Include(e => e.tblIvoiceDetail).ToList();
            return invoices.Select(invoice =>
            {
                var model = mapper.Map<tblIvoice, InvoiceModel>(invoice);
                model.Details = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(invoice.tblIvoiceDetail.OrderBy(d => d.Id).ToList());
                return model;
            }).ToList();
        }
    }
}
