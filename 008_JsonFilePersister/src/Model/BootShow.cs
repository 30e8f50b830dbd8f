/*
 * Entry with an int id and address plus a name and unit; both ints must be numeric in the JSON,
 * while a missing name or unit stays null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class BootShow
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "address")]
        public int Address { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "unit")]
        public string Unit { get; set; }
    }
}
