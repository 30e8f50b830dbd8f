// Stand-in for InoCommunicationEx, the client of the maker's sign-in file server. Neither the
// server nor its sign-in is rebuilt: sign-in always succeeds, and the files are kept in a folder
// on this machine, MacroServer beside the program unless the setting MOTORDRIVE_MACRO_SERVER (an
// environment variable) names another. Each file lies in a subfolder named by its file type; its
// key is "<type>/<file name>".
using System;
using System.IO;
using System.Linq;
using InoCommunicationEx.Communication.Data;
using InoCommunicationEx.Interface1;
using InoCommunicationEx.Model;

namespace InoCommunicationEx
{
    public class InoCommunication
    {
        private readonly IDownLoadMessageCallback _callback;
        private readonly string _folder = Environment.GetEnvironmentVariable("MOTORDRIVE_MACRO_SERVER")
            ?? Path.Combine(AppContext.BaseDirectory, "MacroServer");

        public InoCommunication(IDownLoadMessageCallback callback)
        {
            _callback = callback;
        }

        public bool Login()
        {
            return true;
        }

        /// <summary>The files of one type, as one response holding one record per file.</summary>
        public object QueryByUser(uint fileType)
        {
            string folder = Path.Combine(_folder, fileType.ToString());
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            QueryFileRecord[] records = files.Select(Path.GetFileName)
                .Select(name => new QueryFileRecord { FileName = name, FileType = fileType, FileKey = fileType + "/" + name }).ToArray();
            return new QueryFileByUserResponseList
            {
                Data = new[] { new QueryFileByUserResponseInfo { Data = new QueryFileByUserResponseData { Records = records } } },
            };
        }

        public string GetInFile(string fileKey)
        {
            string path = PathOf(fileKey);
            return path != null && File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public string UploadFile(UploadFileInfo info)
        {
            string folder = Path.Combine(_folder, info.FileType.ToString());
            Directory.CreateDirectory(folder);
            File.Copy(info.FilePath, Path.Combine(folder, Path.GetFileName(info.FileName)), true);
            return "<success>true</success>";
        }

        public string Delete(string fileKey)
        {
            string path = PathOf(fileKey);
            if (path == null || !File.Exists(path))
            {
                return "no such file";
            }
            File.Delete(path);
            return "OK";
        }

        /// <summary>The file a key names, or null for a key that is not "type/name".</summary>
        private string PathOf(string fileKey)
        {
            string[] parts = fileKey.Split('/');
            uint fileType;
            if (parts.Length != 2 || !uint.TryParse(parts[0], out fileType) || parts[1] != Path.GetFileName(parts[1]))
            {
                return null;
            }
            return Path.Combine(_folder, parts[0], parts[1]);
        }
    }
}

namespace InoCommunicationEx.Interface1
{
    public interface IDownLoadMessageCallback
    {
        void PostFileSize(long lFileSize);
        void PostCurrentLength(long lStepLength);
        void PostDownLoadCompleted(bool isCompleted);
        void PostMessageString(string message);
    }
}

namespace InoCommunicationEx.Model
{
    public class UploadFileInfo
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public uint FileType { get; set; }
    }
}

namespace InoCommunicationEx.Communication.Data
{
    public class QueryFileByUserResponseList
    {
        public QueryFileByUserResponseInfo[] Data { get; set; }
    }

    public class QueryFileByUserResponseInfo
    {
        public QueryFileByUserResponseData Data { get; set; }
    }

    public class QueryFileByUserResponseData
    {
        public QueryFileRecord[] Records { get; set; }
    }

    public class QueryFileRecord
    {
        public string FileName { get; set; }
        public uint FileType { get; set; }
        public string FileKey { get; set; }
    }
}
