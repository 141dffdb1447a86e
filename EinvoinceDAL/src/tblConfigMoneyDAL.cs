/*
 * Declares the tblConfigMoney settings record and its repository, which only hands the database
 * factory to RepositoryBase. Loading and saving these settings therefore uses the generic base
 * alone.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class tblConfigMoney
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Unlike most entities here, the Round* settings are non-nullable ints, so a setting that
        /// was never assigned reads as 0 rather than null.
        /// </summary>
        public int RoundProductPrice { get; set; }
        public int RoundAmountProduct { get; set; }
        public int RoundAmountBeforeTax { get; set; }
        public int RoundAmountTax { get; set; }
        public int RoundAmountAfterTax { get; set; }
        public string SplitNgan { get; set; }
        public string SplitThapPhan { get; set; }
        public string DonViLe { get; set; }
        public int RoundProductQuantity { get; set; }
    }

    public class tblConfigMoneyDAL : RepositoryBase<EinvoinceEntities, tblConfigMoney>, ItblConfigMoneyDAL
    {
        public tblConfigMoneyDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }

    }
    public interface ItblConfigMoneyDAL : IRepositoryBase<tblConfigMoney>
    {
    }
}
