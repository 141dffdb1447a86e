using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonalIncomeTaxFormNo"/> DAL.
    /// 
    /// </summary>
    public interface IPersonalIncomeTaxFormNoDAL : IRepositoryBase<PersonalIncomeTaxFormNo>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonalIncomeTaxFormNo"/> class.
    /// 
    /// </summary>
    public class PersonalIncomeTaxFormNoDAL : RepositoryBase<EinvoinceEntities, PersonalIncomeTaxFormNo>, IPersonalIncomeTaxFormNoDAL
    {
        /// <summary>
        /// Built over the factory's context; form numbers read here are the same tracked instances
        /// that templates reach through their navigation property.
        /// </summary>
        public PersonalIncomeTaxFormNoDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
