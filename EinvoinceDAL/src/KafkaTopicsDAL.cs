/*
 * Repository for KafkaTopics rows. Its constructor passes the EinvoinceEntities factory to
 * RepositoryBase, and the interface adds no members.
 */
using System.Linq.Expressions;
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public partial class KafkaTopicsDAL : RepositoryBase<EinvoinceEntities, KafkaTopics>, IKafkaTopicsDAL
    {
        public KafkaTopicsDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory) { }
    }
    public interface IKafkaTopicsDAL : IRepositoryBase<KafkaTopics>
    {
    }
}
