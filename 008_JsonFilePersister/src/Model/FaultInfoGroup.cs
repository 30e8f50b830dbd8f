/*
 * Named group holding MainFault entries, keyed by the same faultInfoGroupName property that
 * FaultInfo carries.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JsonFilePersister.Model
{
    [DataContract]
    public class FaultInfoGroup
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultInfoGroupName")]
        public string FaultInfoGroupName { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "mainFaults")]
        public MainFault[] MainFaults { get; set; }
    }
}
