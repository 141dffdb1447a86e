/*
 * Sets up the report-side business object by creating the data-access objects that its other
 * partial parts use for invoices, customers, contracts, declarations and related records. Both
 * constructors end in the second one, which passes the connection string to BLLBase and then
 * builds every data-access object from the same DatabaseFactory. A separate SQLSupport helper is
 * built from a report connection string that falls back to the main one, so raw report queries can
 * target a different database than the one given to the base class.
 */
using System.Data.SqlClient;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using Library.Encryption;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;
namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        /// <summary>
        /// Each of these data-access fields is assigned once in the constructor and shares the
        /// single DatabaseFactory, so all of them work through the same factory.
        /// </summary>
        ItblIvoiceDAL invoiceDAL;
        ItblInvoiceReplaceDAL replacedInvoiceDAL;
        ItblAdjustedInvoiceDAL adjustedInvoiceDAL;
        ItblIvoiceTemptDAL invoiceTemptDAL;
        ItblCusivoiceTemptDAL cusInvoiceTemptDAL;
        ItblIvoiceDetailDAL invoiceDetailDAL;
        ItblInvoiceElectricDAL invoiceElectricDAL;
        ItblNoticeissuedDAL noticeissuedDAL;
        ItblUserDAL userDAL;
        ItblInvoiceMostDAL mostDAL;
        ItblCustomerDAL customerDAL;
        ItblAgencyDAL agencyDAL;
        ItblPaymentTermsDAL paymentTermsDAL;
        ItblInvoiceXKKVCBNDAL invoiceXKKVCBNDAL;
        ItblContractDAL ContractDAL;
        ItblPackageDAL packageDAL;
        ItblEContractDAL EContractDAL;
        /// <summary>
        /// A second tblInvoiceMostDAL instance, separate from mostDAL but built from the same
        /// factory.
        /// </summary>
        ItblInvoiceMostDAL invoiceMostDAL;
        ILogMovingDAL logMovingDAL;
        IInputInvoiceDAL inputInvoiceDAL;
        IInputInvoiceDetailDAL inputInvoiceDetailDAL;
        IDeclaration400DAL _declaration400DAL;
        IDeclaration400ProductDAL _declaration400ProductDAL;
        /// <summary>
        /// A second tblInvoiceReplaceDAL instance, separate from replacedInvoiceDAL but built from
        /// the same factory.
        /// </summary>
        ItblInvoiceReplaceDAL replaceInvoiceDAL;
        IProcessOldCircularDAL processOldCircularDAL;
        IInvoiceMessageDAL invoiceMessageDAL;
        ItblInvoiceDetailXKKVCBNDAL invoiceDetailXKKVCBNDAL;
        IHistorySendEmaillDAL historySendEmaillDAL;
        IPersonalIncomeTaxDAL personalIncomeDAL;
        ICustomerLicenseDAL customerLicenseDAL;
        ItblBranchDAL branchDAL;
        /// <summary>
        /// Built from strReportCon, not from the constructor argument, so it can point at a
        /// different database than the DAL objects.
        /// </summary>
        SQLSupport sql;
        string strCon = CGlobal.ConnectionString;
        /// <summary>
        /// If ReportConnectionString is null, empty or only spaces, the main connection string is
        /// used instead; otherwise the report string is used.
        /// </summary>
        string strReportCon = string.IsNullOrWhiteSpace(CGlobal.ReportConnectionString) ? CGlobal.ConnectionString : CGlobal.ReportConnectionString;
        /// <summary>
        /// Passes the configured report connection string on, so the base class and DAL objects use
        /// it as given, without the fallback in strReportCon.
        /// </summary>
        public ReportBLL() : this(CGlobal.ReportConnectionString) { }
        public ReportBLL(string connectionString = "") : base(connectionString)
        {
            invoiceDAL = new tblIvoiceDAL(DatabaseFactory);
            invoiceTemptDAL = new tblIvoiceTemptDAL(DatabaseFactory);
            cusInvoiceTemptDAL = new tblCusivoiceTemptDAL(DatabaseFactory);
            invoiceDetailDAL = new tblIvoiceDetailDAL(DatabaseFactory);
            invoiceElectricDAL = new tblInvoiceElectricDAL(DatabaseFactory);
            noticeissuedDAL = new tblNoticeissuedDAL(DatabaseFactory);
            userDAL = new tblUserDAL(DatabaseFactory);
            mostDAL = new tblInvoiceMostDAL(DatabaseFactory);
            customerDAL = new tblCustomerDAL(DatabaseFactory);
            agencyDAL = new tblAgencyDAL(DatabaseFactory);
            adjustedInvoiceDAL = new tblAdjustedInvoiceDAL(DatabaseFactory);
            replacedInvoiceDAL = new tblInvoiceReplaceDAL(DatabaseFactory);
            paymentTermsDAL = new tblPaymentTermsDAL(DatabaseFactory);
            invoiceXKKVCBNDAL = new tblInvoiceXKKVCBNDAL(DatabaseFactory);
            ContractDAL = new tblContractDAL(DatabaseFactory);
            packageDAL = new tblPackageDAL(DatabaseFactory);
            EContractDAL = new tblEContractDAL(DatabaseFactory);
            invoiceMostDAL = new tblInvoiceMostDAL(DatabaseFactory);
            logMovingDAL = new LogMovingDAL(DatabaseFactory);
            inputInvoiceDAL = new InputInvoiceDAL(DatabaseFactory);
            inputInvoiceDetailDAL = new InputInvoiceDetailDAL(DatabaseFactory);
            _declaration400DAL = new Declaration400DAL(DatabaseFactory);
            _declaration400ProductDAL = new Declaration400ProductDAL(DatabaseFactory);
            replaceInvoiceDAL = new tblInvoiceReplaceDAL(DatabaseFactory);
            processOldCircularDAL = new ProcessOldCircularDAL(DatabaseFactory);
            invoiceMessageDAL = new InvoiceMessageDAL(DatabaseFactory);
            invoiceDetailXKKVCBNDAL = new tblInvoiceDetailXKKVCBNDAL(DatabaseFactory);
            historySendEmaillDAL = new HistorySendEmaillDAL(DatabaseFactory);
            personalIncomeDAL = new PersonalIncomeTaxDAL(DatabaseFactory);
            customerLicenseDAL = new CustomerLicenseDAL(DatabaseFactory);
            branchDAL = new tblBranchDAL(DatabaseFactory);
            // Field initializers run before any constructor body, so strReportCon already holds
            // its fallback value here.
            sql = new SQLSupport(strReportCon);
        }
    }
}
