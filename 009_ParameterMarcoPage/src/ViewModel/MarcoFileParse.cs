/*
 * Turns a device's variable groups into editable groups and applies a parsed macro file to them.
 * SetEditGroupConnection builds the groups first, so IsMotorMarco must be set before it is called.
 * A user macro uses all device groups minus filtered IDs; a motor macro uses the motor groups of
 * Constants.ParameterMarcoModel. It then calls InitDeviceFileList, which parses the content, asks
 * about a tag mismatch, checks the file type and calls UpdateMarcoFileInfo. That method matches
 * file entries to group variables by Address and marks them chosen with their values.
 * InitFuncodeListModel then collects the control and chosen variables for the getters.
 */
using CustomModel;
using EvbevioRemoteDebug.Core.Communication.DataParser;
using ParameterMarcoPage.Common;
using ParameterMarcoPage.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParameterMarcoPage.ViewModel
{
    public class MarcoFileParse : ViewModelBase
    {
        /// <summary>
        /// File type codes compared with MarcoFileInfo.FileType; GetFileType falls back to
        /// UserMarcoFileType.
        /// </summary>
        private const uint UserMarcoFileType = 106;
        private const uint MotorMarcoFileType = 107;

        /// <summary>
        /// Control variables of the last file whose control section matched completely; they form
        /// the first part of the function-code list.
        /// </summary>
        List<CustomModel.Variable> _controlVariables = new List<CustomModel.Variable>();
        /// <summary>
        /// Working list filled while control entries are matched. It is published into
        /// _controlVariables only after all of them matched.
        /// </summary>
        List<CustomModel.Variable> _controlVarList = new List<CustomModel.Variable>();
        /// <summary>
        /// Result of InitFuncodeListModel, handed out as a copy by GetFuncodeListVariables.
        /// </summary>
        List<CustomModel.Variable> _listVariables = new List<CustomModel.Variable>();
        // Empty until the device's groups are built, so a file applied without them finds no match.
        private EditGroupModel[] _editGroupConnection = new EditGroupModel[0];
        /// <summary>
        /// Public field behind IsMotorMarco. It chooses the motor path in SetEditGroupConnection
        /// and the expected file type in InitDeviceFileList, and makes the matchers lock matched
        /// entries.
        /// </summary>
        public bool _isMotorMarco=false;

     
        public bool IsMotorMarco
        {
            get
            {
                return _isMotorMarco;
            }
            set
            {
                this._isMotorMarco = value;
            }
        }

        public EditGroupModel[] EditGroupConnection
        {
            get
            {
                return _editGroupConnection;
            }
            set
            {
                _editGroupConnection = value;
            }
        }
        /// <summary>
        /// Returns false when device or device.Info is null. Without VariableGroups the groups are
        /// not rebuilt and the previous ones are used. With Info present, the result is that of
        /// InitDeviceFileList with the device's electronic tag.
        /// </summary>
        public bool SetEditGroupConnection(CustomModel.Device device,string fileContent)
        {
            if (device != null)
            {
                if (device.VariableGroups != null)
                {
                    if (IsMotorMarco)
                    {
                        InitMotorVariables(device.VariableGroups);
                    }
                    else
                    {
                        InitEditVariables(device.VariableGroups);
                    }
                }
                if (device.Info != null)
                {
                    return InitDeviceFileList(fileContent, device.Info.ElectronicTag);
                }
            }
            return false;
        }
        /// <summary>
        /// Keeps the device's group order, Id and Name. Each non-null variable whose ID is not in
        /// FilterFunctions becomes an unchosen entry holding its DefaultValue; IDs in
        /// ControlFunctions are chosen, marked as control and locked from the start.
        /// </summary>
        private void InitEditVariables(VariableGroup[] groupConnection)
        {
            List<EditGroupModel> listConnection = new List<EditGroupModel>();
            foreach (CustomModel.VariableGroup group in groupConnection)
            {
                EditGroupModel edtConnection = new EditGroupModel();
                edtConnection.Id = group.Id;
                edtConnection.Name = group.Name;
                foreach (var variable in group.Variables)
                {
                    if (variable != null)
                    {
                        // IDs are uppercased before lookup, so only keys stored in uppercase match
                        // unless the dictionary's comparer ignores case.
                        if (!ParameterMarcoPage.Define.Constants.FilterFunctions.ContainsKey(variable.ID.ToUpper()))
                        {
                            EditUserVariableModel editVarModel = new EditUserVariableModel();
                            editVarModel.Param = variable;
                            editVarModel.IsChoose = false;
                            editVarModel.IsControlVariable = false;
                            if (ParameterMarcoPage.Define.Constants.ControlFunctions.ContainsKey(variable.ID.ToUpper()))
                            {
                                editVarModel.IsChoose = true;
                                editVarModel.IsControlVariable = true;
                                editVarModel.IsEnableChange = false;
                            }
                            editVarModel.IsReadFormDevice = false;
                            editVarModel.CurValue = variable.DefaultValue;
                            edtConnection.CollectionEditVariable.Add(editVarModel);
                        }
                       
                    }
                }
                listConnection.Add(edtConnection); 
            }
            this.EditGroupConnection = listConnection.ToArray();
        }
        /// <summary>
        /// Returns the first variable, in group order, whose ID equals functionName by
        /// case-sensitive ordinal comparison, or null.
        /// </summary>
        private CustomModel.Variable FindVariable(VariableGroup[] groupConnection,string functionName)
        {
            foreach (CustomModel.VariableGroup group in groupConnection)
            {
                foreach (var variable in group.Variables)
                {
                    if (variable != null)
                    {
                        if (variable.ID.Equals(functionName))
                        {
                            return variable;
                        }
                    }
                }
            }
            return null;
        }
        private void InitMotorVariables(VariableGroup[] groupConnection)
        {
            // Each check returns without touching EditGroupConnection, so a missing motor
            // configuration keeps whatever groups were built before.
            if (ParameterMarcoPage.Define.Constants.ParameterMarcoModel == null)
            {
                return;
            }
            if (ParameterMarcoPage.Define.Constants.ParameterMarcoModel.MotorMarcoModel == null)
            {
                return;
            }
            if (ParameterMarcoPage.Define.Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup == null)
            {
                return;
            }
            List<EditGroupModel> listConnection = new List<EditGroupModel>();
            // Groups follow the motor configuration, not the device: function names the device
            // lacks are skipped. Every entry starts unchosen and locked, control variables
            // included. ControlFunctions is looked up with the ID as written, without the
            // uppercasing used for user macros.
            foreach (MotorMarcoGroups group in ParameterMarcoPage.Define.Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup)
            {
                EditGroupModel edtConnection = new EditGroupModel();
                edtConnection.Id = group.GroupID.ToString();
                edtConnection.Name = group.GroupName;
                foreach (string functionName in group.FunctionNames)
                {
                    CustomModel.Variable variable = FindVariable(groupConnection,functionName); 
                    if (variable != null)
                    {
                        EditUserVariableModel editVarModel = new EditUserVariableModel();
                        editVarModel.Param = variable;
                        editVarModel.IsControlVariable = false;
                        if (ParameterMarcoPage.Define.Constants.ControlFunctions.ContainsKey(variable.ID))
                        {
                            editVarModel.IsControlVariable = true;
                        }
                        editVarModel.IsChoose = false;
                        editVarModel.IsReadFormDevice = false;
                        editVarModel.CurValue = variable.DefaultValue;
                        editVarModel.IsEnableChange = false;
                        edtConnection.CollectionEditVariable.Add(editVarModel);
                    }
                }
                listConnection.Add(edtConnection);
            }
            this.EditGroupConnection = listConnection.ToArray();
        }

        /// <summary>
        /// Returns true without applying anything when no parser is created, or when the content is
        /// null or empty. Parsed content is applied only after the tag and type checks pass.
        /// </summary>
        public bool InitDeviceFileList(string jsonMsg,string etag)
        {
            string strErrorMsg = string.Empty;
            var dataParser = EvbevioRemoteDebug.Core.Communication.DataParser.DataParserFactory.CreateDataParser(EvbevioRemoteDebug.Core.Model.DataParserType.DATAPARSER_MARCO_FILE);

            if (dataParser != null)
            {
                var model = (MarcoFileInfo)dataParser.ParseResponseString(jsonMsg);
                if (model != null)
                {
                    //电子标签验证
                    if (!Common.Utility.IsSameDevice(model.ElectronicTag, etag))
                    {
                        // On a tag mismatch the user must confirm with OK; Cancel returns false
                        // with nothing applied.
                        if (System.Windows.MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000277", "当前文件电子标签与设备不符！是否确定写入?"),
                              LanguageHelper.GetStringResource("LogColumn_Tip", "提示"), System.Windows.MessageBoxButton.OKCancel,
                                        System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
                        {

                        if (model.FileType != MotorMarcoFileType)
                        {
                            if (IsMotorMarco)
                            {
                                System.Windows.MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000278","当前文件不是电机宏"));
                                return false;
                            }
                        }
                        if (model.FileType != UserMarcoFileType)
                        {
                            if (!IsMotorMarco)
                            {
                                System.Windows.MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000279","当前文件不是文件宏"));
                                return false;
                            }
                        }
                        if (!UpdateMarcoFileInfo(model, out strErrorMsg))
                        {
                            System.Windows.MessageBox.Show(strErrorMsg);
                            return false;
                        }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    //文件类型验证
                    if (model.FileType != MotorMarcoFileType)
                    {
                        if (IsMotorMarco)
                        {
                            System.Windows.MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000278", "当前文件不是电机宏"));
                            return false;
                        }
                    }
                    if (model.FileType != UserMarcoFileType)
                    {
                        if (!IsMotorMarco)
                        {
                            System.Windows.MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000279", "当前文件不是文件宏"));
                            return false;
                        }
                    }
                    // A failed update shows its localized message and returns false.
                    if (!UpdateMarcoFileInfo(model, out strErrorMsg))
                    {
                        System.Windows.MessageBox.Show(strErrorMsg);
                        return false;
                    }
                }
                else if (!string.IsNullOrEmpty(jsonMsg))
                {
                    // Content that is no macro file applies nothing; no content at all builds the
                    // empty list.
                    return false;
                }
            }
            // Rebuilds the function-code list from the groups' current choices; this is also what
            // happens when the content was empty or no parser exists.
            InitFuncodeListModel();
            return true;
        }
        /// <summary>
        /// No parser, or content that does not parse, counts as UserMarcoFileType.
        /// </summary>
        public UInt32 GetFileType(string jsonMsg)
        {
            var dataParser = EvbevioRemoteDebug.Core.Communication.DataParser.DataParserFactory.CreateDataParser(EvbevioRemoteDebug.Core.Model.DataParserType.DATAPARSER_MARCO_FILE);

            if (dataParser != null)
            {
                var model = (MarcoFileInfo)dataParser.ParseResponseString(jsonMsg);
                if (model != null)
                {
                    return model.FileType;
                }
            }
            return UserMarcoFileType;
        }
        /// <summary>
        /// Clears IsChoose on every entry, including control entries preselected by
        /// InitEditVariables, so after an update only variables named in the file are chosen.
        /// Values and IsEnableChange are left as they were.
        /// </summary>
        private void ResetContent()
        {
            foreach (var group in EditGroupConnection)
                foreach (var variable in group.CollectionEditVariable)
                {
                    if (variable != null)
                        variable.IsChoose = false;
                }
        }
        /// <summary>
        /// Runs in a fixed order: a fresh working list, validation, IsMotorMarco taken from the
        /// file type, choices reset, control entries matched, the control list published, then
        /// regular entries matched. The first unmatched entry returns false with a localized
        /// message, and entries matched before it stay applied.
        /// </summary>
        public bool UpdateMarcoFileInfo(object parameter, out string strMsg)
        {
            _controlVarList = new List<CustomModel.Variable>();
            MarcoFileInfo marcoFile = parameter as MarcoFileInfo; 
            if (marcoFile == null || marcoFile.ControlVariables == null)
            {
                strMsg = LanguageHelper.GetStringResource("Txt_StringA000280", "更新失败：列表刷新失败!");
                return false;
            }
            // From here IsMotorMarco follows the file, which decides whether matched entries stay
            // locked; the groups themselves were built under the earlier setting.
            if(marcoFile.FileType == MotorMarcoFileType)
            {
                IsMotorMarco = true;
            }
            else
            {
                IsMotorMarco = false;
            }
            ResetContent();
            for (int i = 0; i < marcoFile.ControlVariables.Length; i++)
            {
                if (!AddControlMatchedVar(marcoFile.ControlVariables[i], true, EditGroupConnection))
                {
                    strMsg = LanguageHelper.GetStringResource("Txt_StringA000281", "未在参数表内查询到文件参数！") ;
                    return false;
                }
            }
            // Reached only after every control entry matched, so a failure above keeps the
            // previous control list.
            _controlVariables = _controlVarList;
            // A file without Variables fails here, after its control entries were already applied.
            if (marcoFile.Variables == null)
            {
                strMsg = LanguageHelper.GetStringResource("Txt_StringA000282", "控制参数不应为空！");
                return false;
            }

            for (int i = 0; i < marcoFile.Variables.Length; i++)
            {
                
                if (!AddMatchedVar(marcoFile.Variables[i], false, EditGroupConnection))
                {
                    strMsg = LanguageHelper.GetStringResource("Txt_StringA000283", "更新失败：未在当前参数表内查询到文件参数！");
                    return false;
                }
            }
            InitFuncodeListModel();
            strMsg =  LanguageHelper.GetStringResource("Txt_StringA000284", "更新成功!");
            return true;
        }
        /// <summary>
        /// Returns the first device variable, in group order, whose ID equals addr, or null; it
        /// does not touch the editable groups.
        /// </summary>
        public CustomModel.Variable AddMatchedVar(CustomModel.Device device, string addr)
        {
            foreach (CustomModel.VariableGroup group in device.VariableGroups)
            {
                foreach (var var in group.Variables)
                {
                    if (var.ID == addr)
                    {
                        return var;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Changes only the first entry, across groups in order, whose Param.Address equals the
        /// file's address. That entry is chosen, gets the control flag, and gets its text value
        /// from ToRealStr with the entry's Precision. Motor-macro and control entries end locked,
        /// others editable. Returns false when no entry has that address.
        /// </summary>
        private bool AddMatchedVar(VariablesInfo info,bool isControlVar, EditGroupModel[] groups)
        {
            foreach (EditGroupModel group in groups)
            {
                foreach (var editVar in group.CollectionEditVariable)
                {
                    if (editVar.Param.Address == info.Address)
                    {
                        editVar.IsEnableChange = true;
                        if (IsMotorMarco)
                        {
                            editVar.IsEnableChange = false;
                        }
                        editVar.IsChoose = true;
                        editVar.IsControlVariable = isControlVar;
                        editVar.CurValue = ParameterMarcoPage.Common.Utility.ToRealStr(info.Value, editVar.Param.Precision);
                        if(isControlVar)
                        {
                            editVar.IsEnableChange = false;
                            _controlVarList.Add(editVar.Param);
                        }
                        return true;
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Unlike AddMatchedVar it keeps scanning later groups, because break leaves only the inner
        /// loop. The first entry at that address in each group gets the value, but only the first
        /// overall is chosen, marked as control and added to _controlVarList.
        /// </summary>
        private bool AddControlMatchedVar(VariablesInfo info, bool isControlVar, EditGroupModel[] groups)
        {
            bool bFinished = false;
            foreach (EditGroupModel group in groups)
            {
                foreach (var editVar in group.CollectionEditVariable)
                {
                    if (editVar.Param.Address == info.Address)
                    {
                        editVar.IsEnableChange = true;
                        if (IsMotorMarco)
                        {
                            editVar.IsEnableChange = false;
                        }
                        if (!bFinished)
                        {
                            editVar.IsChoose = true;
                            editVar.IsControlVariable = isControlVar;
                        }
                        // The raw value is divided by 10 to the power of Precision and printed
                        // with double.ToString in the current culture, e.g. 1500 with Precision 2
                        // gives "15" and 1234 with Precision 1 gives "123.4".
                        editVar.CurValue = (info.Value / Math.Pow(10, editVar.Param.Precision)).ToString();
                        // Later groups holding the same address get its value too; the control
                        // list takes the variable once.
                        if (isControlVar)
                        {
                            editVar.IsEnableChange = false;
                            if (!bFinished)
                            {
                                _controlVarList.Add(editVar.Param);
                            }
                        }
                        bFinished = true;
                        break;
                    }

                }
            }
            return bFinished;

        }

        /// <summary>
        /// Control variables come first, then each chosen entry's Param in group order; the list is
        /// rebuilt from scratch on every call.
        /// </summary>
        public void InitFuncodeListModel()
        {
            _listVariables = new List<CustomModel.Variable>(_controlVariables);
            foreach (EditGroupModel group in this.EditGroupConnection)
            {
                foreach (var editVar in group.CollectionEditVariable)
                {
                    if (editVar.IsChoose)
                    {
                        _listVariables.Add(editVar.Param);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the live array, so callers see and change the same entries this object uses.
        /// </summary>
        public EditGroupModel[] GetEditGroupConnetion()
        {
            return EditGroupConnection;
        }
        /// <summary>
        /// This and GetFuncodeListVariables return new arrays, so callers cannot change the
        /// internal lists through them.
        /// </summary>
        public CustomModel.Variable[] GetControlVariables()
        {

            return _controlVariables.ToArray();
        }
        public CustomModel.Variable[] GetFuncodeListVariables()
        {
            return _listVariables.ToArray();
        }
    }
}
