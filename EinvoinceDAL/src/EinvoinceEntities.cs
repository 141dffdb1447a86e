/*
 * Defines the Entity Framework 6 context for the Einvoince database. It opens the store through an
 * EntityClient connection string that carries the model metadata. It refuses Code First model
 * building and exposes one DbSet per mapped entity type. The repository classes in this project
 * are built over RepositoryBase<EinvoinceEntities, T> with an IDatabaseFactory<EinvoinceEntities>,
 * and they work with rows of these entity types. Entities loaded through one instance stay tracked
 * by that instance until it is disposed, and disposing it also closes the connection it owns.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace Einvoince.DAL
{
    public partial class EinvoinceEntities : DbContext
    {

        /// <summary>
        /// The connection string is wrapped first in an EntityConnection and then in an
        /// ObjectContext. It must therefore be an EntityClient string that names the model metadata
        /// and the provider connection, and a bare SQL Server string is rejected by
        /// EntityConnection. contextOwnsConnection makes the ObjectContext dispose the connection,
        /// and dbContextOwnsObjectContext makes this context dispose the ObjectContext. Disposing
        /// this object therefore releases the whole chain, and nothing may keep using that
        /// connection afterwards.
        /// </summary>
        public EinvoinceEntities(string connectionString) :
            base(new System.Data.Entity.Core.Objects.ObjectContext(new System.Data.Entity.Core.EntityClient.EntityConnection(connectionString), contextOwnsConnection: true), dbContextOwnsObjectContext: true)
        {
        }

        /// <summary>
        /// EF calls this only when it has to infer a model from the classes in code. A context
        /// built over an ObjectContext takes its model from the metadata instead, so normal use
        /// never reaches this method.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here turns any accidental Code First model build, where EF would infer the
            // mapping from the classes, into an immediate error instead of a silently different
            // mapping.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each DbSet is public virtual with a setter. DbContext finds such properties and assigns
        /// a set to each one when the context is constructed, and a derived class or mock can
        /// override them. Queries written against a set run on this context, and changes to its
        /// entities reach the database only when SaveChanges is called on the same instance.
        /// </summary>
        public virtual DbSet<Alert> Alert { get; set; }
        public virtual DbSet<Config> Config { get; set; }
        public virtual DbSet<ConfigAdmin> ConfigAdmin { get; set; }
        public virtual DbSet<ConfigCustomer> ConfigCustomer { get; set; }
        public virtual DbSet<ConfigUser> ConfigUser { get; set; }
        public virtual DbSet<Declaration> Declaration { get; set; }
        public virtual DbSet<Declaration300> Declaration300 { get; set; }
        public virtual DbSet<Declaration300Detail> Declaration300Detail { get; set; }
        public virtual DbSet<Declaration400> Declaration400 { get; set; }
        public virtual DbSet<Declaration400Product> Declaration400Product { get; set; }
        public virtual DbSet<DeclarationCertificates> DeclarationCertificates { get; set; }
        public virtual DbSet<DelegateInvoice> DelegateInvoice { get; set; }
        public virtual DbSet<HistorySendEmaill> HistorySendEmaill { get; set; }
        public virtual DbSet<InputInvoice> InputInvoice { get; set; }
        public virtual DbSet<InputInvoiceDetail> InputInvoiceDetail { get; set; }
        public virtual DbSet<InputInvoiceMap> InputInvoiceMap { get; set; }
        public virtual DbSet<InputInvoiceUnMap> InputInvoiceUnMap { get; set; }
        public virtual DbSet<Inquiry> Inquiry { get; set; }
        public virtual DbSet<InvoiceDetailDraft> InvoiceDetailDraft { get; set; }
        public virtual DbSet<InvoiceDetailPharmacy> InvoiceDetailPharmacy { get; set; }
        public virtual DbSet<InvoiceDraft> InvoiceDraft { get; set; }
        public virtual DbSet<InvoiceMessage> InvoiceMessage { get; set; }
        public virtual DbSet<InvoiceSampleHistory> InvoiceSampleHistory { get; set; }
        public virtual DbSet<LogMoving> LogMoving { get; set; }
        public virtual DbSet<LogProcess> LogProcess { get; set; }
        public virtual DbSet<Province> Province { get; set; }
        public virtual DbSet<PubPropInvoice> PubPropInvoice { get; set; }
        public virtual DbSet<Role> Role { get; set; }
        public virtual DbSet<RoleGroup> RoleGroup { get; set; }
        public virtual DbSet<RoleGroupUser> RoleGroupUser { get; set; }
        public virtual DbSet<tblAgency> tblAgency { get; set; }
        public virtual DbSet<tblBranch> tblBranch { get; set; }
        public virtual DbSet<tblCompany> tblCompany { get; set; }
        public virtual DbSet<tblCompanyCus> tblCompanyCus { get; set; }
        public virtual DbSet<tblCompanyTemp> tblCompanyTemp { get; set; }
        public virtual DbSet<tblConfigDiscount> tblConfigDiscount { get; set; }
        public virtual DbSet<tblConfigMoney> tblConfigMoney { get; set; }
        public virtual DbSet<tblConfigSMS> tblConfigSMS { get; set; }
        public virtual DbSet<tblConfirmEmail> tblConfirmEmail { get; set; }
        public virtual DbSet<tblCusivoiceTempt> tblCusivoiceTempt { get; set; }
        public virtual DbSet<tblCustomer> tblCustomer { get; set; }
        public virtual DbSet<tblEContract> tblEContract { get; set; }
        public virtual DbSet<tblEContractAgent> tblEContractAgent { get; set; }
        public virtual DbSet<tblEmailConfig> tblEmailConfig { get; set; }
        public virtual DbSet<tblExportReport> tblExportReport { get; set; }
        public virtual DbSet<tblInvoiceElectric> tblInvoiceElectric { get; set; }
        public virtual DbSet<tblInvoiceMost> tblInvoiceMost { get; set; }
        public virtual DbSet<tblInvoicePridaTo> tblInvoicePridaTo { get; set; }
        public virtual DbSet<tblInvoicePridaToDetail> tblInvoicePridaToDetail { get; set; }
        public virtual DbSet<tblInvoiceReplace> tblInvoiceReplace { get; set; }
        public virtual DbSet<tblInvoiceXKKVCBN> tblInvoiceXKKVCBN { get; set; }
        public virtual DbSet<tblIvoiceDetail> tblIvoiceDetail { get; set; }
        public virtual DbSet<tblIvoiceTempt> tblIvoiceTempt { get; set; }
        public virtual DbSet<tblLogAction> tblLogAction { get; set; }
        public virtual DbSet<tblLogExchangeAgency> tblLogExchangeAgency { get; set; }
        public virtual DbSet<tblLogInvoice> tblLogInvoice { get; set; }
        public virtual DbSet<tblLogInvoiceByCus> tblLogInvoiceByCus { get; set; }
        public virtual DbSet<tblLogInvoiceDetail> tblLogInvoiceDetail { get; set; }
        public virtual DbSet<tblLogLogin> tblLogLogin { get; set; }
        public virtual DbSet<tblLogSMS> tblLogSMS { get; set; }
        public virtual DbSet<tblNoticeissued> tblNoticeissued { get; set; }
        public virtual DbSet<tblPackage> tblPackage { get; set; }
        public virtual DbSet<tblPackageSMS> tblPackageSMS { get; set; }
        public virtual DbSet<tblPages> tblPages { get; set; }
        public virtual DbSet<tblPaymentTerms> tblPaymentTerms { get; set; }
        public virtual DbSet<tblProduct> tblProduct { get; set; }
        public virtual DbSet<tblSignCer> tblSignCer { get; set; }
        public virtual DbSet<tblSignCerAgency> tblSignCerAgency { get; set; }
        public virtual DbSet<tblUser> tblUser { get; set; }
        public virtual DbSet<tblUserGroup> tblUserGroup { get; set; }
        public virtual DbSet<tblUserPermision> tblUserPermision { get; set; }
        public virtual DbSet<UploadHistory> UploadHistory { get; set; }
        public virtual DbSet<Errors> Errors { get; set; }
        public virtual DbSet<LogMessage> LogMessage { get; set; }
        public virtual DbSet<Message> Message { get; set; }
        public virtual DbSet<MsgError> MsgError { get; set; }
        public virtual DbSet<CQThue> CQThue { get; set; }
        public virtual DbSet<DelegateDeclaration> DelegateDeclaration { get; set; }
        public virtual DbSet<LogError> LogError { get; set; }
        /// <summary>
        /// ProcessOldCircular has a tblIvoice navigation, so queries starting from that set can
        /// include rows of this one.
        /// </summary>
        public virtual DbSet<tblIvoice> tblIvoice { get; set; }
        public virtual DbSet<District> District { get; set; }
        public virtual DbSet<ProcessOldCircular> ProcessOldCircular { get; set; }
        public virtual DbSet<tblInvoiceDeleted> tblInvoiceDeleted { get; set; }
        public virtual DbSet<Declaration400Invoice> Declaration400Invoice { get; set; }
        public virtual DbSet<tblInvoiceDetailXKKVCBN> tblInvoiceDetailXKKVCBN { get; set; }
        /// <summary>
        /// The personal income tax sets are tied together by navigation properties in their entity
        /// classes, together with PersonalIncomeTax further down. PersonalIncomeTaxFormNo holds
        /// PersonalIncomeTaxTempt rows, each PersonalIncomeTaxTempt holds
        /// PersonIncomeTaxNoticeIssued rows, and each notice holds PersonalIncomeTax rows. A query
        /// can start from any of these sets and walk the chain with Include or the navigations.
        /// </summary>
        public virtual DbSet<DeclarationPersonalIncomeTax> DeclarationPersonalIncomeTax { get; set; }
        public virtual DbSet<Employee> Employee { get; set; }
        public virtual DbSet<PersonalIncomeTaxFormNo> PersonalIncomeTaxFormNo { get; set; }
        public virtual DbSet<PersonalIncomeTaxMessage> PersonalIncomeTaxMessage { get; set; }
        public virtual DbSet<PersonalIncomeTaxTempt> PersonalIncomeTaxTempt { get; set; }
        /// <summary>
        /// PersonIncomeTaxDeclarationCertificate rows carry navigations to both
        /// DeclarationPersonalIncomeTax and tblSignCer, so loading one of them can pull in either
        /// side.
        /// </summary>
        public virtual DbSet<PersonIncomeTaxDeclarationCertificate> PersonIncomeTaxDeclarationCertificate { get; set; }
        public virtual DbSet<PersonIncomeTaxNoticeIssued> PersonIncomeTaxNoticeIssued { get; set; }
        public virtual DbSet<tblContractIncomeTax> tblContractIncomeTax { get; set; }
        public virtual DbSet<DocumentSampleHistory> DocumentSampleHistory { get; set; }
        public virtual DbSet<PersonalIncomeContract> PersonalIncomeContract { get; set; }
        public virtual DbSet<tblCusDocumentTempt> tblCusDocumentTempt { get; set; }
        public virtual DbSet<UserReportTaxcode> UserReportTaxcode { get; set; }
        public virtual DbSet<SignHSMFail> SignHSMFail { get; set; }
        public virtual DbSet<UploadHistoryDocument> UploadHistoryDocument { get; set; }
        public virtual DbSet<tblAdjustedInvoice> tblAdjustedInvoice { get; set; }
        public virtual DbSet<PersonalIncomeTax> PersonalIncomeTax { get; set; }
        public virtual DbSet<CustomerLicense> CustomerLicense { get; set; }
        public virtual DbSet<SignProcess> SignProcess { get; set; }
        public virtual DbSet<tblAdjustedPITDocument> tblAdjustedPITDocument { get; set; }
        public virtual DbSet<tblLogHistory> tblLogHistory { get; set; }
        public virtual DbSet<tblReplacedPITDocument> tblReplacedPITDocument { get; set; }
        public virtual DbSet<DeclarationPIT11> DeclarationPIT11 { get; set; }
        /// <summary>
        /// DeclarationPIT11Detail rows can also be reached through the DeclarationPIT11Detail
        /// collection of a PersonalIncomeTax. Adding a detail to that collection and calling
        /// SaveChanges inserts it without going through this set.
        /// </summary>
        public virtual DbSet<DeclarationPIT11Detail> DeclarationPIT11Detail { get; set; }
        public virtual DbSet<CustomerHSMLicense> CustomerHSMLicense { get; set; }
        public virtual DbSet<KafkaTopics> KafkaTopics { get; set; }
        public virtual DbSet<tblContract> tblContract { get; set; }
        public virtual DbSet<CustomerPOSLicense> CustomerPOSLicense { get; set; }
        public virtual DbSet<ThirdParty> ThirdParty { get; set; }
        public virtual DbSet<InputInvoiceSyncAction> InputInvoiceSyncAction { get; set; }
        public virtual DbSet<ExternalInvoice> ExternalInvoice { get; set; }
        public virtual DbSet<ExternalInvoiceDetail> ExternalInvoiceDetail { get; set; }
        public virtual DbSet<ExternalNoticeissued> ExternalNoticeissued { get; set; }
        public virtual DbSet<PackageGroup> PackageGroup { get; set; }
        public virtual DbSet<InvoiceTaxFee> InvoiceTaxFee { get; set; }
        public virtual DbSet<PaymentIncoming> PaymentIncoming { get; set; }
        public virtual DbSet<PaymentMethod> PaymentMethod { get; set; }
        public virtual DbSet<PaymentRecords> PaymentRecords { get; set; }
        public virtual DbSet<InvoiceTaxFeeDraft> InvoiceTaxFeeDraft { get; set; }
        public virtual DbSet<ExternalInvoiceRelatedProcess> ExternalInvoiceRelatedProcess { get; set; }
        public virtual DbSet<ExternalInvoiceRelatedProcessDoc> ExternalInvoiceRelatedProcessDoc { get; set; }
        public virtual DbSet<CustomerInvoiceResearch> CustomerInvoiceResearch { get; set; }
        public virtual DbSet<CustomerResearch> CustomerResearch { get; set; }
    }
}
