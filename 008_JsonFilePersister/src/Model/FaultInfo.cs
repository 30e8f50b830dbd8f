/*
 * Places a fault by a main and a sub int address and names its group; the keys are matched using
 * the exact spelling in the JsonProperty names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JsonFilePersister.Model
{
    [DataContract]
    public class FaultInfo
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "mainFautlAddress")]
        public int MainFautlAddress { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "subFautlAddress")]
        public int SubFautlAddress { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultInfoGroupName")]
        public string FaultInfoGroupName { get; set; }
    }
}
