/*
 * Edits the parameter macro files of one drive and moves them between the view, a JSON form and
 * the device's parameter-copy area. The constructor packs the device's electronic tag into words
 * and loads the file content, after which the variable list view model holds the user's choices
 * that GetFileContentString, GetFileContent and PreDownload read back. An upload writes the target
 * file ID, reads a length word and dispatches on FileModel.FileType to a normal or motor macro
 * reader that fills FileModel.DeviceMarco and converts it into a MarcoFileInfo. A download fills
 * DeviceMarco from the list, writes the tag, copy mode and target ID, checks the size against the
 * device and then writes the blocks. All device traffic goes through ReadParamCopyCommand and
 * WriteParamCopyCommand, which work only when Parent is a ParameterMarcoDeviceTreeViewModel.
 */
using ParameterMarcoPage.Common;
using CustomModel;
using EvbevioRemoteDebug.Core.Communication.DataParser;
using EvbevioRemoteDebug.Core.Utility;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using ObsaTix.Interface;

namespace ParameterMarcoPage.ViewModel
{
    /// <summary>
    /// Builds on MarcoFileParse, whose GetEditGroupConnetion, SetEditGroupConnection, AddMatchedVar
    /// and GetFuncodeListVariables it calls and whose inherited _basePage and EditGroupConnection
    /// it reads and sets. One instance stands for one file address on one device.
    /// </summary>
    public class ParameterMarcoFileViewModel : MarcoFileParse
    {
        /// <summary>
        /// Owner passed to the constructor; copy reads and writes and ReadGroupID need it to be a
        /// ParameterMarcoDeviceTreeViewModel, while FileToDevice needs a ParameterMarcoViewModel.
        /// </summary>
        private readonly ViewModelBase _parent;
        /// <summary>
        /// Filled by SetNewFileContent with the keys of Constants.ControlFunctions when a new
        /// normal macro is created.
        /// </summary>
        IList<string> _controlList;
        MarcoFileInfo _fileContent;
        VariableGroup _curVariableGroup;
        VariableListViewModel _curVariableListViewModel;
        private static class PropertyName
        {
            public const string CurrentVariableGroup = "CurrentVariableGroup";
            public const string CurrentFileName = "CurrentFileName";
            public const string CurrentVariableListViewModel = "CurrentVariableListViewModel";
            public const string IsMotorMarco = "IsMotorMarco";
            public const string InOnline = "IsOnline";
            public const string EditUserVariablePageViewModel = "EditUserVariablePageViewModel";
        }
        /// <summary>
        /// Last online status seen by the IsOnline getter, so that a change notification is raised
        /// only when the status flips.
        /// </summary>
        bool _oldOnlineStatus = false;
        string _fileName = "";

        /// <summary>
        /// Source of the electronic tag, parameter version and variable groups; the content
        /// builders read its Info without a null check.
        /// </summary>
        Device _device;
        FileModel _fileModel;
        /// <summary>
        /// Taken from the address in the constructor and only stored here.
        /// </summary>
        string _usedFalgFuntion = "";

        public ParameterMarcoFileViewModel()
        {

        }

        /// <summary>
        /// Returns at once if address or parent is null, leaving FileModel, _device and the list
        /// view model null, and most other members dereference these. Otherwise the address
        /// supplies the file name, target ID, maximum size, key and the address later read for the
        /// motor group number, and the content of the new FileModel is parsed last.
        /// </summary>
        public ParameterMarcoFileViewModel(ViewModelBase parent, Address address, FileType fileType,Device device)
        {
            if (address == null || parent == null)
            {
                return;
            }

            _fileContent = new MarcoFileInfo();
            _parent = parent;
            _basePage = parent._basePage;
            _device = device;
            _fileName = address.Title;
            UsedFalgFuntion = address.UsedFlagFunction;

            FileModel model = new FileModel(_fileName, fileType);
            // The device-side settings and the packed tag are set only when the new FileModel
            // created a DeviceMarco; otherwise none of them is set.
            if (model.DeviceMarco != null)
            {
                model.DeviceMarco.UsedFlagFunctionAddress = address.UsedFlagFunctionAddress;
                model.DeviceMarco.FileID = address.TargetID;
                model.DeviceMarco.FileMaxSize = address.MaxSize;
                model.DeviceMarco.Type = fileType;
                model.FileKey = address.FileKey;

                //电子标签：注意4个字节转一个UInt16类型的值
                if (_device != null)
                {
                    // The electronic tag is expected as "0x" followed by 64 hex digits. It is
                    // packed four digits to one UInt16, giving the 16 words that DownLoadToDevice
                    // writes to EleclabelIndex. If the tag is shorter, a message is shown and the
                    // digits are filled up to 64 with F, the tag's mark for an unused field.
                    string strElecLabel = _device.Info.ElectronicTag;
                    
                    // Without a 0x or 0X prefix, the whole tag string is packed as it stands. With
                    // it, a long tag keeps the first 64 digits after the prefix and drops the
                    // rest.
                    if (strElecLabel.StartsWith("0x") == true 
                        || strElecLabel.StartsWith("0X") == true)
                    {
                        if (strElecLabel.Length >= 66)
                        {
                            strElecLabel = strElecLabel.Substring(2, 64); 
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000287", "电子标签信息缺失"));
                            strElecLabel = strElecLabel.Substring(2).PadRight(64, 'F');
                        }
                    }
                        
                    
                    // Each hex digit, upper or lower case, is replaced in place by its value 0 to
                    // 15; any other character is left unchanged.
                    char[] chars = strElecLabel.ToCharArray();
                    int num = chars.Length;

                    for (int i = 0; i < num; i++)
                    {
                        if (chars[i] <= '9' && chars[i] >= '0')
                        {
                            chars[i] = (char)(chars[i] - '0');
                        }
                        else if (chars[i] >= 'A' && chars[i] <= 'F')
                        {
                            chars[i] = (char)(chars[i] - 'A' + 0xA);
                        }
                        else if (chars[i] >= 'a' && chars[i] <= 'f')
                        {
                            chars[i] = (char)(chars[i] - 'a' + 0xa);
                        }
                    }
                    
                    List<ushort> usList = new List<ushort>();
                    // Four digit values make one word, most significant first: the digits 1, A, 2,
                    // B give (1 << 12) + (10 << 8) + (2 << 4) + 11 = 0x1A2B. Sixty-four digits
                    // give the 16 words.
                    for (int i = 0; i < num - 1; i = i + 4)
                    {
                        ushort word = (ushort)((chars[i] << 12)
                                        + (chars[i + 1] << 8)
                                        + (chars[i + 2] << 4)
                                        + chars[i + 3]);
                        usList.Add(word);
                    }
                    model.DeviceMarco.FileElecLable = usList.ToArray();
                }
            }

            // The model is stored before UpdateFileContent runs, so that ResetVariableList,
            // reached through it, finds FileModel and its DeviceMarco.
            FileModel = model;

            IsMotorMarco = (fileType == FileType.MotorMarco);
            // A list view model exists from here on; ResetVariableList replaces it only when the
            // parsed content is accepted.
            CurVariableListViewModel = new VariableListViewModel();
            UpdateFileContent(model.FileContent);
        }

