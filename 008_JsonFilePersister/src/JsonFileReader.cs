/*
 * Turns JSON into model objects: each method gets text from a file or from its argument, hands it
 * to Helper.DeserializeJsonString and casts the result. Any exception, from a missing file to
 * malformed JSON, is caught, its message written to the console and null returned, so null stands
 * both for a failure and for a JSON null.
 */
using System;
using System.IO;
using JsonFilePersister.Model;
using JsonFilePersister.Utility;

namespace JsonFilePersister
{
    public static class JsonFileReader
    {
        public static ModuleInfo Read(string filePath)
        {
            ModuleInfo moduleInfo = null;
            try
            {
                using (TextReader tr = new StreamReader(filePath))
                {
                    var json = tr.ReadToEnd();
                    // The text is parsed once here to test for null and again below to keep the
                    // value.
                    if (Helper.DeserializeJsonString<ModuleInfo>(json) != null)
                    {
                        moduleInfo = (ModuleInfo)Helper.DeserializeJsonString<ModuleInfo>(json);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return moduleInfo;
        }

        public static Response ReadReceived(string filePath)
        {
            Response response = null;
            try
            {
                using (TextReader tr = new StreamReader(filePath))
                {
                    // CR and LF become spaces before parsing; JSON ignores this between tokens,
                    // but a raw line break inside a string value arrives as a space.
                    var json = tr.ReadToEnd().Replace('\n', ' ').Replace('\r', ' ');

                    response = (Response)Helper.DeserializeJsonString<Response>(json);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return response;
        }

        /// <summary>
        /// Takes JSON text directly, not a file path.
        /// </summary>
        public static VariableInfoList ReadVariableInfo(string jsonString)
        {
            VariableInfoList variableList = null;
            try
            {
                variableList = (VariableInfoList)Helper.DeserializeJsonString<VariableInfoList>(jsonString);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return variableList;
        }
    }
}
