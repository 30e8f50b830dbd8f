/*
 * Device that adds a Shaft array under the key shafts, written together with the base fields.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    [DataContract]
    public class WithShaftDevice : Device
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "shafts")]
        public Shaft[] Shafts { get; set; }
    }
}
