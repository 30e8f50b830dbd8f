/*
 * Wraps Json.NET for the reader and writer: each call builds fresh camel-case settings,
 * serialization emits compact unindented text, and deserialization returns the typed result as
 * object, so callers must cast it back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFilePersister.Utility
{
    internal static class Helper
    {
        public static string SerializeToJsonString(object obj)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            return JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        public static object DeserializeJsonString<TTargetObject>(string jsonString)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            return JsonConvert.DeserializeObject<TTargetObject>(jsonString, settings);
        }

    }
}
