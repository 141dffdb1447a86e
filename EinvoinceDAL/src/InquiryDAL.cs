/*
 * Repository for Inquiry over EinvoinceEntities, adding nothing to RepositoryBase.
 */
namespace Einvoince.DAL
{
    using Einvoince.DAL.Infrastructure;

    public class InquiryDAL : RepositoryBase<EinvoinceEntities, Inquiry>, IInquiryDAL
    {
        public InquiryDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {

        }
    }
    public interface IInquiryDAL : IRepositoryBase<Inquiry>
    {
    }
}
