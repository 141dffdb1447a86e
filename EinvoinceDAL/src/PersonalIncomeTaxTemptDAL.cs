using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonalIncomeTaxTempt"/> DAL.
    /// 
    /// </summary>
    public interface IPersonalIncomeTaxTemptDAL : IRepositoryBase<PersonalIncomeTaxTempt>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonalIncomeTaxTempt"/> class.
    /// 
    /// </summary>
    public class PersonalIncomeTaxTemptDAL : RepositoryBase<EinvoinceEntities, PersonalIncomeTaxTempt>, IPersonalIncomeTaxTemptDAL
    {
        /// <summary>
        /// Uses the factory's context, so templates loaded here share tracking with their form
        /// numbers, customers and notices in that context.
        /// </summary>
        public PersonalIncomeTaxTemptDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
