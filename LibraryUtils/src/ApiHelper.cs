using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Library.Web
{
    /// <summary>
    /// Calls a web API with HTTP GET. The query values are appended to the address, and a token,
    /// when one is given, is sent as a bearer token. A status other than success throws
    /// WebException, so callers see a failed call as an exception.
    /// </summary>
    public class ApiHelper
    {
        private readonly string token;

        public ApiHelper()
            : this(null)
        {
        }

        public ApiHelper(string token)
        {
            this.token = token;
        }

        /// <summary>
        /// Returns the response body as text, or null when the body is empty.
        /// </summary>
        public string Get(string url, Dictionary<string, object> param)
        {
            using (HttpWebResponse response = Send(url, param))
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string body = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(body) ? null : body;
            }
        }

        /// <summary>
        /// Returns the response body as a stream positioned at its start. The body is read in full
        /// before returning, so the connection is already closed.
        /// </summary>
        public Stream GetStream(string url, Dictionary<string, object> param)
        {
            MemoryStream copy = new MemoryStream();
            using (HttpWebResponse response = Send(url, param))
            using (Stream stream = response.GetResponseStream())
            {
                stream.CopyTo(copy);
            }
            copy.Position = 0;
            return copy;
        }

        /// <summary>
        /// Reads a JSON list. An OData answer, an object whose rows are in "value", gives those
        /// rows; a plain JSON array gives its items. An empty body gives an empty list.
        /// </summary>
        public IEnumerable<T> GetAll<T>(string url, Dictionary<string, object> param)
        {
            string body = Get(url, param);
            if (body == null)
                return new List<T>();
            JToken json = JToken.Parse(body);
            if (json.Type == JTokenType.Object && json["value"] != null)
                json = json["value"];
            return json.ToObject<List<T>>();
        }

        private HttpWebResponse Send(string url, Dictionary<string, object> param)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BuildUrl(url, param));
            request.Method = "GET";
            request.Accept = "application/json";
            if (!string.IsNullOrEmpty(token))
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            return (HttpWebResponse)request.GetResponse();
        }

        private static string BuildUrl(string url, Dictionary<string, object> param)
        {
            if (param == null || param.Count == 0)
                return url;
            // Each name and value is escaped; a null value is sent as an empty value.
            string query = string.Join("&", param.Select(p => Uri.EscapeDataString(p.Key) + "="
                + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture) ?? string.Empty)));
            return url + (url.Contains("?") ? "&" : "?") + query;
        }
    }
}
