/*
 * Declares the tblConfigDiscount record and its repository, which forwards the database factory to
 * RepositoryBase and adds nothing else. All data access for these rows goes through the generic
 * base.
 */
using Einvoince.DAL.Infrastructure;
using System;
namespace Einvoince.DAL
{
    public class tblConfigDiscount
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// quantum, value and type are nullable ints, and this class sets no range or meaning for
        /// them, so a row can hold null or any int in each.
        /// </summary>
        public Nullable<int> quantum { get; set; }
        public Nullable<int> value { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> type { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }

    public class tblConfigDiscountDAL : RepositoryBase<EinvoinceEntities, tblConfigDiscount>, ItblConfigDiscountDAL
    {
        public tblConfigDiscountDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblConfigDiscountDAL : IRepositoryBase<tblConfigDiscount>
    {
    }
}
