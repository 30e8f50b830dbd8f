using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// Main fault of a FaultInfoGroup with its sub faults.
    /// </summary>
    [DataContract]
    public class MainFault
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "subFaults")]
        public Fault[] SubFaults { get; set; }
    }
}
