using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="PersonIncomeTaxNoticeIssued"/> DAL.
    /// 
    /// </summary>
    public interface IPersonIncomeTaxNoticeIssuedDAL : IRepositoryBase<PersonIncomeTaxNoticeIssued>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="PersonIncomeTaxNoticeIssued"/> class.
    /// 
    /// </summary>
    public class PersonIncomeTaxNoticeIssuedDAL : RepositoryBase<EinvoinceEntities, PersonIncomeTaxNoticeIssued>, IPersonIncomeTaxNoticeIssuedDAL
    {
        /// <summary>
        /// The context comes from the injected factory; notices and the documents numbered from
        /// them are tracked by the same context instance.
        /// </summary>
        public PersonIncomeTaxNoticeIssuedDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
