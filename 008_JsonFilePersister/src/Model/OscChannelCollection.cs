using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// Oscilloscope channel addresses of a device.
    /// </summary>
    [DataContract]
    public class OscChannelCollection
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "channels")]
        public int[] Channels { get; set; }
    }
}
