/*
 * Reads and writes configuration values at several levels (system defaults, admin-wide, per
 * customer and per user), plus money rounding formats and email settings. Writes look a row up by
 * key, add it if missing or change it otherwise, then call SaveChanges. Customer-level writes also
 * drop that customer's entry from ConfigCachingProvider. As a result, the next getConfigs call
 * rebuilds the merged list of defaults, money formats and customer overrides instead of serving a
 * stale cached copy.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Security.Cryptography;
using System.Dynamic;
using Einvoince.Service.Cache;

namespace Einvoince.Service
{
    public class ConfigBLL : BLLBase
    {
        private IConfigDAL configDAL;
        private IConfigAdminDAL configAdminDAL;
        private IConfigUserDAL configUserDAL;
        private IConfigCustomerDAL configCustomerDAL;
        private ItblLogActionDAL logActionDAL;

        private ItblConfigMoneyDAL moneyDAL;
        private ItblEmailConfigDAL emailDAL;

        /// <summary>
        /// Every data-access object is built over the same DatabaseFactory from the base class; an
        /// empty connection string is passed on unchanged to the base constructor.
        /// </summary>
        public ConfigBLL(String connectionString = "") : base(connectionString)
        {
            this.configDAL = new ConfigDAL(this.DatabaseFactory);
            this.configAdminDAL = new ConfigAdminDAL(this.DatabaseFactory);
            this.configUserDAL = new ConfigUserDAL(this.DatabaseFactory);
            this.configCustomerDAL = new ConfigCustomerDAL(this.DatabaseFactory);
            this.logActionDAL = new tblLogActionDAL(this.DatabaseFactory);
            this.moneyDAL = new tblConfigMoneyDAL(DatabaseFactory);
            this.emailDAL = new tblEmailConfigDAL(DatabaseFactory);
        }

        public List<ConfigDataModel> GetConfigAdmins()
        {
            return this.configAdminDAL.GetAll().Select(e => new ConfigDataModel
            {
                Id = e.Id,
                Value = e.Value
            }).ToList();
        }
        /// <summary>
        /// Returns the raw customer rows without defaults; a customer with no rows gets an empty
        /// list.
        /// </summary>
        public List<ConfigDataModel> GetConfigCusromers(int customerId)
        {
            return this.configCustomerDAL.GetAll().Where(e=>e.CustomerId == customerId).Select(e => new ConfigDataModel
            {
                Id = e.Id,
                Value = e.Value
            }).ToList();
        }
        /// <summary>
        /// The moneyCodes filter runs in memory after the query, keeping rows whose Id begins with
        /// any given code. For example, code "X" keeps "X|RoundAmountTax" but drops
        /// "Y|RoundAmountTax". A null or empty list keeps every row of the customer.
        /// </summary>
        public List<ConfigDataModel> GetConfigCustomers(int customerId  =0, List<String> moneyCodes = null)
        {
            List<ConfigDataModel> values = this.configCustomerDAL.GetAll().Where(e => e.CustomerId == customerId).Select(
                e => new ConfigDataModel
                {
                    Id = e.Id,
                    Value = e.Value
                }).ToList();
            if (moneyCodes!=null && moneyCodes.Count >0)
            {
                values = values.Where(e => moneyCodes.Any(code => e.Id.StartsWith(code))).ToList();
            }
            return values;
        }


        public List<ConfigDataModel> GetConfigUsers(int userId)
        {
            return this.configUserDAL.GetAll().Where(e => e.User_Id == userId).Select(e => new ConfigDataModel
            {
                Id = e.Id,
                User_Id = e.User_Id,
                Value = e.Value
            }).ToList();
        }
        /// <summary>
        /// Throws BusinessException when the customer has no row whose Id starts with Code.
        /// Otherwise it deletes every such row, not just the first, then clears the customer's
        /// cached config so getConfigs rebuilds it.
        /// </summary>
        public void DeleteMoneyFromat(String Code, int CustomerId)
        {
            var Config = this.configCustomerDAL.GetAll().Where(e => e.Id.StartsWith(Code) && e.CustomerId == CustomerId).FirstOrDefault();
            if (Config == null)
                throw new BusinessException("");
            this.configCustomerDAL.Delete(e=> e.Id.StartsWith(Code) && e.CustomerId == CustomerId);
            SaveChanges();
            ConfigCachingProvider.Instance.DeleteCustomerConfig(CustomerId);
        }

        public string GetConfigValue(string key)
        {
            var config = this.configAdminDAL.GetAll().FirstOrDefault(e => e.Id == key);
            if (config == null) return null;
            return config.Value;
        }
        /// <summary>
        /// Upsert on the admin table. Value is assigned after the Add or Update branch, so both
        /// paths share that one assignment, which SaveChanges then persists.
        /// </summary>
        public void UpdateConfig(string key, string value)
        {
            var config = this.configAdminDAL.GetAll().FirstOrDefault(e => e.Id == key);
            if (config == null)
            {
                config = new ConfigAdmin();
                config.Id = key;
                this.configAdminDAL.Add(config);
            }
            else
            {
                this.configAdminDAL.Update(config);
            }
            config.Value = value;
            SaveChanges();
        }

        public string GetConfigUser(string key, int userId)
        {
            var config = this.configUserDAL.GetAll().FirstOrDefault(e => e.Id == key && e.User_Id == userId);
            if (config == null) return null;
            return config.Value;
        }
        /// <summary>
        /// Adds a new user row without checking for an existing row with the same Id and User_Id;
        /// UpdateUserConfig is the path that looks one up first.
        /// </summary>
        public void InsertConfigUser(ConfigDataModel model)
        {
            ConfigUser user = new ConfigUser();
            user.Id = model.Id;
            user.User_Id = model.User_Id;
            user.Value = model.Value;
            this.configUserDAL.Add(user);
            SaveChanges();
        }
        /// <summary>
        /// Prefix match on Id. The customer id is returned in the model's User_Id field, since
        /// ConfigDataModel is shared with the user-level methods.
        /// </summary>
        public List<ConfigDataModel> GetCustomerCofig(String Code, int customerId)
        {
            return this.configCustomerDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id.StartsWith(Code)).Select(e => new ConfigDataModel
            {
                Id = e.Id,
                User_Id = e.CustomerId,
                Value = e.Value
            }).ToList();
        }
        public string GetConfigCustomer(string key, int customerId)
        {
            var config = this.configCustomerDAL.GetAll().FirstOrDefault(e => e.Id == key && e.CustomerId == customerId);
            if (config == null) return null;
            return config.Value;
        }
        /// <summary>
        /// Upsert on the customer table keyed by Id and customerId. The cache entry is cleared only
        /// after SaveChanges, so a rebuild cannot pick up the old value.
        /// </summary>
        public void UpdateCustomerConfig(String Id, int customerId, String Value)
        {
            var config = this.configCustomerDAL.GetAll().FirstOrDefault(e => e.Id == Id && e.CustomerId == customerId);
            if (config == null)
            {
                ConfigCustomer model = new ConfigCustomer();
                model.Id = Id;
                model.CustomerId = customerId;
                model.Value = Value;
                this.configCustomerDAL.Add(model);
            }
            else
            {
                config.Value = Value;
                this.configCustomerDAL.Update(config);
            }
            SaveChanges();
            ConfigCachingProvider.Instance.DeleteCustomerConfig(customerId);
        }
        /// <summary>
        /// A null or empty Value neither adds nor updates, so an existing value cannot be cleared
        /// here. SaveChanges still runs in that case.
        /// </summary>
        public void UpdateUserConfig(String Id, int UserId, String Value)
        {
            var config = this.configUserDAL.GetAll().FirstOrDefault(e => e.Id == Id && e.User_Id == UserId);
            if (config == null && !string.IsNullOrEmpty(Value))
            {
                ConfigUser model = new ConfigUser();
                model.Id = Id;
                model.User_Id = UserId;
                model.Value = Value;
                this.configUserDAL.Add(model);
            }
            else
            {
                if (config != null && !string.IsNullOrEmpty(Value))
                {
                    config.Value = Value;
                    this.configUserDAL.Update(config);
                }
            }
            SaveChanges();
        }

        /// <summary>
        /// Concatenates all admin rows, then the customer's rows, then the user's rows, tagging
        /// each with ConfigType 4, 2 or 3. Duplicate Ids across levels are kept, not merged.
        /// Customer rows need customerId &gt; 0. A null UserId also differs from 0, so it too
        /// enters the user branch.
        /// </summary>
        public IList<ConfigModel> GetConfigs(int customerId = 0, int? UserId = 0)
        {
            var result = this.configAdminDAL.GetAll().Select(
                e => new ConfigModel
                {
                    ConfigType = 4,
                    DefaultValue = e.Value,
                    Id = e.Id
                }
                ).ToList();
            if(customerId > 0)
            {
                var customerConfigs = this.configCustomerDAL.GetAll().Where(e => e.CustomerId == customerId).Select(e => new ConfigModel
                {
                    ConfigType = 2,
                    DefaultValue = e.Value,
                    Id = e.Id
                }).ToList();
                result.AddRange(customerConfigs);
            }

            if(UserId != 0)
            {
                var userConfigs = this.configUserDAL.GetAll().Where(e => e.User_Id == UserId).Select(e => new ConfigModel
                {
                    ConfigType = 3,
                    DefaultValue = e.Value,
                    Id = e.Id
                }).ToList();
                result.AddRange(userConfigs);
            }

            return result;
        }

        /// <summary>
        /// Stamps the entry with the base class's Now and adds it. It does not call SaveChanges
        /// itself.
        /// </summary>
        public void WriteLogAction(int userId, String log)
        {
            var model = new tblLogAction();
            model.Action = log;
            model.UserId = userId;
            model.CreateDate = Now;

            this.logActionDAL.Add(model);

        }
        /// <summary>
        /// Returns a deferred query ordered by Order; nothing runs until the caller enumerates it.
        /// </summary>
        public IQueryable<ConfigModel> GetListDefaultConfig()
        {
            return this.configDAL.GetAll().OrderBy(e => e.Order).Select(
                e => new ConfigModel
                {
                    Id = e.Id,
                    Description = e.Description,
                    ConfigType = e.ConfigType,
                    IsGeneral = e.IsGeneral,
                    DataType = e.DataType,
                    DefaultValue = e.DefaultValue,
                    DataSourceId = e.DataSourceId
                });
        }
        

        /// <summary>
        /// Existing rows are loaded once, then matched to each input by Id; an Id not found is
        /// added as a new Config. Fields are copied after Add or Update, and SaveChanges runs once
        /// per input item. DataSourceId and Order are not written here.
        /// </summary>
        public void UpdateDefaultConfigs(List<ConfigModel> Defaults)
        {
            var configs = this.configDAL.GetAll().OrderBy(e => e.Order).ToList();
            foreach (var config in Defaults)
            {
                Config defaultConfig = configs.FirstOrDefault(e => e.Id == config.Id);
                if (defaultConfig == null)
                {
                    defaultConfig = new Config();
                    this.configDAL.Add(defaultConfig);
                }
                else
                {
                    this.configDAL.Update(defaultConfig);
                }
                defaultConfig.Id = config.Id;
                defaultConfig.Description = config.Description;
                defaultConfig.ConfigType = config.ConfigType;
                defaultConfig.IsGeneral = config.IsGeneral;
                defaultConfig.DataType = config.DataType;
                defaultConfig.DefaultValue = config.DefaultValue;
                SaveChanges();
            }
        }

        /// <summary>
        /// Serves the cached list only when it holds at least 120 entries and isCallNewConfig is
        /// false. In every other case, including an empty cache, it rebuilds from the database and
        /// replaces the cache entry.
        /// </summary>
        public List<ConfigDataModel> getConfigs(int customerid, Boolean isCallNewConfig = false)
        {
            var configCaching = ConfigCachingProvider.Instance;
            List<ConfigDataModel> configs = configCaching.GetCustomerConfig(customerid);
            if (configs !=null && configs.Count >= 120 && !isCallNewConfig)
            {
                return configs;
            }
            
            var defaultConfigs = this.configDAL.GetAll().Select(e => new ConfigDataModel
            {
                Id = e.Id,
                Value = e.DefaultValue
            }).ToList();
            // configs and defaultConfigs refer to the same list here, so the money entries added
            // below also belong to configs.
            configs = defaultConfigs;

            var customerConfig = this.configCustomerDAL.GetAll().Where(e => e.CustomerId == customerid).Select(e => new ConfigDataModel
            {
                Id = e.Id,
                Value = e.Value
            }).ToList();
            
            // Config money
            var moneys = this.moneyDAL.GetAll().ToList();

            // Each money row adds ten entries keyed "code|field". For example, code "X" adds
            // "X|RoundProductPrice" through "X|RoundProductQuantity". Numeric fields are turned
            // into text with ToString.
            foreach (var item in moneys)
            {
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|RoundProductPrice", item.Code), Value = item.RoundProductPrice.ToString() });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|RoundAmountProduct", item.Code), Value = item.RoundAmountProduct.ToString() });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|RoundAmountBeforeTax", item.Code), Value = item.RoundAmountBeforeTax.ToString() });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|RoundAmountTax", item.Code), Value = item.RoundAmountTax.ToString() });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|RoundAmountAfterTax", item.Code), Value = item.RoundAmountAfterTax.ToString() });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|SplitNgan", item.Code), Value = item.SplitNgan });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|SplitThapPhan", item.Code), Value = item.SplitThapPhan });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|Description", item.Code), Value = item.Description });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|DonViLe", item.Code), Value = item.DonViLe });
                defaultConfigs.Add(new ConfigDataModel { Id = String.Format("{0}|RoundProductQuantity", item.Code), Value = item.RoundProductQuantity.ToString() });
            }

            // Overlay step. Each default or money entry takes the customer's value when a customer
            // row has the same Id, and keeps its default otherwise. The entries are changed in
            // place. Customer rows whose Id matches no default or money key are not included in
            // the result.
            configs = defaultConfigs.Select(
                e =>
                {
                    ConfigDataModel cof = customerConfig.FirstOrDefault(c => c.Id == e.Id);
                    if(cof != null)
                    {
                        e.Value = cof.Value;
                    }
                    return e;
                }
                ).ToList();
            configCaching.AddCustomerConfig(customerid, configs);
            return configs;
        }
        /// <summary>
        /// Without a positive customerId, rows of all customers are searched. The stored Type is
        /// trimmed before comparing, but the argument is not, and an empty Type means "1". Only the
        /// first match is mapped; null comes back when nothing matches.
        /// </summary>
        public EmailConfigModel GetCustomerEmailConfig(int customerId = 0, String Type = "")
        {
            var query = this.emailDAL.GetAll();
            if (customerId > 0)
            {
                query = query.Where(e => e.CustomerId == customerId);
            }

            if (!string.IsNullOrWhiteSpace(Type))
            {
                query = query.Where(e => e.Type.Trim() == Type);
            }
            else
            {
                query = query.Where(e => e.Type.Trim() == "1");
            }
            var config = query.FirstOrDefault();

            if (config == null) return null;
            return mapper.Map<tblEmailConfig, EmailConfigModel>(config);
        }
        /// <summary>
        /// An existing row is found only when both Id and CustomerId match; otherwise a new row is
        /// added for model.CustomerId. The update branch sets only the Modified fields and the
        /// insert branch only the Create fields. No cache is cleared here.
        /// </summary>
        public void UpdateEmailConfig(EmailConfigModel model)
        {
            var Cf = this.emailDAL.GetAll().FirstOrDefault(e=>e.Id == model.Id && e.CustomerId == model.CustomerId);
            if(Cf != null)
            {
                Cf.AccountEmail = model.AccountEmail;
                Cf.Containt = model.Containt;
                Cf.Email = model.Email;
                Cf.MailType = model.MailType;
                Cf.ModifiedBy = model.ModifiedBy;
                Cf.ModifiedDate = Now;
                Cf.PasswordEmail = model.PasswordEmail;
                Cf.Port = model.Port;
                Cf.ServerMail = model.ServerMail;
                Cf.Title = model.Title;
                Cf.Type = model.Type;
                this.emailDAL.Update(Cf);
            }
            else
            {
                Cf = new tblEmailConfig();
                Cf.CustomerId = model.CustomerId;
                Cf.AccountEmail = model.AccountEmail;
                Cf.Containt = model.Containt;
                Cf.Email = model.Email;
                Cf.MailType = model.MailType;
                Cf.CreateBy = model.CreateBy;
                Cf.CreateDate = Now;
                Cf.PasswordEmail = model.PasswordEmail;
                Cf.Port = model.Port;
                Cf.ServerMail = model.ServerMail;
                Cf.Title = model.Title;
                Cf.Type = model.Type;
                this.emailDAL.Add(Cf);
            }
            
            SaveChanges();
        }

        /// <summary>
        /// Copies Id, CustomerId and Value into a new entity rather than adding the passed object.
        /// It saves, then clears that customer's cached config.
        /// </summary>
        public void InsertConfigCustomer(DAL.ConfigCustomer model)
        {
            DAL.ConfigCustomer cg = new ConfigCustomer();
            cg.Id = model.Id;
            cg.CustomerId = model.CustomerId;
            cg.Value = model.Value;
            this.configCustomerDAL.Add(cg);
            SaveChanges();
            ConfigCachingProvider.Instance.DeleteCustomerConfig(cg.CustomerId);
        }
        /// <summary>
        /// Customer scope takes precedence: when customerId &gt; 0 the user branch is never
        /// checked. Within a scope, the scope's rows replace the defaults entirely when any exist
        /// after the key filter, and the full default set is returned otherwise. For example, a
        /// customer with one matching row gets only that row. All results stay deferred, but Any()
        /// runs a query against the database.
        /// </summary>
        public IQueryable<ConfigDataModel> GetConfigsUser(string key = "", int customerId = 0, int? UserId = 0)
        {
            var defaultConfigs = this.configDAL.GetAll().Select(e => new ConfigDataModel
            {
                Id = e.Id,
                Value = e.DefaultValue
            });
            if (!String.IsNullOrEmpty(key))
            {
                defaultConfigs = defaultConfigs.Where(e => e.Id == key);
            }

            if (customerId > 0)
            {
                var customerConfigs = this.configCustomerDAL.GetAll().Where(e => e.CustomerId == customerId).Select(e => new ConfigDataModel
                {
                    Id = e.Id,
                    Value = e.Value
                });
                if (!String.IsNullOrEmpty(key))
                {
                    customerConfigs = customerConfigs.Where(e => e.Id == key);
                }
                if (!customerConfigs.Any())
                    return defaultConfigs;
                return customerConfigs;
            }
            else if (UserId != null && UserId > 0)
            {
                var userConfigs = this.configUserDAL.GetAll().Where(e => e.User_Id == UserId).Select(e => new ConfigDataModel
                {
                    Id = e.Id,
                    Value = e.Value
                });
                if (!String.IsNullOrEmpty(key))
                {
                    userConfigs = userConfigs.Where(e => e.Id == key);
                }
                if (!userConfigs.Any())
                    return defaultConfigs;
                return userConfigs;
            }
            return defaultConfigs;

        }
    }
}
