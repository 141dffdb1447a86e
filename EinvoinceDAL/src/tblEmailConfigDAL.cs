/*
 * Declares the tblEmailConfig record, which holds mail server settings and message text per
 * customer, and its repository. The repository only passes the database factory to RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    public class tblEmailConfig
    {
        public int Id { get; set; }
        public string ServerMail { get; set; }
        /// <summary>
        /// Port is nullable, so code that builds a mail connection from this row has to supply a
        /// value when it is null.
        /// </summary>
        public Nullable<int> Port { get; set; }
        public string Email { get; set; }
        public string AccountEmail { get; set; }
        public string PasswordEmail { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// CustomerId is nullable, so this type allows an email configuration row that names no
        /// customer.
        /// </summary>
        public Nullable<int> CustomerId { get; set; }
        public string Title { get; set; }
        public string Containt { get; set; }
        public string MailType { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }

    public class tblEmailConfigDAL : RepositoryBase<EinvoinceEntities, tblEmailConfig>, ItblEmailConfigDAL
    {
        public tblEmailConfigDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
            : base(databaseFactory)
        {
        }
    }
    public interface ItblEmailConfigDAL : IRepositoryBase<tblEmailConfig>
    {
    }
}
