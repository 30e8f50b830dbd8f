/*
 * Writes a Device or a SoftwareVersion array to a file as JSON from Helper.SerializeToJsonString.
 * Each overload serializes first, so a serialization error leaves an existing file untouched. Only
 * then is the old file deleted and the path opened in append mode, which starts an empty file. Any
 * exception is printed to the console and swallowed.
 */
using System;
using System.IO;

using JsonFilePersister.Model;
using JsonFilePersister.Utility;

namespace JsonFilePersister
{
    public static class JsonFileWriter
    {
        public static void Write(string filePath, Device device)
        {
            try
            {
                // Json.NET serializes the object's runtime type, so a GenericDevice or
                // WithShaftDevice also writes its module or shafts, but no type marker is stored.
                var json = Helper.SerializeToJsonString(device);

                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                using (var sw = new StreamWriter(filePath, true))
                {
                    sw.Write(json);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }

        public static void Write(string filePath,SoftwareVersion[] softwareVersions)
        {
            try
            {
                var json = Helper.SerializeToJsonString(softwareVersions);

                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                using (var sw = new StreamWriter(filePath, true))
                {
                    sw.Write(json);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }


    }
}
