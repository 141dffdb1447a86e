/*
 * Lists notices with their customer, invoice-template and user details. Every data-access object
 * is built in the constructor from the DatabaseFactory supplied by BLLBase. The one-argument
 * GetNotices returns a query that has not yet run. The filtered GetNotices loads the matching
 * notices first, then fetches only the customers, templates and users those rows refer to, and
 * combines them in memory. Its joins are inner joins, so a notice whose customer or template is
 * missing or filtered out is dropped from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service
{
    public partial class NoticeBLL : BLLBase
    {
        /// <summary>
        /// Each field is assigned once in the constructor and never replaced. All of them share the
        /// DatabaseFactory inherited from BLLBase.
        /// </summary>
        private readonly ItblNoticeissuedDAL noticeissuedDAL;
        private readonly ItblCustomerDAL customerDAL;
        private readonly ItblIvoiceTemptDAL invoicetemptDAL;
        private readonly ItblIvoiceDAL invoiceDAL;
        private readonly ItblIvoiceDetailDAL invoiceDetailDAL;
        private readonly ItblInvoiceElectricDAL invoiceElectricDAL;
        private readonly ItblInvoiceXKKVCBNDAL invoiceXKKVCBNDAL;
        private readonly ItblInvoiceReplaceDAL replaceInvoiceDAL;
        private readonly ItblAdjustedInvoiceDAL adjustedInvoiceDAL;
        private readonly ItblCusivoiceTemptDAL sampleDAL;
        private readonly IInvoiceSampleHistoryDAL historysampleDAL;
        private readonly ItblUserDAL userDAL;
        private readonly ILogProcessDAL logProcessDAL;
        private readonly IDeclarationDAL _declarationDAL;
        private readonly ItblContractDAL _contractDAL;
        private readonly ItblBranchDAL branchDAL;
        private readonly ItblInvoiceDetailXKKVCBNDAL invoiceDetailXKKVCBNDAL;
        private readonly ItblInvoicePridaToDAL invoicePridaToDAL;
        private readonly ItblInvoicePridaToDetailDAL invoicePridaToDetailDAL;
        private readonly ItblInvoiceMostDAL invoiceMostDAL;
        private readonly IInvoiceTaxFeeDAL invoiceTaxFeeDAL;
        private readonly ICustomerLicenseDAL customerLicenseDAL;

        /// <summary>
        /// The base constructor runs before this body. So every DAL below receives whatever
        /// DatabaseFactory BLLBase set up from connectionString.
        /// </summary>
        public NoticeBLL(string connectionString = "")
            : base(connectionString)
        {
            noticeissuedDAL = new tblNoticeissuedDAL(DatabaseFactory);
            customerDAL = new tblCustomerDAL(DatabaseFactory);
            invoicetemptDAL = new tblIvoiceTemptDAL(DatabaseFactory);
            invoiceDAL = new tblIvoiceDAL(DatabaseFactory);
            invoiceDetailDAL = new tblIvoiceDetailDAL(DatabaseFactory);
            invoiceElectricDAL = new tblInvoiceElectricDAL(DatabaseFactory);
            invoiceXKKVCBNDAL = new tblInvoiceXKKVCBNDAL(DatabaseFactory);
            replaceInvoiceDAL = new tblInvoiceReplaceDAL(DatabaseFactory);
            adjustedInvoiceDAL = new tblAdjustedInvoiceDAL(DatabaseFactory);
            sampleDAL = new tblCusivoiceTemptDAL(DatabaseFactory);
            historysampleDAL = new InvoiceSampleHistoryDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            logProcessDAL = new LogProcessDAL(DatabaseFactory);
            _declarationDAL = new DeclarationDAL(DatabaseFactory);
            _contractDAL = new tblContractDAL(DatabaseFactory);
            branchDAL = new tblBranchDAL(DatabaseFactory);
            invoiceDetailXKKVCBNDAL = new tblInvoiceDetailXKKVCBNDAL(DatabaseFactory);
            invoicePridaToDAL = new tblInvoicePridaToDAL(DatabaseFactory);
            invoicePridaToDetailDAL = new tblInvoicePridaToDetailDAL(DatabaseFactory);
            invoiceMostDAL = new tblInvoiceMostDAL(DatabaseFactory);
            invoiceTaxFeeDAL = new InvoiceTaxFeeDAL(DatabaseFactory);
            customerLicenseDAL = new CustomerLicenseDAL(DatabaseFactory);
        }

        /// <summary>
        /// Returns an IQueryable that has not been executed, so callers can add filters, sorting or
        /// paging before it runs. Unlike the filtered overload, it keeps notices with Status 3. It
        /// also leaves SendInvoiceType, CustomerName, TaxCode and TemptCode unset.
        /// </summary>
        public IQueryable<NoticeCustomerModel> GetNotices(int customerId)
        {
            return noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId)
                .Select(e => new NoticeCustomerModel
                {
                    Id = e.Id,
                    ContractNumberId = e.ContractNumberId,
                    CustomerId = e.CustomerId,
                    FileUrl = e.FileUrl,
                    FromNumber = e.FromNumber,
                    IvoiceTemptId = e.IvoiceTemptId,
                    NoticeissuedChangeId = e.NoticeissuedChangeId,
                    Number = e.Number,
                    ToNumber = e.ToNumber,
                    Symbol = e.Symbol,
                    Status = e.Status,
                    NoticeissuedDate = e.NoticeissuedDate,
                    NumberDelete = e.NumberDelete,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    CancelReasons = e.CancelReasons,
                    BranchId = e.BranchId,
                    CurrentNumber = e.CurrentNumber,
                    OldNumber = e.OldNumber,
                    CustomerLicenseId = e.CustomerLicenseId
                });
        }
        /// <summary>
        /// A zero status, customerId or branchId means "no filter", and so does an empty Taxcode or
        /// CusName. A null date leaves that end of the range open. masterSeeAll only matters when
        /// branchId is 0.
        /// </summary>
        public IList<NoticeCustomerModel> GetNotices(DateTime? fromdate, DateTime? todate, string Taxcode = "", string CusName = "", int status = 0, int customerId = 0, int branchId = 0, bool masterSeeAll = true)
        {
            // Notices with Status 3 are always excluded here, whatever status is requested.
            var items = noticeissuedDAL.GetAll().Where(e => e.Status != 3);
            if (fromdate != null)
            {
                // Both date bounds test ModifiedDate, not NoticeissuedDate, and both are
                // inclusive. A todate whose time part is midnight excludes rows modified later
                // that day.
                items = items.Where(e => e.ModifiedDate >= fromdate);
            }
            if (todate != null)
            {
                items = items.Where(e => e.ModifiedDate <= todate);
            }
            if (status > 0)
            {
                // Only a positive status filters, so a negative value behaves like 0.
                items = items.Where(e => e.Status == status);
            }
            if (customerId > 0)
            {
                items = items.Where(e => e.CustomerId == customerId);
            }
            // A non-zero branchId, including a negative one, keeps only that branch. With branchId
            // 0 and masterSeeAll false, only notices with no branch (null or 0) remain. With
            // branchId 0 and masterSeeAll true, every branch is kept.
            if (branchId != 0)
            {
                items = items.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                items = items.Where(e => (e.BranchId == null || e.BranchId == 0));
            }

            // ToList runs the notice query here. Everything after this point works on this
            // in-memory list plus the lookups loaded below.
            var Data = items
                .Select(e => new NoticeCustomerModel
                {
                    Id = e.Id,
                    ContractNumberId = e.ContractNumberId,
                    CustomerId = e.CustomerId,
                    FileUrl = e.FileUrl,
                    FromNumber = e.FromNumber,
                    IvoiceTemptId = e.IvoiceTemptId,
                    NoticeissuedChangeId = e.NoticeissuedChangeId,
                    Number = e.Number,
                    ToNumber = e.ToNumber,
                    Symbol = e.Symbol,
                    Status = e.Status,
                    NoticeissuedDate = e.NoticeissuedDate,
                    NumberDelete = e.NumberDelete,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    CancelReasons = e.CancelReasons,
                    BranchId = e.BranchId,
                    CurrentNumber = e.CurrentNumber,
                    OldNumber = e.OldNumber,
                    SendInvoiceType = e.SendInvoiceType,
                    CustomerLicenseId = e.CustomerLicenseId
                }).ToList();
            // Distinct customer ids from the loaded notices limit the customer fetch to rows that
            // can actually match.
            var customerIds = Data.Select(e => e.CustomerId).ToList().Distinct().ToList();
            var customers = customerDAL.GetAll().Where(e => customerIds.Contains(e.Id));
            // These customer filters do not touch Data directly. A notice whose customer is
            // filtered out disappears at the join below, which is how Taxcode and CusName narrow
            // the result.
            if (Taxcode != "")
            {
                customers = customers.Where(e => e.Taxcode.Contains(Taxcode));
            }
            if (CusName != "")
            {
                customers = customers.Where(e => e.Name.Contains(CusName));
            }
            var doc = customers.ToList();
            // Templates are fetched by the notices' template ids. When branchId is set, only
            // templates of that branch are kept, so a notice pointing at another branch's template
            // is dropped at the final join.
            var IvoiceTemptIds = Data.Select(e => e.IvoiceTemptId).ToList().Distinct().ToList();
            var ivoicetempt = invoicetemptDAL.GetAll().Where(e => IvoiceTemptIds.Contains(e.Id));
            if (branchId != 0)
            {
                ivoicetempt = ivoicetempt.Where(e => e.BranchId == branchId);
            }
            var ivoicetemptData = ivoicetempt.ToList();
            // Inner join on CustomerId adds CustomerName and TaxCode; notices without a matching
            // customer in doc are removed. For example, 5 notices with a CusName filter matching 2
            // customers leaves only the notices of those 2 customers.
            Data = Data.Join(doc, n => n.CustomerId, c => c.Id,
                                            (n, c) => new NoticeCustomerModel
                                            {
                                                Id = n.Id,
                                                ContractNumberId = n.ContractNumberId,
                                                CustomerId = n.CustomerId,
                                                FileUrl = n.FileUrl,
                                                FromNumber = n.FromNumber,
                                                IvoiceTemptId = n.IvoiceTemptId,
                                                NoticeissuedChangeId = n.NoticeissuedChangeId,
                                                Number = n.Number,
                                                ToNumber = n.ToNumber,
                                                Symbol = n.Symbol,
                                                Status = n.Status,
                                                NoticeissuedDate = n.NoticeissuedDate,
                                                NumberDelete = n.NumberDelete,
                                                CreateBy = n.CreateBy,
                                                CreateDate = n.CreateDate,
                                                ModifiedBy = n.ModifiedBy,
                                                ModifiedDate = n.ModifiedDate,
                                                CancelReasons = n.CancelReasons,
                                                CustomerName = c.Name,
                                                TaxCode = c.Taxcode,
                                                BranchId = n.BranchId,
                                                CurrentNumber = n.CurrentNumber,
                                                OldNumber = n.OldNumber,
                                                SendInvoiceType = n.SendInvoiceType,
                                                CustomerLicenseId = n.CustomerLicenseId
                                            }).ToList();
            // Collects both creator and modifier ids. The list can repeat an id that appears in
            // both roles, which only affects the Contains test.
            var UserIds = Data.Select(e => e.CreateBy).ToList().Distinct().ToList();
            UserIds.AddRange(Data.Select(e => e.ModifiedBy).ToList().Distinct().ToList());
            var Users = userDAL.GetAll().Where(e => UserIds.Contains(e.Id));
            // Only Id and FullName are loaded, which is all the name lookup below needs.
            var Data_User = Users.Select(e => new { e.Id, e.FullName }).ToList();
            // Second inner join on IvoiceTemptId adds TemptCode and drops notices whose template
            // was not found or was filtered out by branch.
            return Data.Join(ivoicetemptData, n => n.IvoiceTemptId, t => t.Id,
                (n, t) => new NoticeCustomerModel
                {
                    Id = n.Id,
                    ContractNumberId = n.ContractNumberId,
                    CustomerId = n.CustomerId,
                    FileUrl = n.FileUrl,
                    FromNumber = n.FromNumber,
                    IvoiceTemptId = n.IvoiceTemptId,
                    NoticeissuedChangeId = n.NoticeissuedChangeId,
                    Number = n.Number,
                    ToNumber = n.ToNumber,
                    Symbol = n.Symbol,
                    Status = n.Status,
                    NoticeissuedDate = n.NoticeissuedDate,
                    NumberDelete = n.NumberDelete,
                    CreateBy = n.CreateBy,
                    CreateDate = n.CreateDate,
                    ModifiedBy = n.ModifiedBy,
                    ModifiedDate = n.ModifiedDate,
                    CustomerName = n.CustomerName,
                    CancelReasons = n.CancelReasons,
                    TaxCode = n.TaxCode,
                    TemptCode = t.TemptCode,
                    BranchId = n.BranchId,
                    CurrentNumber = n.CurrentNumber,
                    OldNumber = n.OldNumber,
                    SendInvoiceType = n.SendInvoiceType,
                    CustomerLicenseId = n.CustomerLicenseId
                }).Select(e =>
                {
                    // Names are found by a linear search of Data_User for each row. For example, a
                    // notice created by user 7 and modified by user 9 gets both names when both
                    // ids were loaded. If an id has no match, that name field is left unassigned.
                    var User = Data_User.FirstOrDefault(u => u.Id == e.CreateBy);
                    var User2 = Data_User.FirstOrDefault(u => u.Id == e.ModifiedBy);
                    if (User != null)
                    {
                        e.CreateName = User.FullName;
                    }
                    if (User2 != null)
                        e.ModifiedName = User2.FullName;
                    return e;
                }).ToList();
        }
    }
}
