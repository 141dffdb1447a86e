using Newtonsoft.Json;

namespace Library
{
    public static partial class JsonHelper
    {
        /// <summary>
        /// Reads JSON text into T; null or empty text gives T's default.
        /// </summary>
        public static T DeserializeObject<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default(T);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// The object as JSON text (Newtonsoft defaults); null gives "null".
        /// </summary>
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
