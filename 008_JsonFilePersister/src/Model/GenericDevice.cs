/*
 * Device that adds one Module under the key module, written together with the base fields.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class GenericDevice : Device
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "module")]
        public Module Module { get; set; }
    }
}
