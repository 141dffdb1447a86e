/*
 * Carries one certificate record with its serial number, validity bounds, company tax code and
 * access token, using the remote JSON field names as property names so the serializer can map them
 * without attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Einvoince.Domain
{
    /// <summary>
    /// Certificate reply from the GarvaZo service, with field names matching its JSON.
    /// </summary>
    public class GarvaZoGetCerResponseModel
    {
        public string _id { get; set; }
        public string serialnumber { get; set; }
        public string certificate { get; set; }
        /// <summary>
        /// Validity bounds are kept as raw long values; nothing here turns them into dates.
        /// </summary>
        public long valid_from { get; set; }
        public long valid_to { get; set; }
        public string company_name { get; set; }
        public string taxcode { get; set; }
        public string access_token { get; set; }
        public string create_id { get; set; }
        public string create_by { get; set; }
        public int status { get; set; }
        public int request_id { get; set; }
        public int __v { get; set; }

        /// <summary>
        /// Newtonsoft skips this list both when writing and when reading JSON, so after
        /// deserializing it stays null unless code sets it.
        /// </summary>
        [JsonIgnore]
        public List<History> history { get; set; }

    }
}
