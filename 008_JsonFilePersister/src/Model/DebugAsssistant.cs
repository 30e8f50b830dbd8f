/*
 * Has the same four fields and keys as BootShow, id, address, name and unit, but is a separate
 * type, so changing one does not change the other.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class DebugAsssistant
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
