using System.Collections.Concurrent;
using System.Collections.Generic;
using Einvoince.Domain;

namespace Einvoince.Service.Cache
{
    /// <summary>
    /// In-process cache of each customer's merged settings (ConfigBLL.getConfigs), keyed by customer id.
    /// </summary>
    public class ConfigCachingProvider
    {
        private static readonly ConfigCachingProvider instance = new ConfigCachingProvider();
        private readonly ConcurrentDictionary<int, List<ConfigDataModel>> customerConfigs = new ConcurrentDictionary<int, List<ConfigDataModel>>();

        private ConfigCachingProvider()
        {
        }

        public static ConfigCachingProvider Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The cached list, or null when the customer has none.
        /// </summary>
        public List<ConfigDataModel> GetCustomerConfig(int customerId)
        {
            List<ConfigDataModel> configs;
            return customerConfigs.TryGetValue(customerId, out configs) ? configs : null;
        }

        public void AddCustomerConfig(int customerId, List<ConfigDataModel> configs)
        {
            customerConfigs[customerId] = configs;
        }

        public void DeleteCustomerConfig(int customerId)
        {
            List<ConfigDataModel> configs;
            customerConfigs.TryRemove(customerId, out configs);
        }
    }
}
