/*
 * Declares the calls a page makes to its host. Most take the guid of a drive module first and a
 * variable address or id second. Values come back as text or as a double, and writes report
 * through a bool whether they were taken. Bulk transfers also return a bool and pass their data
 * back through ref arrays with a size: parameter copy words by address and length, and free files
 * by type and index, frame by frame.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ObsaTix.Model;

namespace ObsaTix.Interface
{
    /// <summary>
    /// What a PageView asks of its host: variable reads and writes, translations, navigation,
    /// pop-ups and file transfers of the drive named by guid.
    /// </summary>
    public interface IVariableInterop
    {
        string ReadVarStr(string guid, string address, int perunit);
        double ReadVarDl(string guid, string address);
        string GetVarStr(string guid, string id);
        double GetVarDl(string guid, string id);
        bool WriteVarDl(string guid, string id, double value);
        bool WriteVarStr(string guid, string id, string strValue);
        string ReadFivesegmentValue(string guid, string id);
        IList<string> GetVariableOptionCollection(string guid, string address);
        VarObj GetVarObj(string guid, string address);
        VariableInfo_Iner GetVariableInfo(string guid, string address);
        string Translate(string original);
        int GetLanguageId();
        string GetLinkerOption(string guid, string address);
        void GoToPage(string guid, string pageId, int subPageIndex);
        UserControl PopupWindow(UserControl containerView, string className, string title, string deviceName);
        void ActiveWindow();
        string GetAddressByVarName(string guid, string varName);
        List<string> GetComboBoxText();
        string GetElectronic();
        CFiveSegmentInfo GetFiveSegmentInfo(string guid, string address);
        /// <summary>
        /// One of the few members with no guid: it looks up by sheet name and id and returns a map
        /// of string pairs.
        /// </summary>
        Dictionary<string, Tuple<string, string>> GetCommunicationParamByID(string sheetName, string id);
        bool IsOnline(string guid);
        object GetFunctionParam(string guid, string key, string parameter);
        bool ReadParamCopy(string guid, ushort wAddr, ushort wLen, ref ushort[] arrOutFileData, ref ushort wDataSize);
        bool WriteParamCopy(string guid, ushort wAddr, ushort wDataLen, ushort[] lpFileData, ref ushort wDataSize);
        /// <summary>
        /// Open, Data and Close name one file by wFileType and wFileIndex; Data picks its frame by
        /// wFrameIndex.
        /// </summary>
        bool ReadFreeFileOpen(string strModuleGuid, ushort wFileType, ushort wFileIndex, ushort wMaxLength, ushort wMaxAnswerTimes, ref byte[] lpReturnData, ref ushort wDataSize);
        bool ReadFreeFileData(string strModuleGuid, ushort wFileType, ushort wFileIndex, uint wFrameIndex, ushort wMaxAnswerTimes, ref byte[] arrOutFileData, ref ushort wDataSize);
        bool ReadFreeFileClose(string strModuleGuid, ushort wFileType, ushort wFileIndex, ref byte[] lpReturnData, ref ushort wDataSize);
    }
}
