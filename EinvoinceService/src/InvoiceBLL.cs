/*
 * Reads and creates invoice template records for the invoice service, on top of the data access
 * objects that the constructor builds from the DatabaseFactory inherited from BLLBase. The query
 * methods start from invoiceTemptDAL.GetAll(), narrow it by customer, branch, status or CQT flag,
 * and project each row into InvoiceTemptModel. Some return an unexecuted IQueryable; others
 * materialize a list or a single model. GetSamples adds a second query against the customer
 * template table to fill in type fields. AddInvoiceTempt stages a new row and commits it with
 * SaveChanges before returning its Id, and GetListTemptInf first validates an issuance notice,
 * throwing BusinessException when it is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using AutoMapper;
using Library;
using System.Xml.Serialization;
using StackExchange.Redis;
using Library.Encryption;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using Newtonsoft.Json;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Data access objects for the invoice tables, all created in the constructor with the same
        /// DatabaseFactory. Changes staged through any of them are written by this class's
        /// SaveChanges call, as AddInvoiceTempt does.
        /// </summary>
        private ItblIvoiceDAL invoiceDAL;
        private ItblInvoiceDeletedDAL invoiceDeletedDAL;
        private IInvoiceMessageDAL invoiceMessageDAL;
        private IPubPropInvoiceDAL pubInvoiceDAL;
        private ItblIvoiceTemptDAL invoiceTemptDAL;
        private ItblCusivoiceTemptDAL cusInvoiceTemptDAL;
        private ItblIvoiceDetailDAL invoiceDetailDAL;
        private IInvoiceTaxFeeDAL invoiceTaxFeeDAL;
        private ItblInvoiceElectricDAL invoiceElectricDAL;
        private ItblInvoiceXKKVCBNDAL invoiceXKKVCBNDAL;
        private ItblAdjustedInvoiceDAL adjustedInvoiceDAL;
        private ItblInvoiceReplaceDAL replaceInvoiceDAL;
        private ItblNoticeissuedDAL noticeissuedDAL;
        private ItblUserDAL userDAL;
        private ItblInvoiceDetailXKKVCBNDAL invoiceDetailXKKVCBNDAL;
        private ItblCustomerDAL customerDAL;
        private IInvoiceDraftDAL InvoiceDraftDAL;
        private IInvoiceDetailDraftDAL InvoiceDetailDraftDAL;
        private ItblInvoicePridaToDAL invoicePridaToDAL;
        private ItblInvoiceMostDAL invoiceMostDAL;
        private IInvoiceSampleHistoryDAL invoiceSampleHistoryDAL;
        private ILogMovingDAL logMovingDAL;
        private ILogProcessDAL logProcessDAL;
        private IInputInvoiceDAL inputInvoiceDAL;
        private IExternalInvoiceDAL externalInvoiceDAL;
        private IInputInvoiceDetailDAL inputInvoiceDetailDAL;
        private IExternalInvoiceDetailDAL externalInvoiceDetailDAL;
        /// <summary>
        /// Helper built from strCon rather than from the constructor argument, so it always targets
        /// CGlobal.ConnectionString.
        /// </summary>
        private SQLSupport sql;
        private IInputInvoiceMapDAL inputInvoiceMapDAL;
        private IInputInvoiceUnMapDAL _inputInvoiceUnMapDAL;
        private IUploadHistoryDAL _uploadHistoryDAL;
        private IDeclarationDAL declarationDAL;
        private IProcessOldCircularDAL processOldCircularDAL;
        private IKafkaTopicsDAL kafkaTopicsDAL;
        private ISignHSMFailDAL signHSMFailDAL;
        private IPersonIncomeTaxNoticeIssuedDAL personIncomeTaxNoticeIssuedDAL;
        private ICustomerLicenseDAL customerLicenseDAL;
        private IDeclaration300DAL declaration300DAL;
        private IDeclaration300DetailDAL declaration300DetailDAL;
        private IInvoiceTaxFeeDraftDAL invoiceTaxFeeDraftDAL;
        private IExternalInvoiceRelatedProcessDAL externalInvoiceRelatedProcessDAL;
        private IExternalInvoiceRelatedProcessDocDAL externalInvoiceRelatedProcessDocDAL;
        private ItblPaymentTermsDAL paymentTermsDAL;

        /// <summary>
        /// The connectionString argument goes only to the base class. Every DAL field then receives
        /// the base class's DatabaseFactory.
        /// </summary>
        public InvoiceBLL(string connectionString = "")
            : base(connectionString)
        {
            invoiceDAL = new tblIvoiceDAL(DatabaseFactory);
            invoiceDeletedDAL = new tblInvoiceDeletedDAL(DatabaseFactory);
            invoiceMessageDAL = new InvoiceMessageDAL(DatabaseFactory);
            pubInvoiceDAL = new PubPropInvoiceDAL(DatabaseFactory);
            invoiceTemptDAL = new tblIvoiceTemptDAL(DatabaseFactory);
            cusInvoiceTemptDAL = new tblCusivoiceTemptDAL(DatabaseFactory);
            invoiceDetailDAL = new tblIvoiceDetailDAL(DatabaseFactory);
            invoiceTaxFeeDAL = new InvoiceTaxFeeDAL(DatabaseFactory);
            invoiceElectricDAL = new tblInvoiceElectricDAL(DatabaseFactory);
            invoiceXKKVCBNDAL = new tblInvoiceXKKVCBNDAL(DatabaseFactory);
            adjustedInvoiceDAL = new tblAdjustedInvoiceDAL(DatabaseFactory);
            replaceInvoiceDAL = new tblInvoiceReplaceDAL(DatabaseFactory);
            noticeissuedDAL = new tblNoticeissuedDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            invoiceDetailXKKVCBNDAL = new tblInvoiceDetailXKKVCBNDAL(DatabaseFactory);
            customerDAL = new tblCustomerDAL(DatabaseFactory);
            InvoiceDraftDAL = new InvoiceDraftDAL(DatabaseFactory);
            InvoiceDetailDraftDAL = new InvoiceDetailDraftDAL(DatabaseFactory);
            invoicePridaToDAL = new tblInvoicePridaToDAL(DatabaseFactory);
            invoiceMostDAL = new tblInvoiceMostDAL(DatabaseFactory);
            invoiceSampleHistoryDAL = new InvoiceSampleHistoryDAL(DatabaseFactory);
            logMovingDAL = new LogMovingDAL(DatabaseFactory);
            logProcessDAL = new LogProcessDAL(DatabaseFactory);
            inputInvoiceDAL = new InputInvoiceDAL(DatabaseFactory);
            externalInvoiceDAL = new ExternalInvoiceDAL(DatabaseFactory);
            inputInvoiceDetailDAL = new InputInvoiceDetailDAL(DatabaseFactory);
            externalInvoiceDetailDAL = new ExternalInvoiceDetailDAL(DatabaseFactory);
            // strCon is a field initializer, and field initializers run before the base
            // constructor, so it already holds CGlobal.ConnectionString at this point.
            sql = new SQLSupport(strCon);
            inputInvoiceMapDAL = new InputInvoiceMapDAL(DatabaseFactory);
            _inputInvoiceUnMapDAL = new InputInvoiceUnMapDAL(DatabaseFactory);
            _uploadHistoryDAL = new UploadHistoryDAL(DatabaseFactory);
            declarationDAL = new DeclarationDAL(DatabaseFactory);
            processOldCircularDAL = new ProcessOldCircularDAL(DatabaseFactory);
            kafkaTopicsDAL = new KafkaTopicsDAL(DatabaseFactory);
            signHSMFailDAL = new SignHSMFailDAL(DatabaseFactory);
            personIncomeTaxNoticeIssuedDAL = new PersonIncomeTaxNoticeIssuedDAL(DatabaseFactory);
            customerLicenseDAL = new CustomerLicenseDAL(DatabaseFactory);
            declaration300DAL = new Declaration300DAL(DatabaseFactory);
            declaration300DetailDAL = new Declaration300DetailDAL(DatabaseFactory);
            invoiceTaxFeeDraftDAL = new InvoiceTaxFeeDraftDAL(DatabaseFactory);
            externalInvoiceRelatedProcessDAL = new ExternalInvoiceRelatedProcessDAL(DatabaseFactory);
            externalInvoiceRelatedProcessDocDAL = new ExternalInvoiceRelatedProcessDocDAL(DatabaseFactory);
            paymentTermsDAL = new tblPaymentTermsDAL(DatabaseFactory);
        }

        /// <summary>
        /// Connection string read from CGlobal when the instance is created; used only to build the
        /// sql helper.
        /// </summary>
        string strCon = CGlobal.ConnectionString;

        #region Sample 1/3/2016

        /// <summary>
        /// Returns a deferred query, so callers can add filters or paging and the database is hit
        /// only when the result is enumerated. A customerId of 0 skips the customer and status
        /// filters. A branchId of 0 together with masterSeeAll true leaves every branch visible.
        /// </summary>
        public IQueryable<InvoiceTemptModel> GetListSamples(int customerId = 0, int branchId = 0, bool masterSeeAll = true, bool? InvoiceCQT = null)
        {
            var query = invoiceTemptDAL.GetAll();
            // InvoiceCQT is nullable: true keeps CQT rows, false keeps non-CQT rows, and null
            // matches neither branch, so no CQT filter is applied.
            if(InvoiceCQT == true)
            {
                query = query.Where(e => e.CQT == true);
            }
            else if(InvoiceCQT == false)
            {
                query = query.Where(e => e.CQT == false);
            }
            if (customerId != 0)
            {
                // The status exclusion is tied to the customer filter. With customerId 0,
                // templates in statuses 3, 4 and 5 are returned as well.
                query = query.Where(e => e.CustomerID == customerId && (e.Status != 3 && e.Status != 4 && e.Status != 5));// Không lấy hóa đơn nháp đã bị hủy
            }
            // A positive branchId restricts to that branch. Otherwise, masterSeeAll false keeps
            // only rows with no branch (BranchId 0 or null).
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == 0 || e.BranchId == null);
            }
            // The projection is translated to SQL. IdSample takes the Id of the first TemptCreate
            // history entry linked to the template, or 0 when there is none.
            return query.Select(e =>
                                new InvoiceTemptModel()
                                {
                                    Id = e.Id,
                                    IdSample = e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == enumInvoiceSampleHistory.TemptCreate) != null ? e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == enumInvoiceSampleHistory.TemptCreate).Id : 0,
                                    CustomerID = e.CustomerID,
                                    AccBank = e.AccBank,
                                    Address = e.Address,
                                    Bank = e.Bank,
                                    BranchAdd = e.BranchAdd,
                                    BranchName = e.BranchName,
                                    BranchTaxcode = e.BranchTaxcode,
                                    CreateBy = e.CreateBy,
                                    CreateDate = e.CreateDate,
                                    CusivoiceTemptId = e.CusivoiceTemptId,
                                    Email = e.Email,
                                    Fax = e.Fax,
                                    Img = e.Img,
                                    img2 = e.img2,
                                    img3 = e.img3,
                                    InvoiceIdChange = e.InvoiceIdChange,
                                    ModifiedBy = e.ModifiedBy,
                                    ModifiedDate = e.ModifiedDate,
                                    Name = e.Name,
                                    PhoneNumber = e.PhoneNumber,
                                    Status = e.Status,
                                    Symbol = e.Symbol,
                                    Taxcode = e.Taxcode,
                                    TemptCode = e.TemptCode,
                                    type = e.type,
                                    Website = e.Website,
                                    BranchId = e.BranchId,
                                    LayoutName=e.LayoutName,
                                    CQT = e.CQT,
                                    CMTMTTien = e.CMTMTTien,
                                    ExcludeSign = e.ExcludeSign,
                                });
        }

        /// <summary>
        /// Unlike GetListSamples, this executes immediately and, when a customer is given, keeps
        /// only templates with Status 2. It then enriches each model with InvoiceType and
        /// InvoiceTypeType from the customer template table.
        /// </summary>
        public List<InvoiceTemptModel> GetSamples(int customerId = 0, int branchId = 0, bool masterSeeAll = true)
        {
            var query = invoiceTemptDAL.GetAll();
            if (customerId != 0)
            {
                // With customerId 0 this filter is skipped entirely, so templates of every
                // customer and status are returned.
                query = query.Where(e => e.CustomerID == customerId && e.Status == 2);
            }
            // Same branch rule as GetListSamples: a positive branchId wins, otherwise masterSeeAll
            // false limits results to rows without a branch.
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                query = query.Where(e => e.BranchId == 0 || e.BranchId == null);
            }
            var templates = query.Select(e =>
                                new InvoiceTemptModel()
                                {
                                    Id = e.Id,
                                    IdSample = e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == enumInvoiceSampleHistory.TemptCreate) != null ? e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == enumInvoiceSampleHistory.TemptCreate).Id : 0,
                                    CustomerID = e.CustomerID,
                                    AccBank = e.AccBank,
                                    Address = e.Address,
                                    Bank = e.Bank,
                                    BranchAdd = e.BranchAdd,
                                    BranchName = e.BranchName,
                                    BranchTaxcode = e.BranchTaxcode,
                                    CreateBy = e.CreateBy,
                                    CreateDate = e.CreateDate,
                                    CusivoiceTemptId = e.CusivoiceTemptId,
                                    Email = e.Email,
                                    Fax = e.Fax,
                                    Img = e.Img,
                                    img2 = e.img2,
                                    img3 = e.img3,
                                    InvoiceIdChange = e.InvoiceIdChange,
                                    ModifiedBy = e.ModifiedBy,
                                    ModifiedDate = e.ModifiedDate,
                                    Name = e.Name,
                                    PhoneNumber = e.PhoneNumber,
                                    Status = e.Status,
                                    Symbol = e.Symbol,
                                    Taxcode = e.Taxcode,
                                    TemptCode = e.TemptCode,
                                    type = e.type,
                                    Website = e.Website,
                                    BranchId = e.BranchId,
                                    LayoutName = e.LayoutName,
                                    CQT=e.CQT
                                }).ToList();
            // Collects the distinct CusivoiceTemptId values so all matching customer templates
            // load in one query. The array Contains becomes an IN condition in SQL.
            var custemtIds = templates.Select(e => e.CusivoiceTemptId).Distinct().ToArray();
            // Only Id, InvoiceType and Type are fetched, as an anonymous type, to keep the second
            // query narrow.
            var custempt = cusInvoiceTemptDAL.GetAll().Where(e => custemtIds.Contains(e.Id))
               .Select(e => new { Id = e.Id, InvoiceType = e.InvoiceType, Type = e.Type }).ToList();
            // Select is used here only for its assignments, and the trailing ToList forces the
            // lambda to run over every template. The list it builds is discarded, and templates is
            // returned.
            templates.Select(e =>
            {
                var custom = custempt.FirstOrDefault(c => c.Id == e.CusivoiceTemptId);
                // Templates whose CusivoiceTemptId has no matching customer template keep
                // InvoiceType and InvoiceTypeType as they were.
                if (custom != null)
                {
                    e.InvoiceType = custom.InvoiceType;
                    e.InvoiceTypeType = custom.Type;
                }
                return e;
            }).ToList();
            return templates;
        }

        /// <summary>
        /// Looks up one template by Id and customer together. With the default customerId 0, only
        /// rows whose CustomerID is 0 can match. Returns null when nothing matches, and includes
        /// Note and Description, which the list methods do not project.
        /// </summary>
        public InvoiceTemptModel GetSample(int TemptId = 0, int customerId = 0, int branchId = 0)
        {
            var query = invoiceTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.Id == TemptId);
            
            // The branch filter is applied only for a positive branchId; 0 accepts a template on
            // any branch or none.
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            return query.Select(e =>
                                new InvoiceTemptModel()
                                {
                                    Id = e.Id,
                                    CustomerID = e.CustomerID,
                                    AccBank = e.AccBank,
                                    Address = e.Address,
                                    Bank = e.Bank,
                                    BranchAdd = e.BranchAdd,
                                    BranchName = e.BranchName,
                                    BranchTaxcode = e.BranchTaxcode,
                                    CreateBy = e.CreateBy,
                                    CreateDate = e.CreateDate,
                                    CusivoiceTemptId = e.CusivoiceTemptId,
                                    Email = e.Email,
                                    Fax = e.Fax,
                                    Img = e.Img,
                                    img2 = e.img2,
                                    img3 = e.img3,
                                    InvoiceIdChange = e.InvoiceIdChange,
                                    ModifiedBy = e.ModifiedBy,
                                    ModifiedDate = e.ModifiedDate,
                                    Name = e.Name,
                                    PhoneNumber = e.PhoneNumber,
                                    Status = e.Status,
                                    Symbol = e.Symbol,
                                    Taxcode = e.Taxcode,
                                    TemptCode = e.TemptCode,
                                    type = e.type,
                                    Website = e.Website,
                                    BranchId = e.BranchId,
                                    LayoutName = e.LayoutName,
                                    CQT = e.CQT,
                                    CMTMTTien = e.CMTMTTien,
                                    Note = e.Note,
                                    Description = e.Description
                                }).FirstOrDefault();
        }

        /// <summary>
        /// Builds a new tblIvoiceTempt from the model plus the caller's customer and user, stages
        /// it, saves, and returns the Id read after saving. ModifiedBy is not copied from the
        /// model.
        /// </summary>
        public int AddInvoiceTempt(InvoiceTemptModel model, int customerId, int userId, int branchId = 0)
        {
            tblIvoiceTempt temp = new tblIvoiceTempt();
            // BranchId is left unset unless a positive branchId is passed.
            if (branchId > 0)
            {
                temp.BranchId = branchId;
            }
            temp.BranchAdd = model.BranchAdd;
            temp.BranchName = model.BranchName;
            temp.BranchTaxcode = model.BranchTaxcode;
            temp.Name = model.Name;
            temp.PhoneNumber = model.PhoneNumber;
            // The symbol is stored in upper case; a null model.Symbol throws here, before anything
            // is staged.
            temp.Symbol = model.Symbol.ToUpper();
            temp.TemptCode = model.TemptCode;
            temp.Website = model.Website;
            temp.type = model.type;
            temp.AccBank = model.AccBank;
            temp.Address = model.Address;
            temp.Bank = model.Bank;
            temp.AccBank = model.AccBank;
            temp.Taxcode = model.Taxcode;
            temp.Email = model.Email;
            // Non-positive statuses fall back to 1; for example, model.Status 0 is stored as 1 and
            // 2 stays 2.
            temp.Status = model.Status > 0 ? model.Status : 1;
            temp.CreateBy = userId;
            // CreateDate comes from the base class's Now, not from the model, while ModifiedDate
            // is copied from the model.
            temp.CreateDate = Now;
            temp.CustomerID = customerId;
            temp.CusivoiceTemptId = model.CusivoiceTemptId;
            temp.Fax = model.Fax;
            temp.Img = model.Img;
            temp.img2 = model.img2;
            temp.img3 = model.img3;
            temp.InvoiceIdChange = model.InvoiceIdChange;
            temp.ModifiedDate = model.ModifiedDate;
            temp.CQT = model.CQT;
            temp.CMTMTTien = model.CMTMTTien;
            temp.ExcludeSign = model.ExcludeSign;
            temp.Note = model.Note;
            temp.Description = model.Description;
            // The row is only staged here. SaveChanges must run before temp.Id is read, or the
            // returned Id would not reflect the saved record.
            this.invoiceTemptDAL.Add(temp);
            this.SaveChanges();
            return temp.Id;
        }
        #endregion

        /// <summary>
        /// Selects templates in status 2, 4 or 5 that point at another invoice through a positive
        /// InvoiceIdChange. The customer filter is applied only when customerId is non-zero and the
        /// branch filter only when branchId is positive; there is no masterSeeAll rule here. The
        /// query is returned unexecuted.
        /// </summary>
        public IQueryable<InvoiceTemptModel> GetListTemptChangedInf(int customerId = 0, int branchId = 0)
        {
            // InvoiceIdChange is nullable, so both the null check and the > 0 test must pass; a
            // value of 0 is excluded.
            var query = invoiceTemptDAL.GetAll().Where(e => (e.Status == 2 || e.Status == 4 || e.Status == 5) && e.InvoiceIdChange != null && e.InvoiceIdChange > 0);
            if (customerId != 0)
            {
                query = query.Where(e => e.CustomerID == customerId);
            }
            if (branchId > 0)
            {
                query = query.Where(e => e.BranchId == branchId);
            }
            // This projection omits LayoutName, CQT, CMTMTTien and the IdSample lookup, so those
            // model fields keep their defaults.
            return query.Select(e =>
                                new InvoiceTemptModel()
                                {
                                    Id = e.Id,
                                    CustomerID = e.CustomerID,
                                    AccBank = e.AccBank,
                                    Address = e.Address,
                                    Bank = e.Bank,
                                    BranchAdd = e.BranchAdd,
                                    BranchName = e.BranchName,
                                    BranchTaxcode = e.BranchTaxcode,
                                    CreateBy = e.CreateBy,
                                    CreateDate = e.CreateDate,
                                    CusivoiceTemptId = e.CusivoiceTemptId,
                                    Email = e.Email,
                                    Fax = e.Fax,
                                    Img = e.Img,
                                    img2 = e.img2,
                                    img3 = e.img3,
                                    InvoiceIdChange = e.InvoiceIdChange,
                                    ModifiedBy = e.ModifiedBy,
                                    ModifiedDate = e.ModifiedDate,
                                    Name = e.Name,
                                    PhoneNumber = e.PhoneNumber,
                                    Status = e.Status,
                                    Symbol = e.Symbol,
                                    Taxcode = e.Taxcode,
                                    TemptCode = e.TemptCode,
                                    type = e.type,
                                    Website = e.Website,
                                    BranchId = e.BranchId,
                                });
        }

        /// <summary>
        /// Validates the issuance notice first, then returns a deferred query for the single
        /// template that the notice points to.
        /// </summary>
        public IQueryable<InvoiceTemptModel> GetListTemptInf(int noticeissuedId=0, int customerID = 0)
        {
            // FirstOrDefault executes immediately, so an invalid notice raises the exception when
            // this method is called, not when the returned query is enumerated. The notice must
            // belong to customerID; with the default 0, only notices with CustomerId 0 match.
            var notice = noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == noticeissuedId && e.CustomerId==customerID);
            // Both a missing notice and a notice whose Status is not 2 produce the same
            // BusinessException message.
            if (notice == null || notice.Status != 2)
            {
                throw new BusinessException("Thông báo phát hành không hợp lệ");
            }

            // Filters templates by the notice's IvoiceTemptId; if that template no longer exists,
            // the query simply yields no rows.
            var query = invoiceTemptDAL.GetAll().Where(e => e.Id == notice.IvoiceTemptId);
            // A positive customerID also requires the template itself to belong to that customer,
            // in addition to the notice check above.
            if (customerID > 0)
            {
                query = query.Where(e => e.CustomerID == customerID);
            }
            // The projection leaves LayoutName, CQT, Note and Description unset in the returned
            // models.
            return query.Select(e =>
                                new InvoiceTemptModel()
                                {
                                    Id = e.Id,
                                    CustomerID = e.CustomerID,
                                    AccBank = e.AccBank,
                                    Address = e.Address,
                                    Bank = e.Bank,
                                    BranchAdd = e.BranchAdd,
                                    BranchName = e.BranchName,
                                    BranchTaxcode = e.BranchTaxcode,
                                    CreateBy = e.CreateBy,
                                    CreateDate = e.CreateDate,
                                    CusivoiceTemptId = e.CusivoiceTemptId,
                                    Email = e.Email,
                                    Fax = e.Fax,
                                    Img = e.Img,
                                    img2 = e.img2,
                                    img3 = e.img3,
                                    InvoiceIdChange = e.InvoiceIdChange,
                                    ModifiedBy = e.ModifiedBy,
                                    ModifiedDate = e.ModifiedDate,
                                    Name = e.Name,
                                    PhoneNumber = e.PhoneNumber,
                                    Status = e.Status,
                                    Symbol = e.Symbol,
                                    Taxcode = e.Taxcode,
                                    TemptCode = e.TemptCode,
                                    type = e.type,
                                    Website = e.Website,
                                    BranchId = e.BranchId
                                });
        }
        
    }
}
