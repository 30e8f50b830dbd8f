// Stand-in for InoCommunicationEx, the client of the maker's sign-in file server. The server is
// not rebuilt: sign-in always fails, so no query, download, upload or delete ever succeeds.
using InoCommunicationEx.Interface1;
using InoCommunicationEx.Model;

namespace InoCommunicationEx
{
    public class InoCommunication
    {
        private const string NotSignedIn = "not signed in";
        private readonly IDownLoadMessageCallback _callback;

        public InoCommunication(IDownLoadMessageCallback callback)
        {
            _callback = callback;
        }

        public bool Login()
        {
            _callback.PostMessageString(NotSignedIn);
            return false;
        }

        public object QueryByUser(uint fileType) { return null; }

        public string GetInFile(string fileKey) { return string.Empty; }

        public string UploadFile(UploadFileInfo info) { return NotSignedIn; }

        public string Delete(string fileKey) { return NotSignedIn; }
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
