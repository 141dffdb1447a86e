/*
 * Models one Declaration300Detail line holding a ParentID and a Declaration300 navigation,
 * optionally tied to a tblIvoice row, and exposes it through Declaration300DetailDAL over
 * RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class Declaration300Detail
    {
        public int ID { get; set; }
        public string TemptCode { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// Most invoice fields are nullable, so a line can exist with no invoice number, date or
        /// InvoiceID.
        /// </summary>
        public int? InvoiceNumber { get; set; }
        public System.DateTime? InvoiceDate { get; set; }
        public long? InvoiceID { get; set; }
        public string TaxID { get; set; }
        public int? InvoiceType { get; set; }
        public int? InvoiceTypeType { get; set; }
        public int? Type { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Non-nullable, so an unset line reads 0.
        /// </summary>
        public int ParentID { get; set; }
        public string MCQTCap { get; set; }
        public int? TTTNCCQT { get; set; }
        public System.DateTime? DateStatus { get; set; }
        public string MTLoi { get; set; }
        public int? CMTMTTien { get; set; }
        public int? Status { get; set; }

        public virtual Declaration300 Declaration300 { get; set; }
        /// <summary>
        /// Both navigations are virtual so Entity Framework can override them in proxies.
        /// </summary>
        public virtual tblIvoice tblIvoice { get; set; }
    }

    public class Declaration300DetailDAL : RepositoryBase<EinvoinceEntities, Declaration300Detail>, IDeclaration300DetailDAL
    {
        public Declaration300DetailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IDeclaration300DetailDAL : IRepositoryBase<Declaration300Detail>
    {
    }
}
