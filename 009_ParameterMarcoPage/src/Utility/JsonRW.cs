/*
 * Reads and writes a whole text file as one string, used for JSON contents.
 */
using System.IO;
using System.Text;

namespace ParameterMarcoPage.Utility
{
    static class JsonRW
    {
        public static void WriteJsonFile(string path, string jsonContents)
        {
            // UTF-8 without a byte-order mark. FileMode.Create truncates any existing file, and
            // WriteLine adds a trailing newline.
            UTF8Encoding uTF8Encoding = new UTF8Encoding(false);

            using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                using (var streamWrite = new StreamWriter(fileStream, uTF8Encoding))
                {
                    streamWrite.WriteLine(jsonContents);
                }
            }

        }

        public static string GetJsonFile(string filepath)
        {
            string result = string.Empty;
            // OpenOrCreate means a missing file is created empty and an empty string is returned.
            using (var fileStream = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                using (var streamReader = new StreamReader(fileStream, Encoding.UTF8))
                {
                    result = streamReader.ReadToEnd();
                }
            }

            return result;
        }
    }
}
