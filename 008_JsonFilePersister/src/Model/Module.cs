/*
 * Holds one module's sections, each under the JSON key named in its JsonProperty. The DataMember
 * marks let DataContract serializers map the same members.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// Parameter, debug, boot, address and fault sections of one module.
    /// </summary>
    [DataContract]
    public class Module
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "controlParameters")]
        public ControlParameter[] ControlParameters { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "debugAssistants")]
        public DebugAsssistant[] DebugAssistants { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "bootShows")]
        public BootShow[] BootShows { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "addressMappings")]
        public AddressMapping[] AddressMappings { get; set; }

        /// <summary>
        /// Unlike the other sections, which are arrays, faults come as one FaultCollection object.
        /// </summary>
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultCollection")]
        public FaultCollection FaultCollection { get; set; }
    }
}
