using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using System.Runtime.ExceptionServices;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Einvoince.Domain;
using Einvoince.Service.Mapping;
using log4net;

namespace Einvoince.Service
{
    /// <summary>
    /// Base of every business class: one DatabaseFactory (so one EinvoinceEntities context) per
    /// instance, shared by all the repositories the class builds; SaveChanges commits them.
    /// </summary>
    public abstract class BLLBase
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(BLLBase));

        private static readonly Lazy<IMapper> sharedMapper =
            new Lazy<IMapper>(() => MappingProfile.InitializeAutoMapper().CreateMapper());

        /// <summary>
        /// An empty connection string means the configured one (CGlobal.ConnectionString).
        /// </summary>
        protected BLLBase(string connectionString = "")
        {
            DatabaseFactory = new DatabaseFactory<EinvoinceEntities>(
                string.IsNullOrEmpty(connectionString) ? CGlobal.ConnectionString : connectionString);
        }

        public IDatabaseFactory<EinvoinceEntities> DatabaseFactory { get; private set; }

        protected IMapper mapper
        {
            get { return sharedMapper.Value; }
        }

        protected DateTime Now
        {
            get { return DateTime.Now; }
        }

        public void SaveChanges()
        {
            DatabaseFactory.Get().SaveChanges();
        }

        public List<T> Query<T>(string sql)
        {
            return DatabaseFactory.Get().Database.SqlQuery<T>(sql).ToList();
        }

        /// <summary>
        /// Logs the error and throws it on: entity validation failures become a BusinessException
        /// with the validation messages, every other exception is rethrown as it is.
        /// </summary>
        protected void CatchError(Exception ex)
        {
            log.Error(ex);
            var validation = ex as DbEntityValidationException;
            if (validation != null)
            {
                throw new BusinessException(string.Join("; ", validation.EntityValidationErrors
                    .SelectMany(e => e.ValidationErrors)
                    .Select(e => e.PropertyName + ": " + e.ErrorMessage)));
            }
            ExceptionDispatchInfo.Capture(ex).Throw();
        }
    }
}