        public ViewModelBase Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Set by each upload to its converted content; the constructor starts it as an empty
        /// MarcoFileInfo.
        /// </summary>
        public MarcoFileInfo JsonFile
        {
            get
            {
                return _fileContent;
            }
            set
            {
                _fileContent = value;
            }
        }

        /// <summary>
        /// Asks the base page on every read instead of caching the answer; without a base page it
        /// reports offline.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if (_basePage != null)
                {
                    bool isOnline = _basePage.IsOnline("");
                    // A notification is raised whenever the live status differs from the stored
                    // _oldOnlineStatus, which then takes the new status.
                    if (isOnline != this._oldOnlineStatus)
                    {
                        this._oldOnlineStatus = isOnline;
                        this.OnPropertyChanged(PropertyName.InOnline);
                    }
                    return isOnline;
                }
                return false;
            }
        }


        /// <summary>
        /// 刷新右侧变量组中的属性
        /// </summary>
        public void ResetVariableList()
        {
            GetFuncodeListVariables();
            CurVariableListViewModel = new VariableListViewModel();
            if (this._parent != null)
            {
                if (FileModel != null)
                {
                    if (FileModel.DeviceMarco != null)
                    {
                        CurVariableListViewModel._basePage = this._parent._basePage;
                        // MaxCount takes FileMaxSize, first set from the address in the
                        // constructor and later overwritten by uploads and downloads with the
                        // device's value.
                        CurVariableListViewModel.MaxCount = FileModel.DeviceMarco.FileMaxSize;
                        CurVariableListViewModel.UpdateGroup(EditGroupConnection);
                        CurVariableListViewModel.UpdateCollectionVariableList();
                    }
                }
            }
        }

        //编辑分组变量列表viewModel
        public VariableListViewModel CurrentVariableListViewModel
        {
            get
            {
                return CurVariableListViewModel;
            }
            private set
            {
                CurVariableListViewModel = value;
                OnPropertyChanged(PropertyName.CurrentVariableListViewModel);
            }
        }

        /// <summary>
        /// Holds the file name, type, key and content plus DeviceMarco, the device-side image that
        /// uploads fill and downloads write; the constructor sets it.
        /// </summary>
        public ParameterMarcoPage.Model.FileModel FileModel
        {
            get
            {
                return _fileModel;
            }
            set
            {
                _fileModel = value;
            }
        }

        //获取文件关键字
        public string GetFileKey()
        {
            if (FileModel != null)
            {
                return FileModel.FileKey;
            }
            return "";
        }

        //用户选择变量，打包为字符串,返回未拆包的json
        public string GetFileContentString()
        {
            MarcoFileInfo FileJsonInfo = new MarcoFileInfo();
            FileJsonInfo.ElectronicTag = _device.Info.ElectronicTag;
            FileJsonInfo.Version = _device.Info.ParameterVersion.ToString();
            FileJsonInfo.CreateTime = Helper.GetTimeStampString();
            FileJsonInfo.FileVersion = "1.0";
            if (IsMotorMarco)
            {
                FileJsonInfo.FileType = (uint)FileType.MotorMarco;
            }
            else
            {
                FileJsonInfo.FileType = (uint)FileType.FileMarco;
            }
            // The same type name resource is used here for normal and motor macros, while
            // SetNewFileContent uses a different one.
            FileJsonInfo.FileTypeName = LanguageHelper.GetStringResource("Txt_StringA000232", "用户宏文件");
            FileJsonInfo.Comment = LanguageHelper.GetStringResource("Txt_StringA000288", "自定义");
            EditGroupConnection = GetEditGroupConnetion();

           
            List<VariablesInfo> ControlList = new List<VariablesInfo>();
            List<VariablesInfo> VariableList = new List<VariablesInfo>();
            UInt32 sum = 0;
            foreach (EditGroupViewModel EditGroup in CurVariableListViewModel.CollectionGroup)
            {
                foreach (EditParameterViewModel editParam in EditGroup.CollectionParam)
                {
                    VariablesInfo info = new VariablesInfo();
                    info.Address = editParam.Param.Address;

                    if (editParam.IsSelected)
                    {
                        sum += info.Address;
                        info.Value = editParam.GetDriverValue();
                        sum += info.Value;
                        if (editParam.VariableModel.IsControlVariable)
                        {
                            ControlList.Add(info);
                        }
                        else
                        {
                            VariableList.Add(info);
                        }
                    }
                }
            }

            FileJsonInfo.ControlVariables = ControlList.ToArray();
            FileJsonInfo.Variables = VariableList.ToArray();
            FileJsonInfo.Sum = sum;
            string retJson = Helper.SerializeToJsonString(FileJsonInfo);
            //更新文件内容
            UpdateFileModel(retJson, FileJsonInfo);
            return retJson;
        }

        //获取文件结构体
        public MarcoFileInfo GetFileContent()
        {
            MarcoFileInfo FileJsonInfo = new MarcoFileInfo();
            FileJsonInfo.ElectronicTag = _device.Info.ElectronicTag;
            FileJsonInfo.Version = _device.Info.ParameterVersion.ToString();
            FileJsonInfo.CreateTime = Helper.GetTimeStampString();
            FileJsonInfo.FileVersion = "1.0";
            if (IsMotorMarco)
            {
                FileJsonInfo.FileType = (uint)FileType.MotorMarco;
            }
            else
            {
                FileJsonInfo.FileType = (uint)FileType.FileMarco;
            }
            FileJsonInfo.FileTypeName = LanguageHelper.GetStringResource("Txt_StringA000232", "用户宏文件");
            FileJsonInfo.Comment = LanguageHelper.GetStringResource("Txt_StringA000288", "自定义");
            EditGroupConnection = GetEditGroupConnetion();

            List<VariablesInfo> ControlList = new List<VariablesInfo>();
            List<VariablesInfo> VariableList = new List<VariablesInfo>();
            foreach (EditGroupViewModel EditGroup in CurVariableListViewModel.CollectionGroup)
            {
                foreach (EditParameterViewModel editParam in EditGroup.CollectionParam)
                {
                    VariablesInfo info = new VariablesInfo();
                    info.Address = editParam.Param.Address;

                    if (editParam.IsSelected)
                    {
                        info.Value = editParam.GetDriverValue();
                        if (editParam.VariableModel.IsControlVariable)
                        {
                            ControlList.Add(info);
                        }
                        else
                        {
                            VariableList.Add(info);
                        }
                    }
                }
            }

            FileJsonInfo.ControlVariables = ControlList.ToArray();
            FileJsonInfo.Variables = VariableList.ToArray();
            string retJson = Helper.SerializeToJsonString(FileJsonInfo);
            //更新文件内容
            UpdateFileModel(retJson, FileJsonInfo);
            return FileJsonInfo;
        }

         //更新文件内容
        private void UpdateFileModel(string content, MarcoFileInfo fileInfo)
        {
            if (FileModel != null)
            {
                if (FileModel.DeviceMarco != null)
                {
                    FileModel.FileType = (FileType)fileInfo.FileType;
                    FileModel.FileContent = content;
                    FileModel.DeviceMarco.Type = (FileType)fileInfo.FileType;
                    FileModel.DeviceMarco.FileLen = (ushort)(fileInfo.Variables.Length + fileInfo.ControlVariables.Length);
                }
            }
        }

        /// <summary>
        /// Creates default content for a new file, loads it into the view through UpdateFileContent
        /// and returns the number of entries. Each entry takes the address and default value of the
        /// variable AddMatchedVar finds for its function code; ushort.Parse throws if a default
        /// value is not a whole number from 0 to 65535. A type other than the two macro types gets
        /// no entries and is marked as a normal macro.
        /// </summary>
        public int SetNewFileContent(FileType fileType,int selectGroupID)
        {
            MarcoFileInfo FileJsonInfo = new MarcoFileInfo();
            FileJsonInfo.ElectronicTag = _device.Info.ElectronicTag;
            FileJsonInfo.Version = _device.Info.ParameterVersion.ToString();
            FileJsonInfo.CreateTime = Helper.GetTimeStampString();
            FileJsonInfo.FileVersion = "1.0";
            if (fileType == FileType.MotorMarco)
            {
                FileJsonInfo.FileType = (uint)FileType.MotorMarco;
            }
            else
            {
                FileJsonInfo.FileType = (uint)FileType.FileMarco;
            }
            FileJsonInfo.FileTypeName = LanguageHelper.GetStringResource("Txt_StringA000242", "参数宏文件");
            FileJsonInfo.Comment = LanguageHelper.GetStringResource("Txt_StringA000288", "自定义");

            
            List<VariablesInfo> ControlList = new List<VariablesInfo>();
            List<VariablesInfo> VariableList = new List<VariablesInfo>();
            EditGroupConnection = GetEditGroupConnetion();
            if (fileType == FileType.FileMarco)
            {
                _controlList = Constants.ControlFunctions.Keys.ToList();
                for (int i = 0; i < _controlList.Count; i++)
                {
                    VariablesInfo info = new VariablesInfo();
                    string tmpFunCode = _controlList[i];
                    // For a normal macro every control function code becomes a control entry with
                    // its default value.
                    Variable tmpVar = AddMatchedVar(_device, tmpFunCode);
                    info.Address = tmpVar.Address;
                    info.Value = ushort.Parse(tmpVar.DefaultValue);
                    ControlList.Add(info);
                }
            }
            else if (fileType == FileType.MotorMarco)
            {
                    // A motor macro holds the functions of the chosen group (0-based), its control
                    // functions among the control entries.
                    IList<string> tmpControlList = Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup[selectGroupID].FunctionNames;
                    for (int i = 0; i < tmpControlList.Count; i++)
                    {
                        VariablesInfo info = new VariablesInfo();
                        Variable tmpVar = AddMatchedVar(_device, tmpControlList[i]);
                        info.Address = tmpVar.Address;
                        info.Value = ushort.Parse(tmpVar.DefaultValue);
                        (Constants.ControlFunctions.ContainsKey(tmpControlList[i]) ? ControlList : VariableList).Add(info);
                    }
            }

            FileJsonInfo.ControlVariables = ControlList.ToArray();
            FileJsonInfo.Variables = VariableList.ToArray();
            // Both lists are counted, so the result is the number of entries the new file holds.
            int addVarCount = FileJsonInfo.ControlVariables.Length + FileJsonInfo.Variables.Length;
            string retJson = Helper.SerializeToJsonString(FileJsonInfo);
            //更新文件内容
            UpdateFileContent(retJson);
            return addVarCount;
        }

        /// <summary>
        /// Parses the content into EditGroupConnection for this device; the list is rebuilt only
        /// when the parse reports success, so rejected content leaves the current list in place.
        /// </summary>
        public void UpdateFileContent(string fileContent)
        {
            if (SetEditGroupConnection(_device, fileContent)) 
            {
                ResetVariableList();
            }
        }

        /// <summary>
        /// Selects the file on the device by writing its ID to TargetID, then reads the one-word
        /// length, whose bits 4 to 15 give the maximum size: 0x0643 gives 100. A zero length means
        /// the device file is empty: the message says so, FileInfo stays null and the result is
        /// false. Any other length goes to UpLoadDeviceFile, and the result is true only when
        /// content comes back.
        /// </summary>
        public bool UpdateFromDevice(out MarcoFileInfo FileInfo,out string msg)
        {
            msg = "";
            FileInfo = null;
            if (_fileModel == null || _fileModel.DeviceMarco == null)
            {
                return false;
            }
            DeviceMarcoFile target = FileModel.DeviceMarco;
            if (target == null)
            {
                return false;
            }
            
            List<ushort> targetFileID = new List<ushort>();
            targetFileID.Add(_fileModel.DeviceMarco.FileID);
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.TargetID, 0, 1, targetFileID.ToArray()))
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000290", "上传失败：发送目标文件ID失败！");
                return false;
            }

            List<ushort> outData = null;
            if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableLen, 0, 1, ref outData) || outData.Count < 1)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000291", "上传失败：读取目标文件的长度失败！");
                return false;
            }
            ushort len = outData[0];
            int FileMaxSize = len >> 3;
            target.FileMaxSize = (ushort)(FileMaxSize >> 1); //单个宏文件的最大大小

            if (len <= 0)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000292", "上传成功：对应设备文件为空！");
            }
            else
            {
                FileInfo = UpLoadDeviceFile(len, out msg);
                if (FileInfo == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 普通宏上传
        /// </summary>
        /// <param name="fileLen">宏文件长度，编码方式和电机宏编码不一样</param>
        /// <param name="retMessage">反馈成功或失败原因。成功无内容</param>
        /// <returns></returns>
        private MarcoFileInfo UpLoadFileMarco(ushort fileLen, out string retMessage)
        {
            retMessage = LanguageHelper.GetStringResource("Txt_StringA000257", "上传成功");;
            DeviceMarcoFile target = FileModel.DeviceMarco;
            if (target == null)
            {
                retMessage = LanguageHelper.GetStringResource("Txt_StringA000293", "上传失败：文件上传失败!");;
                return null;
            }

            ushort controlLen = (ushort)(fileLen & 0x0F);
            target.FileMaxSize = (ushort)((fileLen & 0xFFF0) >> 4);
            // Number of whole 16-word blocks in the maximum size; 100 gives 6 blocks, leaving a
            // tail of 4.
            ushort sections = (ushort)(target.FileMaxSize / 16);
            List<ushort> outData = null;
            List<ushort> outControlData = null;
            List<ushort> tmpOutControlData = null;
            List<ushort> outVarData = new List<ushort>();
            List<ushort> outVarValueData = new List<ushort>();
            List<ushort> tmpOutVarData = new List<ushort>();
            int tmpVarValueLen = 0;
            if (controlLen == 0)
            {
                retMessage = LanguageHelper.GetStringResource("Txt_StringA000294", "上传失败：驱动器控制参数为0！");
                return null;
            }
            if (controlLen != 0)
            {
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, 0, controlLen, ref outControlData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000295", "上传失败：读取控制参数失败！");
                    return null;
                }

                // A 0xFFFF among the control addresses ends them early; controlLen shrinks to the
                // count before it, so only that many control values are read next.
                RemoveTail(outControlData, out tmpOutVarData);
                controlLen = (ushort)tmpOutVarData.Count;
                target.ControlVarAddrArray = tmpOutVarData.ToArray();

                // Control values lie FileMaxSize + 10 words in: with a maximum of 100, at offset
                // 110.
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(target.FileMaxSize + 10), controlLen, ref tmpOutControlData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000296", "上传失败：读取控制参数失败!");
                    return null;
                }
                target.ControlVarValueArray = tmpOutControlData.ToArray();
            }
            
            bool exit = false;
            // Reads address blocks from offset 10, each followed by its value block, until a block
            // holds the 0xFFFF end mark. With a maximum of 100 and 20 entries, block 0 adds 16
            // addresses and 16 values and block 1 ends after 4 addresses.
            for (int i = 0; i < sections && exit == false; i++)
            {
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort) (i * 16 + 10), 16, ref outData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000297", "上传失败：读取参数失败!");
                    return null;
                }

                // RemoveTail cuts outData in place and hands back the same list, so its count is
                // saved in tmpVarValueLen before the next read clears and replaces outData.
                if (RemoveTail(outData, out tmpOutVarData) && tmpOutVarData != null) {
                    exit = true;
                    tmpVarValueLen = tmpOutVarData.Count;
                    outVarData.AddRange(tmpOutVarData);
                    target.VarAddrArray = outVarData.ToArray();
                }
                else
                {
                    outVarData.AddRange(outData);
                }
                // The value block of block i sits FileMaxSize + 10 words after its address block:
                // i = 1 with a maximum of 100 reads at 136.
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(i * 16 + target.FileMaxSize + 20), 16, ref outData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000297", "上传失败：读取参数失败!");
                    return null;
                }
                if (exit)
                {
                    tmpOutVarData.Clear();
                    // Only as many values as addresses were kept are taken from the fresh value
                    // block, then the loop ends.
                    tmpOutVarData = outData.GetRange(0, tmpVarValueLen);
                    outVarValueData.AddRange(tmpOutVarData);
                    target.VarValueArray = outVarValueData.ToArray();
                    break;
                }
                else
                {
                    outVarValueData.AddRange(outData);
                }

            }
            //最后
            if (!exit)
            {
                // Reached only when no whole block held the end mark; the remaining FileMaxSize %
                // 16 words are read the same way, with a maximum of 100 that is 4 words at offset
                // 106 and 4 values at 216.
                ushort tailLen = (ushort)(target.FileMaxSize % 16);
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(sections * 16 + 10), tailLen, ref outData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000297", "上传失败：读取参数失败!");
                    return null;
                }
                if (RemoveTail(outData, out tmpOutVarData))
                {
                    exit = true;
                    outVarData.AddRange(tmpOutVarData);
                    tmpVarValueLen = tmpOutVarData.Count;
                    target.VarAddrArray = outVarData.ToArray();
                }
                else
                {
                    outVarData.AddRange(outData);
                }
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(sections * 16 + target.FileMaxSize + 20), tailLen, ref outData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000297", "上传失败：读取参数失败!");
                    return null;
                }
                if (exit)
                {
                    target.VarAddrArray = outVarData.ToArray();
                    tmpOutVarData.Clear();
                    tmpOutVarData = outData.GetRange(0, tmpVarValueLen);
                    outVarValueData.AddRange(tmpOutVarData);
                    target.VarValueArray = outVarValueData.ToArray();
                }
                else
                {
                    outVarValueData.AddRange(outData);
                }

            }

            // if len == target.FileMaxSize + 1 则剔除最后多余的65535
            if (!exit)
            {
                // With no end mark anywhere, every address read is kept. After RemoveTail,
                // tmpOutVarData is the same list as outVarData, so the address array is copied
                // before Clear empties it; tmpVarValueLen is still 0, so no values are added
                // beyond those already collected.
                RemoveTail(outVarData, out tmpOutVarData);
                target.VarAddrArray = tmpOutVarData.ToArray();
                tmpOutVarData.Clear();
                tmpOutVarData = outData.GetRange(0, tmpVarValueLen);
                outVarValueData.AddRange(tmpOutVarData);
                target.VarValueArray = outVarValueData.ToArray();
            }

            // FileLen is the number of variable addresses, control entries not counted, or 0 when
            // there are none.
            if (target.VarAddrArray != null)
            {
                target.FileLen = (ushort)target.VarAddrArray.Length;
            }
            else
            {
                target.FileLen = 0;
            }
            // The converted content is kept in JsonFile as well as returned.
            JsonFile = Common.Utility.VariablesConvertToJson(target, controlLen);
            return JsonFile;
        }

        //电机宏上传
        private MarcoFileInfo UpLoadMotorMarco(ushort fileLen,out string retMessage)
        {
            retMessage = LanguageHelper.GetStringResource("Txt_StringA000257", "上传成功"); ;
            DeviceMarcoFile target = FileModel.DeviceMarco;
            if (target == null)
            {
                retMessage = LanguageHelper.GetStringResource("Txt_StringA000293", "上传失败：文件上传失败！");
                return null;
            }
            //获取所有的编码，在获取一下组号

            ushort controlLen = (ushort)(fileLen & 0x07);
            // 0x0643 gives a maximum of 100 and, through the 0x07 mask above, 3 control values.
            target.FileMaxSize = (ushort)((fileLen & 0xFFF0) >> 4);
            ushort sections = (ushort)(target.FileMaxSize / 16);
            List<ushort> outData = new List<ushort>();
            List<ushort> outControlData = new List<ushort>();
            List<ushort> outVarValueData = new List<ushort>();
            List<ushort> tmpOutVarData = new List<ushort>();
            int groupID = ReadGroupID();// 当前电机宏对应组号
            // Only the low three bits of the word read from the device are the group number: 0x12
            // gives 2. Values above 4 are rejected just below, and 0 is rejected by
            // FillByMotorGroupIndex.
            target.MotorFileIndex = groupID & 0x07;

            if (target.MotorFileIndex > 4)
            {
                retMessage = LanguageHelper.GetStringResource("Txt_StringA000299", "上传失败：电机宏组号大于4,请检查设备内文件!");
                return null;
            }
            if (!FillByMotorGroupIndex(target, target.MotorFileIndex,ref retMessage))
            {
                return null;
            }
                // Control values are read from offset 1; offset 0 is where DownloadMotorMarco
                // writes the group index.
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, 1, controlLen, ref outControlData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000295", "上传失败：读取控制参数失败！");
                    return null;
                }

                target.ControlVarValueArray = outControlData.ToArray();


            bool exit = false;
            // No end mark is searched for here, so exit stays false, every whole block is read and
            // the tail follows; a maximum of 100 gives 6 blocks from offsets 11, 27 and so on,
            // then 4 words at 107.
            for (int i = 0; i < sections && exit == false; i++)
            {
                outData.Clear();
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(i * 16 + 10 + 1), 16, ref outData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000300", "上传失败：读取文件参数失败！");
                    return null;
                }

                outVarValueData.AddRange(outData);

            }
            //最后
            if (!exit)
            {
                ushort tailLen = (ushort)(target.FileMaxSize % 16);
                if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(sections * 16 + 10 + 1), tailLen, ref outData))
                {
                    retMessage = LanguageHelper.GetStringResource("Txt_StringA000300", "上传失败：读取文件参数失败!");
                    return null;
                }
                outVarValueData.AddRange(outData);
                // VarValueArray is assigned only here, after the tail, so it holds every block
                // read.
                target.VarValueArray = outVarValueData.ToArray();

            }

            // FileLen counts the values read, which for a motor macro are all entries apart from
            // the control values.
            if (target.VarValueArray != null)
            {
                target.FileLen = (ushort)target.VarValueArray.Length;
            }
            else
            {
                target.FileLen = 0;
            }
            JsonFile = Common.Utility.VariablesConvertToJson(target, controlLen);
            return JsonFile;
        }

        /// <summary>
        /// 电机宏组号翻译
        /// </summary>
        /// <param name="deviceFile"></param>
        /// <param name="groupIndex"></param>
        /// <returns></returns>
        private bool FillByMotorGroupIndex(DeviceMarcoFile deviceFile, int groupIndex, ref string retMessage) 
        {
            if (deviceFile == null || Constants.ParameterMarcoModel == null 
                || Constants.ParameterMarcoModel.MotorMarcoModel == null 
                || Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup == null)
            {
                retMessage = LanguageHelper.GetStringResource("Txt_StringA000293", "上传失败：文件上传失败！");
                return false;
            }
            // Accepts 1 up to the number of groups; 0, which ReadGroupID returns when it cannot
            // read, fails here.
            if (groupIndex > Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup.Count || groupIndex <= 0)
            {
                retMessage = LanguageHelper.GetStringResource("Txt_StringA000302", "组号异常应该为1-4, 实际收到的为") + groupIndex.ToString();
                return false;
            }
            List<ushort> listControlVar = new List<ushort>();
            List<ushort> listVar = new List<ushort>();

            foreach (string funCode in Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup[groupIndex-1].FunctionNames)
            {
                VariableInfo_Iner info = _basePage.GetVariableInfo(funCode);
                if (info != null)
                {
                    if (Constants.ControlFunctions.ContainsKey(funCode))
                    {
                        listControlVar.Add((ushort)info.Addr);
                    }
                    else
                    {
                        listVar.Add((ushort)info.Addr);
                    }
                }
            }
            deviceFile.ControlVarAddrArray = listControlVar.ToArray();
            deviceFile.VarAddrArray = listVar.ToArray();
            return true;
        }


        /// <summary>
        /// 上传宏文件，两套地址，宏地址和电机宏地址
        /// </summary>
        /// <param name="fileLen"></param>
        /// <returns></returns>
        private MarcoFileInfo UpLoadDeviceFile(ushort fileLen, out string errMsg)
        {
            errMsg = LanguageHelper.GetStringResource("Txt_StringA000258", "上传失败");
            switch (FileModel.FileType)
            {
                case FileType.FileMarco:
                    return UpLoadFileMarco(fileLen, out errMsg);
                case FileType.MotorMarco:
                    return UpLoadMotorMarco(fileLen, out errMsg);
            }
            return null;
        }


        /// <summary>
        /// 字节流转UInt16
        /// </summary>
        /// <param name="listByte"></param>
        /// <returns></returns>
        private List<ushort> ByteToUin16(List<byte> listByte)
        {
            List<ushort> words = new List<ushort>();
            int len = listByte.Count;
            for (int i = 0; i < len;)
            {
                ushort u16 = 0;
                u16 = (ushort)(listByte[i] << 8 | listByte[i + 1]);
                i = i + 2;
                words.Add(u16);
            }
            return words;
        }
        /// <summary>
        /// 将字节流转化后的uint16数据去掉尾部无效数据并赋值给新的uint16数组
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="outListData"></param>
        /// <returns></returns>
        private bool RemoveTail(List<ushort> listData, out List<ushort> outListData)
        {
            outListData = new List<ushort>();
            Int32 index = -1;
            index = listData.IndexOf(65535);
            if (index >= 0)
            {
                listData.RemoveRange(index, listData.Count() - index); //从index开始移除至末尾
                outListData = listData;
                return true;
            }
            else
            {
                outListData = listData;
                return false;
            }
        }

        /// <summary>
        /// Fills the device file from the list through PreDownload, then checks the link and writes
        /// the electronic tag, copy mode 1 and the target ID before reading the target's length
        /// word. Each step returns false at its first failure, most with a message naming the step.
        /// The file is written only when both control counts are non-zero and FileLen lies between
        /// 1 and the device's maximum size.
        /// </summary>
        public bool DownLoadToDevice(out string msg)
        {
            msg = "";
            PreDownload();
            if (IsOnline == false)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000309", "下载失败：设备离线！");
                return false;
            }

            DeviceMarcoFile target = FileModel.DeviceMarco;
            if (target == null)
            {
                return false;
            }

            if (!WriteParamCopyCommand(ParamCopyIndexAddr.EleclabelIndex, 0, 16, target.FileElecLable))
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000310", "下载失败：写入电子标签失败！");
                return false;
            }

            //告诉驱动器，全盘拷贝
            List<ushort> dataTemp = new List<ushort>();
            dataTemp.Add(1);
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.CopyMode, 0, 1, dataTemp.ToArray()))
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000311", "下载失败：写入全盘拷贝模式失败！");
                return false;
            }

            //告诉驱动器，目标ID
            dataTemp.Clear();
            dataTemp.Add(target.FileID);
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.TargetID, 0, 1, dataTemp.ToArray()))
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000312", "下载失败：写入参数目标失败！");
                return false;
            }

            //告诉驱动器，目标文件大小
            dataTemp.Clear();
            List<ushort> outData = null;
            if (!ReadParamCopyCommand(ParamCopyIndexAddr.VariableLen, 0, 1, ref outData) || outData.Count < 1)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000313", "下载失败：读取目标文件的长度失败！");
                return false;
            }
            ushort len = outData[0];
            // The maximum size is bits 4 to 15 of the length word, derived as len >> 3 and then
            // >> 1, as the upload does. For example 0x0643 gives 100, for the check and as the
            // stored FileMaxSize.
            int FileMaxSize = len >> 3;
            int ControlParamsCount = len & (FileModel.FileType == FileType.MotorMarco ? 0x07 : 0x0F);
            // The device must report at least one control parameter (the low 3 bits for a motor
            // macro, 4 for a normal one, as the uploads read them) and the model must hold at
            // least one control address.
            if (ControlParamsCount <= 0 || target.ControlVarAddrArray.Length == 0)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000314", "下载失败：控制参数个数为0！");
                return false;
            }
            // With a maximum of 100, a FileLen of 20 is written while 0 or 101 is refused. The
            // device's maximum is stored before the write because the block offsets depend on it.
            if ((FileMaxSize >> 1) >= target.FileLen && target.FileLen > 0)
            {
                target.FileMaxSize = (ushort)(FileMaxSize >> 1); //单个宏文件的最大大小
                if (DownloadMarcoFile(ref target))
                {
                    msg = LanguageHelper.GetStringResource("Txt_StringA000315", "下载成功！");
                    return true;
                }
                else
                {
                    msg = LanguageHelper.GetStringResource("Txt_StringA000316", "下载失败：文件下载失败！");
                    return false;
                }
            }
            else
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000317", "待写入文件为空或大小超过设备存储上限");
                return false;
            }
        }

        /// <summary>
        /// Dispatches on the FileModel's type as UpLoadDeviceFile does; other types write nothing
        /// and fail.
        /// </summary>
        private bool DownloadMarcoFile(ref DeviceMarcoFile deviceFile)
        {
            switch (FileModel.FileType)
            {
                case FileType.FileMarco:
                    return DownloadFileMarco(ref deviceFile);
                case FileType.MotorMarco:
                    return DownloadMotorMarco(ref deviceFile);
            }
            return false;
        }

        //普通宏
        private bool DownloadFileMarco(ref DeviceMarcoFile deviceFile)
        {
            ushort sections = (ushort)(deviceFile.FileLen / 16);


            int controlParamsLen = deviceFile.ControlVarAddrArray.Length;
            if (controlParamsLen <= 0)
            {
                return false;
            }
            // One 16-word buffer is reused and cleared before each copy, so words beyond the
            // copied count are sent as zero.
            ushort[] data = new ushort[16];
            Array.Clear(data, 0, data.Length);
            Array.ConstrainedCopy(deviceFile.ControlVarAddrArray, 0, data, 0, controlParamsLen);
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, 0, (ushort)controlParamsLen, data))
            {
                return false;
            }

            Array.Clear(data, 0, data.Length);
            Array.ConstrainedCopy(deviceFile.ControlVarValueArray, 0, data, 0, controlParamsLen);
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(deviceFile.FileMaxSize + 10),
                (ushort)controlParamsLen, data))
            {
                return false;
            }

            for (ushort i = 0; i < sections; i++)
            {
                Array.Clear(data, 0, data.Length);
                Array.ConstrainedCopy(deviceFile.VarAddrArray, i * 16, data, 0, 16);
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(i * 16 + 10), 16, data)) {
                    return false;
                }
                Array.Clear(data, 0, data.Length);
                Array.ConstrainedCopy(deviceFile.VarValueArray, i * 16, data, 0, 16);
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(deviceFile.FileMaxSize + i * 16 + 20), 16, data))
                {
                    return false;
                }
            }

            ushort tailLen = (ushort)(deviceFile.FileLen % 16);
            if (tailLen > 0)
            {
                Array.Clear(data, 0, data.Length);
                Array.ConstrainedCopy(deviceFile.VarAddrArray, sections * 16, data, 0, tailLen);
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(sections * 16 + 10), tailLen, data))
                {
                    return false;
                }
                Array.Clear(data, 0, data.Length);
                Array.ConstrainedCopy(deviceFile.VarValueArray, sections * 16, data, 0, tailLen);
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(deviceFile.FileMaxSize + sections * 16 + 20), tailLen, data))
                {
                    return false;
                }
            }
           
            // When room is left, a single 0xFFFF end mark follows the last address and the last
            // value: 20 entries in a maximum of 100 put it at 30 and 140. A full file gets no
            // mark, and the upload then reads up to the maximum.
            if (deviceFile.FileLen + 1 <= deviceFile.FileMaxSize)
            {
                data[0] = 0xFFFF;
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(deviceFile.FileLen + 10), 1, data))
                {
                    return false;
                }
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(deviceFile.FileMaxSize + deviceFile.FileLen + 20), 1, data))
                {
                    return false;
                }
            }
            return true;
        }

        //电机宏
        private bool DownloadMotorMarco(ref DeviceMarcoFile deviceFile)
        {
            ushort sections = (ushort)(deviceFile.FileLen / 16);
            ushort[] data = new ushort[16];
            // The group index from PreDownload is written at offset 0. FindGroup returns -1 when
            // no group matches, and then nothing is written and the download fails.
            if (deviceFile.MotorFileIndex < 0)
            {
                return false;
            }
            data[0] = (ushort)deviceFile.MotorFileIndex;
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, 0, 1, data))
            {
                return false;
            }

            // The control count is the number of control values PreDownload collected.
            int controlParamsLen = deviceFile.ControlVarValueArray.Length;
        
            Array.Clear(data, 0, data.Length);
            Array.ConstrainedCopy(deviceFile.ControlVarValueArray, 0, data, 0, controlParamsLen);
            if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, 1,
                (ushort)controlParamsLen, data))
            {
                return false;
            }

            for (ushort i = 0; i < sections; i++)
            {
                Array.Clear(data, 0, data.Length);
                Array.ConstrainedCopy(deviceFile.VarValueArray, i * 16, data, 0, 16);
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(i * 16 + 10), 16, data))
                {
                    return false;
                }
            }

            ushort tailLen = (ushort)(deviceFile.FileLen % 16);
            if (tailLen > 0)
            {
                Array.Clear(data, 0, data.Length);
                Array.ConstrainedCopy(deviceFile.VarValueArray, sections * 16, data, 0, tailLen);
                if (!WriteParamCopyCommand(ParamCopyIndexAddr.VariableHard, (ushort)(sections * 16 + 10), tailLen, data))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads uLen words at the address for euType plus uShift, trying up to three times with no
        /// pause. Each try reads into a fresh 16-word buffer resized to uLen, so outData is
        /// replaced by a new list even when a try fails. When Parent is not a tree view model or
        /// its parent lacks a base page, nothing is read, a non-null outData is only cleared and
        /// the result is false.
        /// </summary>
        private bool ReadParamCopyCommand(ParamCopyIndexAddr euType, ushort uShift, ushort uLen, ref List<ushort> outData, ObsaTix.Utility.VARENUM vType = ObsaTix.Utility.VARENUM.USINT)
        {
            bool ret = false;
            if (outData != null)
            {
                outData.Clear();
            }
            ParameterMarcoDeviceTreeViewModel treeViewModel = Parent as ParameterMarcoDeviceTreeViewModel;
            if (treeViewModel != null)
            {
                ParameterMarcoPage.ViewModel.ParameterMarcoViewModel pageViewModel = treeViewModel.Parent;
                if (pageViewModel != null && pageViewModel._basePage != null)
                {


                    for (int i = 3; !ret && i > 0; i--)
                    {
                        ushort[] data = new ushort[16];
                        ushort uAddr = Common.Utility.ConvertIndexTypeToAddr(euType);
                        ret = treeViewModel._basePage.ReadParamCopy((ushort)(uAddr + uShift), uLen, ref data);
                        Array.Resize(ref data, uLen);
                        outData = data.ToList();
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Writes uLen words of uData at the address for euType plus uShift, trying up to three
        /// times and waiting 200 ms after each failed try, so a write that never succeeds blocks
        /// the calling thread for about 600 ms. It fails at once when the parent chain or base page
        /// is missing.
        /// </summary>
        private bool WriteParamCopyCommand(ParamCopyIndexAddr euType, ushort uShift, ushort uLen, ushort[] uData) 
        {
            bool ret = false;
            ParameterMarcoDeviceTreeViewModel treeViewModel = Parent as ParameterMarcoDeviceTreeViewModel;
            if (treeViewModel != null)
            {
                ParameterMarcoPage.ViewModel.ParameterMarcoViewModel pageViewModel = treeViewModel.Parent;
                if (pageViewModel != null && pageViewModel._basePage != null)
                {
                    ushort uAddr = Common.Utility.ConvertIndexTypeToAddr(euType);
                    for (int i = 3; !ret && i > 0; i--)
                    {
                        ret = pageViewModel._basePage.WriteParamCopy((ushort)(uAddr + uShift), uLen, uData);
                        if (!ret)
                        {
                            System.Threading.Thread.Sleep(200);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the word at the used-flag address set in the constructor through ReadVarDl and
        /// truncates it to int. Returns 0 when Parent is not a tree view model or there is no
        /// device file.
        /// </summary>
        private int ReadGroupID()
        {
            ParameterMarcoDeviceTreeViewModel treeViewModel = Parent as ParameterMarcoDeviceTreeViewModel;
            if (treeViewModel != null)
            {
                DeviceMarcoFile deviceFile = FileModel.DeviceMarco;
                if (deviceFile == null)
                {
                    return 0;
                }
                return (int)treeViewModel._basePage.ReadVarDl(deviceFile.UsedFlagFunctionAddress);
            }
            return 0;
        }

        /// <summary>
        /// Writes 0 through the base page to each variable with ID FP-15 in each group with ID FP.
        /// It needs Parent to be a ParameterMarcoViewModel; otherwise it does nothing.
        /// </summary>
        public void FileToDevice()
        {
            double value = 0;
            ParameterMarcoViewModel pageViewModel = Parent as ParameterMarcoViewModel;
            if (pageViewModel != null && pageViewModel._basePage != null)
            {
                foreach (VariableGroup group in _device.VariableGroups)
                {
                    if (group.Id == "FP")
                    {
                        foreach (Variable variable in group.Variables)
                        {
                            if (variable.ID == "FP-15")
                            {
                                pageViewModel._basePage.WriteVarDl(variable.Address.ToString(), value);
                            }
                        }
                    }
                }
            }
        }

        public VariableGroup CurrentVariableGroup
        {
            get
            {
                return _curVariableGroup;
            }
            private set
            {
                _curVariableGroup = value;
                OnPropertyChanged(PropertyName.CurrentVariableGroup);
            }
        }
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        public VariableListViewModel CurVariableListViewModel
        {
            get
            {
                return _curVariableListViewModel;
            }
            set
            {
                _curVariableListViewModel = value;
            }
        }

        public string UsedFalgFuntion
        {
            get
            {
                return _usedFalgFuntion;
            }
            set
            {
                _usedFalgFuntion = value;
            }
        }

        /// <summary>
        /// Rebuilds the device file from CollectionVariableList in list order, skipping null
        /// entries; control addresses and values go to their own arrays in every case. For a motor
        /// macro the group index is found from the function codes of all entries and the control
        /// entries are also placed ahead of the others, so 3 control and 12 other entries give
        /// FileLen 15; for a normal macro FileLen counts only the 12.
        /// </summary>
        public bool PreDownload()
        {
            DeviceMarcoFile target = FileModel.DeviceMarco;

            bool ret = false;
            // Without a device file there is nothing to fill; DownLoadToDevice then stops at its
            // own check.
            if (target == null)
            {
                return ret;
            }

            List<ushort> contralAddrTemp = new List<ushort>();
            List<ushort> contralDataTemp = new List<ushort>();
            List<ushort> varAddrTemp = new List<ushort>();
            List<string> varFunCodeTemp = new List<string>();
            List<ushort> varDataTemp = new List<ushort>();

            foreach (EditParameterViewModel epm in CurVariableListViewModel.CollectionVariableList)
            {
                if(epm == null)
                {
                    continue;
                }
                if (epm.VariableModel.IsControlVariable)
                {
                    contralAddrTemp.Add(epm.Param.Address);
                    contralDataTemp.Add(epm.GetDriverValue());
                    varFunCodeTemp.Add(epm.Param.ID);
                }
                else
                {
                    varAddrTemp.Add(epm.Param.Address);
                    varDataTemp.Add(epm.GetDriverValue());
                    varFunCodeTemp.Add(epm.Param.ID);
                }

            }
            target.ControlVarAddrArray = contralAddrTemp.ToArray();
            target.ControlVarValueArray = contralDataTemp.ToArray();
            if (target.Type == FileType.MotorMarco)
            {
                // FindGroup gets the codes in list order with control and other entries mixed, so
                // the list must follow a group's order exactly; no match stores -1, which
                // DownloadMotorMarco refuses.
                target.MotorFileIndex = FindGroup(varFunCodeTemp);
                varAddrTemp.InsertRange(0, contralAddrTemp);
                varDataTemp.InsertRange(0, contralDataTemp);
            }
            target.FileLen = (ushort)varAddrTemp.Count;
            target.VarAddrArray = varAddrTemp.ToArray();
            target.VarValueArray = varDataTemp.ToArray();
            return ret;
        }

        /// <summary>
        /// Returns the 1-based position of the first motor macro group whose function names equal
        /// the given codes one by one, in order and ignoring case, or -1 if none does. Codes [a, b]
        /// against the groups [x] and [A, B] give 2, while [b, a] gives -1; a group of another
        /// length never matches.
        /// </summary>
        public int FindGroup(List<string> VarAddrArray)
        {
            int addrCount = VarAddrArray.Count;
            int index = 1;
            foreach (MotorMarcoGroups group in Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup)
            {
                bool find = true;
                if (group.FunctionNames.Count == addrCount)
                {
                    for (int i = 0; i < addrCount; i++)
                    {
                        if (!VarAddrArray[i].ToUpper().Equals(group.FunctionNames[i].ToUpper()))
                        {
                            find = false;
                            break;
                        }
                    }
                }
                else 
                {
                    find = false;
                }
                if (find)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
