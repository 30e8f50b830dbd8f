/*
 * Holds one macro file as ushort arrays in which each address array pairs by index with its value
 * array, plus the electronic tag with one character per element. Utility.JsonConvertToVariables
 * fills only the Var arrays, while VariablesConvertToJson reads the Control and Var arrays
 * separately.
 */
using ParameterMarcoPage.Define;

namespace ParameterMarcoPage.Model
{
    public class DeviceMarcoFile
    {
        public ushort[] FileElecLable { set; get; }
        public ushort FileID { set; get; }

        private ushort _fileLen;
        private FileType _type;
        public string UsedFlagFunctionAddress { get; set; }
        public ushort[] ControlVarAddrArray { set; get; }
        public ushort[] ControlVarValueArray { set; get; }
        public ushort[] VarAddrArray { set; get; }
        public ushort[] VarValueArray { set; get; }
        public ushort FileMaxSize { set; get; }
        public ushort FileLen { set { _fileLen = value; } get { return _fileLen; } }
        public FileType Type { set { _type = value; } get { return _type; } }
        public int MotorFileIndex { set; get; }
    }
}
