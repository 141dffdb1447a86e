/*
 * Declares the tblCusivoiceTempt record, which owns a collection of tblIvoiceTempt rows, together
 * with its repository. The repository only forwards the database factory to RepositoryBase.
 * tblCustomer also holds a tblIvoiceTempt collection, so template rows can be reached both from a
 * customer and from this record.
 */
using System;
using System.Collections.Generic;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblCusivoiceTempt
    {
        /// <summary>
        /// The constructor starts tblIvoiceTempt as an empty HashSet, so code can add related
        /// templates to a new instance without checking for null first.
        /// </summary>
        public tblCusivoiceTempt()
        {
            this.tblIvoiceTempt = new HashSet<tblIvoiceTempt>();
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public int InvoiceType { get; set; }
        public Nullable<int> RowinPage { get; set; }
        public Nullable<int> lang { get; set; }
        public string Datefotmat { get; set; }
        public string Image { get; set; }
        public bool CQT { get; set; }
        /// <summary>
        /// KPTQuan, CMTMTTien and ExcludeSign are nullable ints, so the type itself sets no value
        /// for them when they are absent.
        /// </summary>
        public Nullable<int> KPTQuan { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public Nullable<int> ExcludeSign { get; set; }

        public virtual ICollection<tblIvoiceTempt> tblIvoiceTempt { get; set; }
    }

    public class tblCusivoiceTemptDAL : RepositoryBase<EinvoinceEntities, tblCusivoiceTempt>,  ItblCusivoiceTemptDAL
    {
        public tblCusivoiceTemptDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblCusivoiceTemptDAL : IRepositoryBase<tblCusivoiceTempt>
    {
    }
}
