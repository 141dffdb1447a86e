using System.Collections.Concurrent;

namespace Einvoince.Service.Cache
{
    /// <summary>
    /// In-process cache of each user's roles (comma-separated role ids), keyed by user id.
    /// </summary>
    public class UserCachingProvider
    {
        private static readonly UserCachingProvider instance = new UserCachingProvider();
        private readonly ConcurrentDictionary<int, string> userRoles = new ConcurrentDictionary<int, string>();

        private UserCachingProvider()
        {
        }

        public static UserCachingProvider Instance
        {
            get { return instance; }
        }

        public void CacheRoles(int userId, string roles)
        {
            userRoles[userId] = roles;
        }

        /// <summary>
        /// Drops every cached role list (a group's roles changed).
        /// </summary>
        public void ResetAllRoles()
        {
            userRoles.Clear();
        }
    }
}
