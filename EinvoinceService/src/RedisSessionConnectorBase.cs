/*
 * Shares one Redis database for session-style string values across every instance. The static
 * constructor reads the IpRedis address and the RedisDB index from app settings, opens the
 * connection multiplexer and keeps the IDatabase that all instance methods use. Values are strings
 * with a default 60-minute expiry. Key listing goes through server key enumeration with a prefix
 * pattern. Active-user counts per server walk the keyspace with SCAN and decode each value as
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Einvoince.Domain;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace Einvoince.Service
{
    public class RedisSessionConnectorBase
    {
        /// <summary>
        /// Assigned once in the static constructor and shared by all instances.
        /// </summary>
        private static IDatabase cache;

        private static readonly string ConnectionString ;

        private static readonly int RedisDB;

        static RedisSessionConnectorBase()
        {
            ConnectionString = ConfigurationSettings.AppSettings["IpRedis"];
            // int.Parse throws if RedisDB is missing or not numeric, and an exception here fails
            // type initialization, so the class cannot be used afterwards.
            RedisDB = int.Parse(ConfigurationSettings.AppSettings["RedisDB"]);
            lazyConnection = new Lazy<ConnectionMultiplexer>(() =>{
                return ConnectionMultiplexer.Connect(ConnectionString);
            });

            // Reading Connection here forces the Lazy value, so the connection opens during type
            // initialization rather than on first use.
            cache = Connection.GetDatabase(RedisDB);
        }
        private static Lazy<ConnectionMultiplexer> lazyConnection;
        public static ConnectionMultiplexer Connection
        {
            get
            {
                return lazyConnection.Value;
            }
        }

        public string GetValue(string Key)
        {
            // A missing key returns null without reading a value.
            if (!CheckKey(Key)) return null;

            return cache.StringGet(Key);
        }

        public void SetValue(string Key, string Value, TimeSpan? Duration = null)
        {
            // A null duration becomes 60 minutes, so values stored without an explicit duration
            // expire.
            Duration = Duration ?? TimeSpan.FromMinutes(60);
            cache.StringSet(Key, Value, Duration);
        }

        public  List<string> GetSessionDataByPattern(string pattern)
        {
            IEnumerable<RedisKey> rk = GetKeysLike(pattern);
            var lstKeys = new List<string>();
            foreach (RedisKey r in rk)
            {
                // RedisKey converts implicitly to string.
                lstKeys.Add(r);
            }
            return lstKeys;
        }

         private  IEnumerable<RedisKey> GetKeysLike(string pattern)
        {
            var server = RedisSessionConnectorBase.Connection.GetServer(ConnectionString);
            // ConnectionString is used as the server endpoint, and the pattern is a prefix match;
            // for example, "abc" becomes "abc*" and matches "abc|42". A null server yields an
            // empty sequence.
            return server != null ? server.Keys(cache.Database, pattern + "*") : Enumerable.Empty<RedisKey>();
        }

        public void DeleteKey(string Key)
        {
            cache.KeyDelete(Key);
        }

        public bool CheckKey(string Key)
        {
            return cache.KeyExists(Key);
        }

        public void SetKeyTimeout(string sessionId, TimeSpan? duration)
        {
            // Null, empty or missing session ids are ignored; passing a null duration removes the
            // key's expiry.
            if (!string.IsNullOrEmpty(sessionId) && CheckKey(sessionId))
            {
                cache.KeyExpire(sessionId, duration);
            }
        }

        public List<UserCountModels> GetUserCounts()
        {
            var result = new Dictionary<string, int>();
            var cursor = 0;
            // Only keys that contain a '|' are examined.
            var pattern = "*|*";
            do
            {
                // SCAN replies with two elements, the next cursor and a batch of keys; the loop
                // ends when the server returns cursor 0.
                var scResult = cache.Execute("SCAN", cursor.ToString(),"MATCH", pattern);

                cursor = int.Parse(((RedisResult[])scResult)[0].ToString());
             
                foreach (var item in ((RedisResult[])((RedisResult[])scResult)[1]))
                {
                    var redisValue = cache.StringGet(item.ToString());
                    // Keys that expire between SCAN and GET yield null and are skipped.
                    if (!redisValue.IsNull)
                    {
                        // Each value must be JSON for UserIdentityModel; malformed JSON makes
                        // DeserializeObject throw.
                        var dataItem = JsonConvert.DeserializeObject<UserIdentityModel>(redisValue);
                        if (dataItem.IsActive)
                        {
                            int count;
                            // Active sessions are tallied by ServerName; for example, three active
                            // values on A and one on B give A:3 and B:1.
                            if (result.TryGetValue(dataItem.ServerName, out count))
                            {
                                result[dataItem.ServerName] = count + 1;
                            }
                            else
                            {
                                result[dataItem.ServerName] = 1;
                            }
                        }
                    }
                }
            }
            while (cursor != 0);

            return result.Select(kv => new UserCountModels { ServerName = kv.Key, Count = kv.Value }).ToList();
        }

        public TimeSpan? GetKeyTimeOut(string sessionId)
        {
            // Returns null when the key does not exist or has no expiry.
            return cache.KeyTimeToLive(sessionId);
        }
    }
}
