using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// One shaft of a WithShaftDevice with its own module.
    /// </summary>
    [DataContract]
    public class Shaft
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [DataMemberAttribute]
        [JsonProperty(PropertyName = "module")]
        public Module Module { get; set; }
    }
}
