/*
 * Models a Declaration300 header with string fields, several nullable dates, a SignXmlFile string,
 * status and audit columns, and holds a collection of Declaration300Detail rows; Declaration300DAL
 * exposes it through RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Data.Entity;
using System.Collections.Generic;
namespace Einvoince.DAL
{
    public class Declaration300
    {
        /// <summary>
        /// Starts the detail collection as an empty HashSet so new headers can take detail rows
        /// without a null check.
        /// </summary>
        public Declaration300()
        {
            this.Declaration300Detail = new HashSet<Declaration300Detail>();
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
        public Nullable<int> Loai { get; set; }
        public string So { get; set; }
        public Nullable<System.DateTime> NTBCCQT { get; set; }
        public string MDVQHNSach { get; set; }
        public string DDanh { get; set; }
        public Nullable<System.DateTime> NTBao { get; set; }
        /// <summary>
        /// Non-nullable, so a new header reads 0, while DateStatusDK and MTLoi stay null until set.
        /// </summary>
        public int Status { get; set; }
        public Nullable<System.DateTime> DateStatusDK { get; set; }
        public string MTLoi { get; set; }
        /// <summary>
        /// SoTax and NTBaoTax are separate from So and NTBao and can hold different values.
        /// </summary>
        public string SoTax { get; set; }
        public Nullable<System.DateTime> NTBaoTax { get; set; }
        public string CDanh { get; set; }
    
        public virtual ICollection<Declaration300Detail> Declaration300Detail { get; set; }
    }
	
	public class Declaration300DAL : RepositoryBase<EinvoinceEntities, Declaration300>, IDeclaration300DAL
    {
        public Declaration300DAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IDeclaration300DAL : IRepositoryBase<Declaration300>
    {
    }
}
