/*
 * Repository for Employee over EinvoinceEntities, adding nothing to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class EmployeeDAL : RepositoryBase<EinvoinceEntities, Employee>, IEmployeeDAL
    {
        public EmployeeDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IEmployeeDAL : IRepositoryBase<Employee>
    {
    }
}
