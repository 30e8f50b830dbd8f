// Stand-in for EvbevioRemoteDebug, the maker's remote-debug library (also named InoRemoteDebug):
// only the members the pages call. The macro file parser reads the JSON macro file format.
using System;
using System.Xml;
using Newtonsoft.Json;

namespace EvbevioRemoteDebug { class Placeholder { } }
namespace EvbevioRemoteDebug.Core { class Placeholder { } }
namespace EvbevioRemoteDebug.Core.Model
{
    public enum DataParserType { DATAPARSER_MARCO_FILE }
}
namespace EvbevioRemoteDebug.Core.Communication.DataParser
{
    public interface IDataParser
    {
        object ParseResponseString(string response);
    }

    public static class DataParserFactory
    {
        public static IDataParser CreateDataParser(EvbevioRemoteDebug.Core.Model.DataParserType type)
        {
            return new MarcoFileParser();
        }
    }

    /// <summary>
    /// Reads a macro file; text that is no macro file gives null.
    /// </summary>
    class MarcoFileParser : IDataParser
    {
        public object ParseResponseString(string response)
        {
            if (response == null)
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<MarcoFileInfo>(response);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public class MarcoFileInfo
    {
        public uint FileType { get; set; }
        public string FileTypeName { get; set; }
        public string CreateTime { get; set; }
        public string ElectronicTag { get; set; }
        public string FileVersion { get; set; }
        public string Version { get; set; }
        public string Comment { get; set; }
        public VariablesInfo[] ControlVariables { get; set; }
        public VariablesInfo[] Variables { get; set; }
        public uint Sum { get; set; }
    }

    public class VariablesInfo
    {
        public ushort Address { get; set; }
        public ushort Value { get; set; }
    }
}
namespace EvbevioRemoteDebug.Core.Utility
{
    public static class Helper
    {
        public static string GetTimeStampString()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string SerializeToJsonString(object value)
        {
            return JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.Indented);
        }
    }

    /// <summary>
    /// Holds the last XML file loaded.
    /// </summary>
    public static class XmlReaderEx
    {
        private static XmlDocument _document;

        public static void LoadXml(string path)
        {
            _document = new XmlDocument();
            _document.Load(path);
        }

        public static XmlElement GetXmlDocumentRoot()
        {
            return _document.DocumentElement;
        }

        public static XmlNode ExchangeNodeElement(XmlElement element)
        {
            return element;
        }
    }
}
