/*
 * Data models for the parameter macro page: backup file addresses, the address map, display-rule
 * strategies, and the user and motor macro trees. DeviceMarcoModel turns a list of FileModel into
 * Address entries. The view models later fill in each Address's flag address and Status.
 * DeviceShowTypeModel maps a function code and its new value through an EffectStrategy to a
 * TriggerTargetEnum. It then rewrites the unit, precision and ranges of every parameter view model
 * that strategy affects. A setting that begins with "[" is resolved through the PageView instead
 * of being used as literal text.
 */
using System;
using ObsaTix.View;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParameterMarcoPage.Model
{
    /// <summary>
    /// One backup file entry in the tree. Status raises a change notification so the tree label
    /// updates. The other properties are plain and are filled from configuration or by
    /// DeviceMarcoModel.
    /// </summary>
    public class Address : ViewModelBase
    {//"adAddress.xml"

        public string Title { get; set; } // 地址名称

        public ushort MaxSize { get; set; } // 地址有多大

        public string UsedFlagFunction { get; set; }// 这个地址是通过什么来判断是否有效， backupstatus

        /// <summary>
        /// Filled from the address of the UsedFlagFunction variable when the configuration is
        /// loaded. The tree reads it back through the page as a number to get the backup flags.
        /// </summary>
        public string UsedFlagFunctionAddress { get; set; }// 文件状态所在地址

        public ushort TargetID { get; set; }// 备份的CPU地址

        /// <summary>
        /// Used as a bit mask on the flag value read from UsedFlagFunctionAddress; the masked
        /// result chooses the status text.
        /// </summary>
        public uint TargetValue{get;set;}// 备份的位置

        /// <summary>
        /// Starts as the localized no-backup text until the tree statuses are refreshed.
        /// </summary>
        private string _status = LanguageHelper.GetStringResource("Txt_StringA000241", "(无备份)");

        public string Status
        {
            get { return _status; }
            set 
            { 
                _status = value; 
                OnPropertyChanged(PropertyName.Status);
            }
        }

        public string FileKey
        {
            get
            {
                return _fileKey;
            }
            set
            {
                _fileKey = value;
            }
        }

        private string _fileKey =""; // 是将地址和文件进行效应，当只选择了一个地址，发送命令需要携带的其他文件的KEY

        private static class PropertyName
        {
            public const string Status = "Status";
        }
    }

    /// <summary>
    /// 所有的可以解析关联到的地址信息 从AdAddress.xml获取
    /// </summary>
    public class AddressMapModel
    {
        
        // 参数的名字为键，value为文件的名称
        public Dictionary<string, Address> SubGroups = new Dictionary<string, Address>();

        public void Clear()  // 清理
        {
            SubGroups.Clear();
        }
    }

    /// <summary>
    /// Display settings chosen for one trigger value. Unit, Precision and PerUnitValue are either
    /// literal text or, when they start with "[", a variable reference resolved through the page in
    /// ShowTypeUpgrate. Precision must resolve to an integer string because it is passed to
    /// int.Parse.
    /// </summary>
    public class TriggerTargetEnum
    {
        private int _targetValue;
        public int TargetValue
        {
            get { return _targetValue; }
            set { _targetValue = value; }
        }

        private string _unit = "";
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        private string _precision = "";
        public string Precision
        {
            get
            {
                return _precision;
            }
            set
            {
                _precision = value;
            }
        }

        /// <summary>
        /// Defaults to "1"; an empty value skips the parse of this setting in ShowTypeUpgrate.
        /// </summary>
        private string _perUnitValue = "1";

        public string PerUnitValue
        {
            get
            {
                return _perUnitValue;
            }
            set
            {
                _perUnitValue = value;
            }
        }
    }

    /// <summary>
    /// Rule for one controlling function code. TriggerTargetsValueMap picks display settings by the
    /// value written to that function. The keys of EffectFunctionCodeMap name the function codes
    /// whose display those settings change.
    /// </summary>
    public class EffectStrategy
    {
        public string ControlFunctionID { get; set; }

        public Dictionary<int, TriggerTargetEnum> TriggerTargetsValueMap = new Dictionary<int, TriggerTargetEnum>();

        // trigger
        public List<TriggerTargetEnum> TriggerTargets = new List<TriggerTargetEnum>();

        public Dictionary<string, string> EffectFunctionCodeMap = new Dictionary<string, string>();

        /// <summary>
        /// Returns null when no entry exists for the value, which makes ShowTypeUpgrate leave every
        /// parameter unchanged.
        /// </summary>
        public TriggerTargetEnum FindTriggerTargetEnum(int value)
        {
            if (TriggerTargetsValueMap.ContainsKey(value))
            {
                return TriggerTargetsValueMap[value];
            }
            return null;
        }
        /// <summary>
        /// Only the keys of the map matter here; a null map counts as affecting nothing.
        /// </summary>
        public bool bFunctionEffected(string Funcode)
        {
            if (null == this.EffectFunctionCodeMap)
            {
                return false;
            }
            else
            {
                return this.EffectFunctionCodeMap.ContainsKey(Funcode);
            }
        }
    }

    /// <summary>
    /// Holds the effect strategies keyed by controlling function code, and applies them to
    /// parameter view models when such a function changes value.
    /// </summary>
    public class DeviceShowTypeModel
    {
        private uint ProductId { get; set; }

        private uint ModuleId { get; set; }

        public Dictionary<string, EffectStrategy> EffectStrategyMap = new Dictionary<string, EffectStrategy>();

        private EffectStrategy FindEffectStrategy( string functionCodeID)
        {
            if(EffectStrategyMap.ContainsKey(functionCodeID))
            {
                return EffectStrategyMap[functionCodeID];
            }

            return null;
        }

        /// <summary>
        /// Finds the strategy for funcode, then the trigger entry for value, resolves its unit and
        /// precision, and rewrites every listed parameter whose Funcode the strategy affects.
        /// Nothing happens when the list is null or either lookup fails. The old precision is read
        /// before it is overwritten because the range and value conversions need both. Example:
        /// precision 1 to 2 turns a maximum of "100.0" into 100 × 10 / 100 = 10, formatted "10.00".
        /// </summary>
        public void ShowTypeUpgrate(string funcode,int value, ObservableCollection<ParameterMarcoPage.ViewModel.EditParameterViewModel> collectionVariableList, PageView pageView)
       {
            if(collectionVariableList == null)
            {
                return;
            }

            EffectStrategy strategy = FindEffectStrategy(funcode);

            if(strategy!=null)
            {
                TriggerTargetEnum targetEnum = strategy.FindTriggerTargetEnum(value);

                if(null != targetEnum)
                {
                    string sUnit = GetRealUnit(targetEnum.Unit,pageView); // 单位
                    // int.Parse throws if the resolved precision is not an integer string.
                    int iPrecision = int.Parse(GetRealValue(targetEnum.Precision, pageView));// 精度 
                    string sPerUnitValue = GetRealValue(targetEnum.PerUnitValue, pageView); // 每单位的值
                    if(null != sPerUnitValue && sPerUnitValue != "")
                    {
                        double dPerUnitValue = double.Parse(sPerUnitValue);
                    }

                    foreach (var variable in collectionVariableList)
                    {
                        if (variable != null && strategy.bFunctionEffected(variable.Funcode))
                        {
                            int iOldPrecision = variable.Param.Precision;

                            variable.Param.Precision = iPrecision;
                            variable.Param.Unit = sUnit;
                            variable.Param.MaximumValue = ChangePrecision(variable.Param.MaximumValue, iOldPrecision, iPrecision);
                            variable.Param.MinimumValue = ChangePrecision(variable.Param.MinimumValue, iOldPrecision, iPrecision);
                            variable.Value = ChangeShowPrecision(variable.Value, iOldPrecision, iPrecision);
                        }
                    }
                }
            }

       }

        /// <summary>
        /// True when any strategy lists funcode as affected; VariableListViewModel uses this to
        /// pick which parameters ShowTypeUpgrate receives.
        /// </summary>
        public bool IsEffectFunction(string funcode)
        {
            foreach (KeyValuePair<string,EffectStrategy> keyValue in EffectStrategyMap)
            {
                if (keyValue.Value.EffectFunctionCodeMap.ContainsKey(funcode))
                {
                    return true;
                }
            }

            return false;
        }

        // 目前只有单位需要更改
        private string GetRealValue(string functionCode, PageView pageView)
        {
            // A leading "[" marks a variable reference, which the page evaluates to a number.
            // Otherwise, or when there is no page, the text is returned unchanged, so "2" stays
            // "2".
            if (functionCode.StartsWith("[") && null !=pageView)
            {
                return pageView.GetVarDl(functionCode).ToString();
            }
            return functionCode;
        }

        // 目前只有单位需要更改
        private string GetRealUnit(string functionCode, PageView pageView)
        {
            // Same rule as GetRealValue, but the page returns the variable's text, which suits a
            // unit label.
            if (functionCode.StartsWith("[") && null != pageView)
            {
                return pageView.GetVarStr(functionCode);
            }
            return functionCode;
        }

        /// <summary>
        /// Rescales a limit from the old precision to the new one and formats it with iNewPrecision
        /// decimals. Text with a '-' after its first character is returned unchanged; a leading
        /// minus sign is parsed normally. Example: "12.5" from precision 1 to 2 gives 12.5 × 10 /
        /// 100 = 1.25, formatted "1.25".
        /// </summary>
        private string ChangePrecision(string strOldValue,int iOldPrecision,int iNewPrecision)
        {
            if (strOldValue.IndexOf('-') > 0)
            {
                return strOldValue;
            }
            var result = double.Parse(strOldValue) * Math.Pow(10, iOldPrecision) / Math.Pow(10, iNewPrecision);
            string format = "f" + iNewPrecision; // 保留iNewPrecision位小数，实际大小的精度。
            return result.ToString(format);
        }

        /// <summary>
        /// Rescales the displayed value, dividing first. Example: "300" from precision 0 to 2 gives
        /// 300 / 100 × 1 = 3, formatted "3.00".
        /// </summary>
        private string ChangeShowPrecision(string strOldValue, int iOldPrecision, int iNewPrecision)
        {
            if (strOldValue.IndexOf('-') > 0)
            {
                return strOldValue;
            }
            var result = double.Parse(strOldValue) / Math.Pow(10, iNewPrecision) * Math.Pow(10, iOldPrecision);
            string format = "f" + iNewPrecision; // 保留iNewPrecision位小数，实际大小的精度。
            return result.ToString(format);
        }
    }

    /// <summary>
    /// One macro branch of the tree: a display name and one Address per file. The name matters
    /// beyond display, because the tree view model compares it with the localized user-macro text
    /// to decide how backup statuses are read.
    /// </summary>
    public class DeviceMarcoModel
    {
        private List<Address > _listAddress = new List<Address>();
        private string _strName = LanguageHelper.GetStringResource("Txt_StringA000242", "参数宏文件"); // 这个结构的名字

        public DeviceMarcoModel()
        { }
        /// <summary>
        ///    根据文件列表创建地址列表
        /// </summary>
        /// <param name="UserFiles"></param>
        /// <param name="MarcoName"></param>
        public DeviceMarcoModel(List<FileModel> UserFiles, string MarcoName)
        {
            // 参数宏文件
            foreach (var eFile in UserFiles)
            {
                // Null entries in the file list are skipped, so the address list can be shorter
                // than the input.
                if (null != eFile)
                {
                    // 目前就一个CPU，就一个包括1K的数据
                    Address address = new Address();

                    address.Title = eFile.FileName;
                    address.FileKey = eFile.FileKey;
                    ListAddress.Add(address);
                }
            }

            // 参数宏文件
            MarcoFileName = MarcoName;
        }



        /// <summary>
        /// Virtual so the motor subclass can also clear its groups.
        /// </summary>
        public virtual void Clear()
        {
            ListAddress.Clear();
        }

        public List<Address> ListAddress
        {
            get { return _listAddress; }
            set { _listAddress = value; }
        }

        public string MarcoFileName
        {
            get { return _strName; }
            set { _strName = value; }
        }


    }

    /// <summary>
    /// One named, numbered group of function names in a motor macro.
    /// </summary>
    public class MotorMarcoGroups
    {
        private string _groupName = "";
        private int _groupID = 0;
        private List<string> _functionNames = new List<string>();
        //分组名信息
        public List<string> FunctionNames
        {
            get { return _functionNames; }
            set { _functionNames = value; }
        }

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        public int GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }

    }//电机宏模型信息


    /// <summary>
    /// Motor macro branch, which adds a list of motor groups to the file addresses; Clear empties
    /// both.
    /// </summary>
    public class DeviceMotorMarcoModel : DeviceMarcoModel
    {
        private ObservableCollection<MotorMarcoGroups> _listMotorMarcoGroup = new ObservableCollection<MotorMarcoGroups>();

        public ObservableCollection<MotorMarcoGroups> ListMotorMarcoGroup
        {
            get { return _listMotorMarcoGroup; }
            set { _listMotorMarcoGroup = value; }
        }

        public override void Clear()
        {
            ListAddress.Clear();
            ListMotorMarcoGroup.Clear();
        }


    } //电机区有一些数据是固定不可更改的，所以增加这个类模型，进行管理
}
