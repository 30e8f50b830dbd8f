/*
 * Describes one macro file entry. The name and type are set by the constructor, and the other
 * fields are set later. DeviceMarco starts as an empty DeviceMarcoFile, so it is non-null until
 * replaced.
 */
using ParameterMarcoPage.Define;

namespace ParameterMarcoPage.Model
{
    /// <summary>
    /// Unique record a file's information
    /// </summary>
    public class FileModel
    {
        private DeviceMarcoFile _deviceMarcoFile = new DeviceMarcoFile();
        public FileModel(string fileName, FileType fileType)
        {
            FileName = fileName;
            FileType = fileType;
        }
        public string Index { set; get; }

        public string FileName { set; get; }

        public uint VariableNum { set; get; }

        public string FileContent { set; get; }

        public FileType FileType { set; get; }

        public string StartTime { set; get; }
        public string EndTime { set; get; }

        public string FileKey { set; get; }
        public DeviceMarcoFile DeviceMarco { set { _deviceMarcoFile = value; } get { return _deviceMarcoFile; } }
    }
}
