/*
 * Exposes session storage through one shared instance whose methods each forward their arguments
 * unchanged to a single inherited connector method, keyed by the session id.
 */
using Library.Encryption;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using Einvoince.Domain;

namespace Einvoince.Service.Session
{
    public class RedisSessionStateProvider : RedisSessionConnectorBase
    {
        private static RedisSessionStateProvider instance;
        /// <summary>
        /// The private constructor leaves the Instance property as the only way to get an object.
        /// </summary>
        private RedisSessionStateProvider() { }

        public static RedisSessionStateProvider Instance
        {
            get
            {
                // The instance is created on the first read of Instance and returned on every
                // later read.
                if (instance == null)
                {
                    instance = new RedisSessionStateProvider();
                }
                return instance;
            }
        }

        /// <summary>
        /// When expiry is omitted, null is passed on to SetValue.
        /// </summary>
        public void SaveSessionData(string sessionId, string userData, TimeSpan? expiry = default)
        {
            SetValue(sessionId, userData, expiry);
        }

        public void SetSessionTimeout(string sessionId, TimeSpan? expiry = default)
        {
            SetKeyTimeout(sessionId, expiry);
        }

        public string GetSessionData(string sessionId)
        {
            return GetValue(sessionId);
        }

        /// <summary>
        /// 销毁session
        /// </summary>
        public void DeleteSessionData(string sessionId)
        {
            DeleteKey(sessionId);
        }


        /// <summary>
        /// The prefix is handed on as the pattern unchanged, so the inherited method decides how it
        /// is matched.
        /// </summary>
        public List<string> GetSessionDataLike(string sessionIdPrefix)
        {
            return GetSessionDataByPattern(sessionIdPrefix);
        }

        public List<UserCountModels> GetCounts()
        {
            return GetUserCounts();
        }

        public TimeSpan? GetTimeToLive(string sessionId)
        {
            return GetKeyTimeOut(sessionId);
        }
    }
}
