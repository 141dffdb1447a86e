using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonalIncomeContract"/> DAL.
    /// 
    /// </summary>
    public interface IPersonalIncomeContractDAL : IRepositoryBase<PersonalIncomeContract>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonalIncomeContract"/> class.
    /// 
    /// </summary>
    public class PersonalIncomeContractDAL : RepositoryBase<EinvoinceEntities, PersonalIncomeContract>, IPersonalIncomeContractDAL
    {
        /// <summary>
        /// The repository takes the context from the injected factory rather than creating one, so
        /// every repository built from the same factory works against whatever context that factory
        /// hands out.
        /// </summary>
        public PersonalIncomeContractDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
