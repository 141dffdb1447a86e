using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    /// <summary>
    /// Interface for the <see cref="ProcessOldCircular"/> DAL.
    /// 
    /// </summary>
    public interface IProcessOldCircularDAL : IRepositoryBase<ProcessOldCircular>
    {
    }

    /// <summary>
    /// Class representing the data access layer for the <see cref="ProcessOldCircular"/> class.
    /// 
    /// </summary>
    public class ProcessOldCircularDAL : RepositoryBase<EinvoinceEntities, ProcessOldCircular>, IProcessOldCircularDAL
    {
        /// <summary>
        /// Relies on the factory's shared context, so records here are saved alongside any related
        /// invoice changes made through other repositories.
        /// </summary>
        public ProcessOldCircularDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
