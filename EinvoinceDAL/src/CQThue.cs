/*
 * Holds CQThue rows, each a string Id, a string ParentId and a Name, and exposes them through
 * CQThueDAL, which adds nothing to RepositoryBase beyond passing on its database factory.
 */
using Einvoince.DAL.Infrastructure;

namespace Einvoince.DAL
{
    public class CQThue
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Name { get; set; }
    }

    public class CQThueDAL : RepositoryBase<EinvoinceEntities, CQThue>, ICQThueDAL
    {
        public CQThueDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ICQThueDAL : IRepositoryBase<CQThue>
    {
    }
}
