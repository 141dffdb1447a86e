/*
 * Models a DeclarationPIT11 header with the same columns as Declaration300, holding
 * DeclarationPIT11Detail rows instead, and exposes it through DeclarationPIT11DAL over
 * RepositoryBase.
 */
using System;
using System.Collections.Generic;
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class DeclarationPIT11
    {
        /// <summary>
        /// Starts the detail collection empty so new headers can take detail rows without a null
        /// check.
        /// </summary>
        public DeclarationPIT11()
        {
            this.DeclarationPIT11Detail = new HashSet<DeclarationPIT11Detail>();
        }
    
        public int ID { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string SignXmlFile { get; set; }
        public Nullable<int> CustomerID { get; set; }
        /// <summary>
        /// Loai, CustomerID and the dates are nullable; only ID and Status are non-nullable value
        /// types and read 0 when unset.
        /// </summary>
        public Nullable<int> Loai { get; set; }
        public string So { get; set; }
        public Nullable<System.DateTime> NTBCCQT { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        public int Status { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string MTLoi { get; set; }
        /// <summary>
        /// SoTax and NTBaoTax sit beside So and NTBao as separate values.
        /// </summary>
        public string SoTax { get; set; }
        public Nullable<System.DateTime> NTBaoTax { get; set; }
        public string CDanh { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can back it with a proxy collection.
        /// </summary>
        public virtual ICollection<DeclarationPIT11Detail> DeclarationPIT11Detail { get; set; }
    }
	 
	public class DeclarationPIT11DAL : RepositoryBase<EinvoinceEntities, DeclarationPIT11>, IDeclarationPIT11DAL
    {
        public DeclarationPIT11DAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IDeclarationPIT11DAL : IRepositoryBase<DeclarationPIT11>
    {
    }
}
