/*
 * Declares the tblCustomer record, the hub that other rows hang from, and its repository. The
 * entity keeps six navigation collections: customer configs, messages, invoice templates, signing
 * certificates, deleted invoices and income-tax templates. The repository class only forwards the
 * database factory to RepositoryBase, so loading and saving customers relies on the generic base.
 * Many settings are stored as loosely typed strings or ints, and their meaning is not enforced in
 * this class.
 */
using System;
using System.Collections.Generic;

using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class tblCustomer
    {
        /// <summary>
        /// Each of the six navigation collections starts as an empty HashSet, so a newly
        /// constructed customer can have related rows added at once without null checks.
        /// </summary>
        public tblCustomer()
        {
            this.ConfigCustomer = new HashSet<ConfigCustomer>();
            this.Message = new HashSet<Message>();
            this.tblIvoiceTempt = new HashSet<tblIvoiceTempt>();
            this.tblSignCer = new HashSet<tblSignCer>();
            this.tblInvoiceDeleted = new HashSet<tblInvoiceDeleted>();
            this.PersonalIncomeTaxTempt = new HashSet<PersonalIncomeTaxTempt>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Taxcode { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string website { get; set; }
        public string RepName { get; set; }
        public string RepPosition { get; set; }
        public string AccBank { get; set; }
        public string Bank { get; set; }
        public string BankNumber { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        /// <summary>
        /// AgencyId is a nullable long here, while AgencyId on tblContract and tblEContract is a
        /// nullable int, so copying the value between them needs a conversion.
        /// </summary>
        public Nullable<long> AgencyId { get; set; }
        public int Status { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// IsKeepInvocie and BackInvocie are ints, while IsReport, IsDateOfInvoice and IsSMS are
        /// strings, so these flag-like settings do not share one type and each must be read in its
        /// own form.
        /// </summary>
        public int IsKeepInvocie { get; set; }
        public string IsReport { get; set; }
        public string IsDateOfInvoice { get; set; }
        public string IsSMS { get; set; }
        public bool IsServiceCheck { get; set; }
        public string ProvinceId { get; set; }
        public int BackInvocie { get; set; }
        public string CQThue { get; set; }
        public Nullable<int> OldId { get; set; }
        public Nullable<int> System { get; set; }
        public Nullable<int> allowNegativeTotal { get; set; }
        public string RepresentId { get; set; }
        public Nullable<System.DateTime> RepresentIdDate { get; set; }
        public string RepresentPlace { get; set; }
        /// <summary>
        /// The collections are virtual, so a derived type, such as a lazy-loading proxy, can
        /// override them.
        /// </summary>
        public virtual ICollection<ConfigCustomer> ConfigCustomer { get; set; }
        public virtual ICollection<Message> Message { get; set; }
        public virtual ICollection<tblIvoiceTempt> tblIvoiceTempt { get; set; }
        public virtual ICollection<tblSignCer> tblSignCer { get; set; }
        public virtual ICollection<tblInvoiceDeleted> tblInvoiceDeleted { get; set; }
        public virtual ICollection<PersonalIncomeTaxTempt> PersonalIncomeTaxTempt { get; set; }
    }


    public class tblCustomerDAL : RepositoryBase<EinvoinceEntities, tblCustomer>, ItblCustomerDAL
    {
        public tblCustomerDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblCustomerDAL : IRepositoryBase<tblCustomer>
    {
    }
}
