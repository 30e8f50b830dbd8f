using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// One named software version, written as an array by JsonFileWriter.
    /// </summary>
    [DataContract]
    public class SoftwareVersion
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
    }
}
