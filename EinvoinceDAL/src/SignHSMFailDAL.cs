/*
 * SignHSMFail repository built on RepositoryBase; the constructor only forwards the factory, and
 * ISignHSMFailDAL declares no further members.
 */
using Einvoince.DAL.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Einvoince.DAL
{
    public class SignHSMFailDAL : RepositoryBase<EinvoinceEntities, SignHSMFail>, ISignHSMFailDAL
    {
        public SignHSMFailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ISignHSMFailDAL : IRepositoryBase<SignHSMFail>
    {
    }
}
