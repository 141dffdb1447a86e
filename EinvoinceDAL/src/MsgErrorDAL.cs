/*
 * Repository for MsgError rows. The constructor only hands the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class MsgErrorDAL : RepositoryBase<EinvoinceEntities, MsgError>, IMsgErrorDAL
    {
        public MsgErrorDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface IMsgErrorDAL : IRepositoryBase<MsgError>
    {
    }
}
