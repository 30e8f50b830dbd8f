// Stand-in for the host program that loads these pages and talks to the drive over the bus. The
// host and the drive are not rebuilt: this is one drive module that is never online, so every
// read gives no value, every write and file transfer fails, and navigation and channel events are
// accepted and do nothing.
using GarneLio.Interop;
using GarneLio.Model;
using IxvoDor.Interface1;
using ObsaTix.Model;
using System;
using System.Collections.Generic;

namespace MotorDrive
{
    public class HostInterop : IFunctionDiagramInterop, IChannelParameterControlInterop
    {
        public const string ModuleGuid = "module-1";
        private readonly int _languageId;

        public HostInterop(int languageId)
        {
            _languageId = languageId;
        }

        public string ReadVarStr(string guid, string varAddress, int perunit) { return ""; }
        public double ReadVarDl(string guid, string varAddress) { return double.NaN; }
        public string GetVarStr(string guid, string varAddress) { return ""; }
        public double GetVarDl(string guid, string varAddress) { return double.NaN; }
        public bool WriteVarDl(string guid, string varAddress, double value) { return false; }
        public bool WriteVarStr(string guid, string varAddress, string strValue) { return false; }
        public bool DownloadVariables(string guid, ref VariableInfo[] arrVars) { return false; }
        public string ReadFivesegmentValue(string guid, string varAddress) { return ""; }
        public IList<string> GetVariableOptionCollection(string guid, string varAddress) { return new List<string>(); }
        public VarObj GetVarObj(string guid, string varId) { return null; }
        public VariableInfo GetVarInfo(string guid, string varAddress) { return new VariableInfo(); }
        public CModuleInfo GetModuleInfo(string guid) { return new CModuleInfo(); }
        public string Translate(string original) { return original; }
        public int GetLanguageId() { return _languageId; }
        public void GoToPageById(string guid, string pageID) { }
        public string GetAddressByVarName(string guid, string varName) { return ""; }
        public bool IsModuleOnline(string guid) { return false; }
        public ExternGroupInfo GetExternGroupInfo(string guid, string varAddress) { return null; }
        public CGroupVarInfo GetGroupVarInfo(string guid, string groupName) { return null; }
        public CFiveSegmentInfo GetFiveSegmentInfo(string guid, string varAddress) { return null; }
        public Dictionary<string, Tuple<string, string>> GetCommunicationParamByID(string guid, string sheetName, string varAddress) { return new Dictionary<string, Tuple<string, string>>(); }
        public object GetFunctionParam(string guid, string key, string parameter) { return null; }
        public bool IsOnline(string guid) { return false; }
        public bool WriteParamCopy(string strModuleGuid, ushort wAddr, ref ushort[] lpFileData) { return false; }
        public bool ReadParamCopy(string strModuleGuid, ushort wAddr, ushort wLen, ref ushort[] arrOutFileData, ref ushort wDataSize) { return false; }
        public bool ReadFreeFileOpen(string strModuleGuid, ushort wFileType, ushort wFileIndex, ushort wMaxLength, ushort wMaxAnswerTimes, ref byte[] lpReturnData, ref ushort wDataSize) { return false; }
        public bool ReadFreeFileData(string strModuleGuid, ushort wFileType, ushort wFileIndex, uint wFrameIndex, ushort wMaxAnswerTimes, ref byte[] arrOutFileData, ref ushort wDataSize) { return false; }
        public bool ReadFreeFileClose(string strModuleGuid, ushort wFileType, ushort wFileIndex, ref byte[] lpReturnData, ref ushort wDataSize) { return false; }

        public bool OnSelect(string moduleId, string channelIndex) { return true; }
        public bool OnUnSelect(string moduleId, string channelIndex) { return true; }
        public bool OnRemove(string moduleId, string channelIndex) { return true; }
        public bool OnRemoveModule(string moduleId) { return true; }
        public bool OnActivatedItemChanged(string moduleId, string channelIndex) { return true; }
        public void OnChannelModeChanged(int mode) { }
        public string OnGetChannelName(string moduleId, string channelIndex) { return channelIndex; }
        public void DisableRelayout() { }
        public void EnableRelayout() { }
    }
}
