/*
 * Base record for a device file: descriptive strings plus an oscilloscope channel collection,
 * extended by GenericDevice and WithShaftDevice and written by JsonFileWriter.Write.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class Device
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "model")]
        public string Model { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "electronicTag")]
        public string ElectronicTag { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        /// <summary>
        /// A string, so its format is whatever the caller sets; nothing here parses or checks it.
        /// </summary>
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "createdTime")]
        public string CreatedTime { get; set; }

        /// <summary>
        /// IsRequired = false is also the DataMember default, so a missing comment key simply
        /// leaves Comment null.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "oscChannelCollection")]
        public OscChannelCollection OscChannelCollection { get; set; }
    }
}
