/*
 * Groups fault data into four arrays under the keys faultInfos, faultBindingVariables, faultLevels
 * and faultInfoGroups; an array whose key is missing stays null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace JsonFilePersister.Model
{

    /// <summary>
    /// 故障信息集合
    /// </summary>
    [DataContract]
    public class FaultCollection
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultInfos")]
        public FaultInfo[] FaultInfos { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultBindingVariables")]
        public FaultBindingVariable[] FaultBindingVariables { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultLevels")]
        public FaultLevel[] FaultLevels { get; set; }

        /// <summary>
        /// FaultInfo and FaultInfoGroup both carry faultInfoGroupName, but nothing here checks that
        /// each FaultInfo name matches a group.
        /// </summary>
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultInfoGroups")]
        public FaultInfoGroup[] FaultInfoGroups { get; set; }

    }


}
