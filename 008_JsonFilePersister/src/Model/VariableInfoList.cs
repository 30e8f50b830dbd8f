/*
 * Wraps the FaultBindingVariable array found under the JSON key variableInfos, for Json.NET and
 * DataContract serializers.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace JsonFilePersister.Model
{
    /// <summary>
    /// Variable descriptions read by JsonFileReader.ReadVariableInfo.
    /// </summary>
    [DataContract]
    public class VariableInfoList
    {
        [DataMemberAttribute]
        [JsonProperty(PropertyName = "variableInfos")]
        public FaultBindingVariable[] VariableInfos { get; set; }
    }
}
