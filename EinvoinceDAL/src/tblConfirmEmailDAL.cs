/*
 * Holds a Code and Email pair plus its repository. The class declares no Id, so the key comes from
 * the EinvoinceEntities mapping, and the repository only forwards its factory.
 */
using Einvoince.DAL.Infrastructure;
namespace Einvoince.DAL
{
    public class tblConfirmEmail
    {
        public string Code { get; set; }
        public string Email { get; set; }

    }


    public class tblConfirmEmailDAL : RepositoryBase<EinvoinceEntities, tblConfirmEmail>, ItblConfirmEmailDAL
    {
        public tblConfirmEmailDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblConfirmEmailDAL : IRepositoryBase<tblConfirmEmail>
    {
    }
}
