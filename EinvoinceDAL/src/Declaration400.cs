/*
 * Models a Declaration400 header with int and string fields, an NLap date, a SignXmlFile string,
 * status fields, MoneyCode, BranchId and GuideId plus audit fields, and holds
 * Declaration400Product and Declaration400Invoice collections; Declaration400DAL exposes it
 * through RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace Einvoince.DAL
{
    public class Declaration400
    {
        /// <summary>
        /// Seeds both child collections with empty HashSets so a new header can take product and
        /// invoice rows straight away.
        /// </summary>
        public Declaration400()
        {
            this.Declaration400Product = new HashSet<Declaration400Product>();
            this.Declaration400Invoice = new HashSet<Declaration400Invoice>();
        }
    
        public int ID { get; set; }
        /// <summary>
        /// SBTHDLieu, LDau, HDDIn and LHHoa are non-nullable and read 0 until set; BSLThu may be
        /// null.
        /// </summary>
        public int SBTHDLieu { get; set; }
        public string LKDLieu { get; set; }
        public string KDLieu { get; set; }
        public int LDau { get; set; }
        public Nullable<int> BSLThu { get; set; }
        /// <summary>
        /// Non-nullable, so an unset header holds DateTime.MinValue.
        /// </summary>
        public System.DateTime NLap { get; set; }
        public int HDDIn { get; set; }
        public int LHHoa { get; set; }
        public string TNNT { get; set; }
        public string MST { get; set; }
        /// <summary>
        /// Carries CreateBy, ModifiedBy and ModifiedDate but no creation date column.
        /// </summary>
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> CustomerID { get; set; }
        public string SignXmlFile { get; set; }
        public int Status { get; set; }
        public Nullable<System.DateTime> DateStatusHD { get; set; }
        public string MTLoi { get; set; }
        public Nullable<int> LTH { get; set; }
        public Nullable<int> CMTMTTien { get; set; }
        public string MoneyCode { get; set; }
        public Nullable<int> BranchId { get; set; }
        public string GuideId { get; set; }

        public virtual ICollection<Declaration400Product> Declaration400Product { get; set; }
        public virtual ICollection<Declaration400Invoice> Declaration400Invoice { get; set; }     
    }

	public class Declaration400DAL : RepositoryBase<EinvoinceEntities, Declaration400>, IDeclaration400DAL
	{
		public Declaration400DAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
			: base(databaseFactory)
		{
		}
	}
    public interface IDeclaration400DAL : IRepositoryBase<Declaration400>
    {
    }
}
