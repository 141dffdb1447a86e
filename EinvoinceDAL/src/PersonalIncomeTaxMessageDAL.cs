using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonalIncomeTaxMessage"/> DAL.
    /// 
    /// </summary>
    public interface IPersonalIncomeTaxMessageDAL : IRepositoryBase<PersonalIncomeTaxMessage>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonalIncomeTaxMessage"/> class.
    /// 
    /// </summary>
    public class PersonalIncomeTaxMessageDAL : RepositoryBase<EinvoinceEntities, PersonalIncomeTaxMessage>, IPersonalIncomeTaxMessageDAL
    {
        /// <summary>
        /// The context is supplied by the factory, so this repository never owns or disposes it and
        /// saving depends on the shared unit of work.
        /// </summary>
        public PersonalIncomeTaxMessageDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
