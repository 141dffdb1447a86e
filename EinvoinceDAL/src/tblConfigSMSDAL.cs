/*
 * Declares the tblConfigSMS record and its repository; the repository only forwards the database
 * factory to RepositoryBase and defines no queries.
 */
using System;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblConfigSMS
    {
        public int Id { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Number and CustomerId are nullable, so this type does not require an SMS configuration
        /// row to name a count or a customer.
        /// </summary>
        public Nullable<int> Number { get; set; }
        public Nullable<int> CustomerId { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }

    public class tblConfigSMSDAL : RepositoryBase<EinvoinceEntities, tblConfigSMS>, ItblConfigSMSDAL
    {
        public tblConfigSMSDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblConfigSMSDAL : IRepositoryBase<tblConfigSMS>
    {
    }
}
