/*
 * Named int value bound to an int address; with DataContract on the class, Json.NET serializes
 * only members marked DataMember, and every property here carries one.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class ControlParameter
    {
        [DataMemberAttribute]       
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "value")]
        public int Value { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "address")]
        public int Address { get; set; }
    }
}
