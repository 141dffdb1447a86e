/*
 * Repository for Message rows. Its constructor forwards the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds nothing.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class MessageDAL : RepositoryBase<EinvoinceEntities, Message>, IMessageDAL
    {
        public MessageDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IMessageDAL : IRepositoryBase<Message>
    {
    }
}
