using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// Name of a fault level that Fault.Level refers to.
    /// </summary>
    [DataContract]
    public class FaultLevel
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "level")]
        public int Level { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
