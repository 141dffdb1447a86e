/*
 * Stores a string Value under an Id for one customer, tied by CustomerId and the tblCustomer
 * navigation, and exposes it through ConfigCustomerDAL over RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class ConfigCustomer
    {
        public string Id { get; set; }
        public int CustomerId { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can override it in a proxy.
        /// </summary>
        public virtual tblCustomer tblCustomer { get; set; }
    }

    public class ConfigCustomerDAL : RepositoryBase<EinvoinceEntities, ConfigCustomer>, IConfigCustomerDAL
    {
        public ConfigCustomerDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IConfigCustomerDAL : IRepositoryBase<ConfigCustomer>
    {
    }
}
