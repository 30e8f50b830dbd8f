/*
 * A reply of a numeric code and a text message, mapped to the JSON keys code and message for
 * Json.NET and DataContract serializers.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// Reply read by JsonFileReader.ReadReceived.
    /// </summary>
    [DataContract]
    public class Response
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "code")]
        public int Code { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
