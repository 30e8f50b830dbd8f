/*
 * Describes one fault: an int id, a name, an array of cause, solution and confirm texts, and
 * optional level, showType, supportReset flag and an int array of binding variables.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class Fault
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The C# name is plural, but the JSON key is the singular faultInfoDetail, and files must
        /// use that key.
        /// </summary>
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "faultInfoDetail")]
        public FaultInfoDetail[] FaultInfoDetails { get; set; }

        /// <summary>
        /// A missing level or showType reads as 0 and a missing supportReset as false, which cannot
        /// be told apart from values written explicitly.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        [JsonProperty(PropertyName = "level")]
        public int Level { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        [JsonProperty(PropertyName = "showType")]
        public int ShowType { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        [JsonProperty(PropertyName = "supportReset")]
        public bool SupportReset { get; set; }

        /// <summary>
        /// A missing key leaves this array null, not empty.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        [JsonProperty(PropertyName = "bindingVariables")]
        public int[] BindingVariables { get; set; }

    }


    [DataContract]
    public class FaultInfoDetail
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "cause")]
        public string Cause { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "solution")]
        public string Solution { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "confirm")]
        public string Confirm { get; set; }
    }



}
