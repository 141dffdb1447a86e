/*
 * Models an alert with a TaxCode, Title, Content, a From and to date pair and three nullable Show
 * flags, and exposes it through AlertDAL, which only hands its database factory to RepositoryBase.
 */
using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
    public class Alert
    {
        public int Id { get; set; }
        public string TaxCode { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime From { get; set; }
        public DateTime to { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from any integer value.
        /// </summary>
        public Nullable<int> ShowAdmin { get; set; }
        public Nullable<int> ShowAgency { get; set; }
        public Nullable<int> ShowUser { get; set; }
    }
    public class AlertDAL : RepositoryBase<EinvoinceEntities, Alert>, IAlertDAL
    {
        public AlertDAL(IDatabaseFactory<EinvoinceEntities> databaseFactory)
           : base(databaseFactory)
        {
        }
    }
    public interface IAlertDAL : IRepositoryBase<Alert>
    {
    }
}
