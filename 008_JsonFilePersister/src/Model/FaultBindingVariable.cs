/*
 * Variable record listed under FaultCollection.faultBindingVariables: an int address, a name and
 * unit, plus numeric fields precision, dataType, offset, gain and byteLength and two flags. Every
 * field except name and unit is a value type, so keys missing from the JSON read as 0 or false.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JsonFilePersister.Model
{
    [DataContract]
    public class FaultBindingVariable
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "address")]
        public int Address { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "unit")]
        public string Unit { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "precision")]
        public int Precision { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "signed")]
        public bool Signed { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "dataType")]
        public int DataType { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "offset")]
        public int Offset { get; set; }

        /// <summary>
        /// Gain is the only float, so it is the only field that can hold a fractional JSON number;
        /// the other numbers are ints.
        /// </summary>
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "gain")]
        public float Gain { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "byteLength")]
        public int ByteLength { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "isCommonParameter")]
        public bool IsCommonParameter { get; set; }

    }
}
