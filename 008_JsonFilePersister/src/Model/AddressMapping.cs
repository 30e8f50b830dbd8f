/*
 * Pairs an int address with a group name; the JsonProperty names fix the keys as address and
 * groupName.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class AddressMapping
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "address")]
        public int Address { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "groupName")]
        public string GroupName { get; set; }
    }
}
