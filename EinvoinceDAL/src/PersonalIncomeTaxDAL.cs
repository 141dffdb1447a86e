using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonalIncomeTax"/> DAL.
    /// 
    /// </summary>
    public interface IPersonalIncomeTaxDAL : IRepositoryBase<PersonalIncomeTax>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonalIncomeTax"/> class.
    /// 
    /// </summary>
    public class PersonalIncomeTaxDAL : RepositoryBase<EinvoinceEntities, PersonalIncomeTax>, IPersonalIncomeTaxDAL
    {
        /// <summary>
        /// The context comes from the injected factory, so changes made here are saved together
        /// with other repositories sharing that factory's context.
        /// </summary>
        public PersonalIncomeTaxDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
