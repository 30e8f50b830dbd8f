// Stand-in for the host program that loads these pages and for the drive it talks to over the
// bus; neither is rebuilt. This is one plain in-memory drive module with the axes its description
// lists. At construction it reads that description (Drive.json beside the program, in 008's
// ModuleInfo form) and answers every page from it: values by address or name, kept per module or
// axis and written only inside their limits; the parameter copy area, a word store per file; and
// the free files in DriveFiles\<type>_<index>.bin beside the program. It shows the function
// diagram's pages in one tab of the shell. Channel events are accepted and change nothing.
using GarneLio;
using GarneLio.Interop;
using GarneLio.Model;
using IxvoDor.Interface1;
using JsonFilePersister;
using ObsaTix.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MotorDrive
{
    public class HostInterop : IFunctionDiagramInterop, IChannelParameterControlInterop
    {
        public const string ModuleGuid = "module-1";
        private const int FileBlock = 64;
        private const ushort CopyFileStart = 0x64;
        private const ushort CopyLengthAddr = 0x62;
        private const ushort CopyTargetAddr = 0x60;

        /// <summary>
        /// The drive's parameter copy files: id, length word (maximum size in bits 4-15,
        /// control-parameter count in the low bits), the variable that flags the file as used, and
        /// whether it holds a motor macro (its word 0 is then the motor group).
        /// </summary>
        private static readonly Tuple<ushort, ushort, string, bool>[] CopyFiles =
        {
            Tuple.Create((ushort)1, (ushort)(32 << 4 | 1), "FP-20", false),
            Tuple.Create((ushort)2, (ushort)(32 << 4 | 1), "FP-21", false),
            Tuple.Create((ushort)3, (ushort)(16 << 4 | 1), "FP-22", true),
        };

        private readonly int _languageId;
        private readonly string _folder = AppContext.BaseDirectory;
        private readonly ModuleInfo _module;
        private readonly Dictionary<int, Parameter1> _byAddress = new Dictionary<int, Parameter1>();
        private readonly Dictionary<string, Parameter1> _byName = new Dictionary<string, Parameter1>();
        private readonly Dictionary<string, double> _values = new Dictionary<string, double>();
        private readonly ushort[] _copyIndex = new ushort[CopyFileStart];
        private readonly Dictionary<ushort, ushort[]> _copyWords = new Dictionary<ushort, ushort[]>();

        public HostInterop(int languageId)
        {
            _languageId = languageId;
            _module = JsonFileReader.Read(Path.Combine(_folder, "Drive.json"));
            foreach (Parameter1 p in _module.functionCodeGroups.SelectMany(g => g.parameters))
            {
                _byAddress[Address(p)] = p;
                _byName[p.parameter] = p;
            }
            foreach (var file in CopyFiles)
            {
                ushort[] words = new ushort[2 * (file.Item2 >> 4) + 32];
                words.AsSpan().Fill(0xFFFF);
                _copyWords[file.Item1] = words;
            }
        }

        /// <summary>The electronic tag of this drive, without a 0x prefix.</summary>
        public string ElectronicTag { get { return _module.info.electronicTags; } }

        /// <summary>The version of its function diagram.</summary>
        public string FunctionDiagramVersion { get { return _module.info.version; } }

        /// <summary>Guid of an axis: the module's guid and the axis number.</summary>
        private static string AxisGuid(Axis axis)
        {
            return ModuleGuid + "-axis" + axis.number;
        }

        private static int Address(Parameter1 p)
        {
            string address = p.communAddress;
            return address.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(address.Substring(2), 16) : int.Parse(address);
        }

        private static int Precision(Parameter1 p)
        {
            return int.Parse(p.accuracy ?? "0");
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Finds a variable by decimal or 0x address, or by its name ("F0-08").</summary>
        private Parameter1 Find(string key)
        {
            Parameter1 p = null;
            int address;
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (key.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                _byAddress.TryGetValue(Convert.ToInt32(key.Substring(2), 16), out p);
            }
            else if (int.TryParse(key, out address))
            {
                _byAddress.TryGetValue(address, out p);
            }
            else
            {
                _byName.TryGetValue(key, out p);
            }
            return p;
        }

        /// <summary>Choice items, written "value:name"; five-segment variables have none.</summary>
        private static VariableItem[] Items(Parameter1 p)
        {
            if (p.codeDescription == null || p.displayMode == "2")
            {
                return new VariableItem[0];
            }
            return p.codeDescription.Select(d => d.Split(new[] { ':' }, 2))
                .Select(d => new VariableItem { ItemVal = Number(d[0]), ItemName = d[1] }).ToArray();
        }

        private double Value(string guid, Parameter1 p)
        {
            double value;
            return _values.TryGetValue(guid + "/" + Address(p), out value) ? value : Number(p.deliveryValue);
        }

        /// <summary>The value as the pages show it: its item name, 0x hex, five-segment digits or a number.</summary>
        private string Text(string guid, Parameter1 p)
        {
            double value = Value(guid, p);
            foreach (VariableItem item in Items(p))
            {
                if (item.ItemVal == value)
                {
                    return item.ItemName;
                }
            }
            if (p.displayMode == "1")
            {
                return "0x" + ((int)value).ToString("x");
            }
            return p.displayMode == "2" ? ((int)value).ToString() : value.ToString("F" + Precision(p));
        }

        public string ReadVarStr(string guid, string varAddress, int perunit) { return GetVarStr(guid, varAddress); }
        public double ReadVarDl(string guid, string varAddress) { return GetVarDl(guid, varAddress); }

        public string GetVarStr(string guid, string varAddress)
        {
            Parameter1 p = Find(varAddress);
            return p == null || !IsOnline(guid) ? "" : Text(guid, p);
        }

        public double GetVarDl(string guid, string varAddress)
        {
            Parameter1 p = Find(varAddress);
            return p == null || !IsOnline(guid) ? double.NaN : Value(guid, p);
        }

        /// <summary>Stores the value when the variable exists and the value lies inside its limits.</summary>
        public bool WriteVarDl(string guid, string varAddress, double value)
        {
            Parameter1 p = Find(varAddress);
            if (p == null || !IsOnline(guid) || value < Number(p.minValue) || value > Number(p.maxValue))
            {
                return false;
            }
            _values[guid + "/" + Address(p)] = Math.Round(value, Precision(p));
            return true;
        }

        /// <summary>Takes an item name, a 0x hex value or a number.</summary>
        public bool WriteVarStr(string guid, string varAddress, string strValue)
        {
            Parameter1 p = Find(varAddress);
            double value;
            if (p == null || strValue == null)
            {
                return false;
            }
            VariableItem[] named = Items(p).Where(i => i.ItemName == strValue).ToArray();
            if (named.Length > 0)
            {
                value = named[0].ItemVal;
            }
            else if (strValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                value = Convert.ToInt32(strValue.Substring(2), 16);
            }
            else if (!double.TryParse(strValue, out value))
            {
                return false;
            }
            return WriteVarDl(guid, varAddress, value);
        }

        public bool DownloadVariables(string guid, ref VariableInfo[] arrVars)
        {
            bool written = true;
            foreach (VariableInfo info in arrVars)
            {
                written &= WriteVarDl(guid, info.Addr.ToString(), info.CurrentVal);
            }
            return written;
        }

        public string ReadFivesegmentValue(string guid, string varAddress) { return GetVarStr(guid, varAddress); }

        public IList<string> GetVariableOptionCollection(string guid, string varAddress)
        {
            Parameter1 p = Find(varAddress);
            return p == null ? new List<string>() : Items(p).Select(i => i.ItemName).ToList();
        }

        public VarObj GetVarObj(string guid, string varId)
        {
            Parameter1 p = Find(varId);
            return p == null ? null : new VarObj { ID = p.parameter, Comment = p.parameterName, UnitName = p.unit };
        }

        public VariableInfo GetVarInfo(string guid, string varAddress)
        {
            Parameter1 p = Find(varAddress);
            if (p == null)
            {
                return new VariableInfo { Name = "", UnitName = "", Items = new VariableItem[0] };
            }
            return new VariableInfo
            {
                Name = p.parameterName,
                Addr = Address(p),
                CurrentVal = Value(guid, p),
                MinVal = Number(p.minValue),
                DefaultVal = Number(p.deliveryValue),
                MaxVal = Number(p.maxValue),
                Precision = Precision(p),
                UnitName = p.unit,
                ModifyType = int.Parse(p.modifiedMode),
                VarEnumType = p.bytesCount,
                ShowType = int.Parse(p.displayMode),
                Items = Items(p),
            };
        }

        public CModuleInfo GetModuleInfo(string guid) { return new CModuleInfo(); }
        public string Translate(string original) { return original; }
        public int GetLanguageId() { return _languageId; }

        /// <summary>Where the host shows the function diagram's pages.</summary>
        public System.Windows.Controls.ContentControl DiagramTab { get; set; }

        /// <summary>The diagram pages shown so far, one control per diagram item.</summary>
        public Dictionary<string, MainControl> DiagramPages { get; } = new Dictionary<string, MainControl>();

        /// <summary>
        /// Shows the item's page in the diagram tab; the page left is pushed on the page history,
        /// and only the page shown refreshes.
        /// </summary>
        public void GoToPageById(string guid, string pageID)
        {
            MainControl page;
            if (!DiagramPages.TryGetValue(pageID, out page))
            {
                page = new MainControl(this, guid, pageID);
                DiagramPages[pageID] = page;
            }
            MainControl left = DiagramTab.Content as MainControl;
            if (left == page)
            {
                return;
            }
            if (left != null)
            {
                left.SwitchPageToPushStack();
                left.StopRefreshVariableValue();
            }
            page.StartRefreshVariableValue();
            DiagramTab.Content = page;
        }

        public string GetAddressByVarName(string guid, string varName)
        {
            Parameter1 p = Find(varName);
            return p == null ? "" : Address(p).ToString();
        }

        public bool IsModuleOnline(string guid) { return IsOnline(guid); }
        public ExternGroupInfo GetExternGroupInfo(string guid, string varAddress) { return (ExternGroupInfo)GetFunctionParam(guid, "ExternGroupInfo", varAddress); }
        public CGroupVarInfo GetGroupVarInfo(string guid, string groupName) { return (CGroupVarInfo)GetFunctionParam(guid, "GroupVarInfo", groupName); }

        /// <summary>
        /// The options of each digit of a five-segment variable, written "digit:value[meaning]",
        /// with the option each digit holds now.
        /// </summary>
        public CFiveSegmentInfo GetFiveSegmentInfo(string guid, string varAddress)
        {
            Parameter1 p = Find(varAddress);
            if (p == null || p.displayMode != "2")
            {
                return null;
            }
            string value = ((int)Value(guid, p)).ToString();
            var digits = p.codeDescription.Select(d => d.Split(new[] { ':' }, 2)).GroupBy(d => int.Parse(d[0])).OrderBy(g => g.Key);
            return new CFiveSegmentInfo
            {
                Collection = digits.Select(g => new FiveSegmentVarObj
                {
                    Name = "Digit " + g.Key,
                    Value = g.Select(d => d[1]).ToList(),
                    Selected = g.Select(d => d[1]).ToList().FindIndex(o => o.StartsWith((g.Key < value.Length ? value[value.Length - 1 - g.Key] : '0') + "[")),
                }).ToList<FiveSegmentVarObj>(),
            };
        }

        public Dictionary<string, Tuple<string, string>> GetCommunicationParamByID(string guid, string sheetName, string varAddress)
        {
            var result = new Dictionary<string, Tuple<string, string>>();
            Parameter1 p = Find(varAddress);
            if (p != null)
            {
                result[p.parameter] = Tuple.Create(p.parameterName, p.unit);
            }
            return result;
        }

        /// <summary>
        /// "MD800ShaftList": one "module_axis name_axis guid_axis number" per axis; "GlobalVariable":
        /// the drive and its function-code groups; "ExternGroupInfo": the monitor groups a linked
        /// variable can point at; "GroupVarInfo": the variables of one group.
        /// </summary>
        public object GetFunctionParam(string guid, string key, string parameter)
        {
            switch (key)
            {
                case "MD800ShaftList":
                    var shafts = new StringListWrapper();
                    foreach (var axis in _module.axis)
                    {
                        shafts.stringList.Add(string.Join("_", ModuleGuid, axis.name, AxisGuid(axis), axis.number));
                    }
                    return shafts;
                case "GlobalVariable":
                    return new CustomModel.Device
                    {
                        Info = new CustomModel.DeviceInfo { ElectronicTag = "0x" + ElectronicTag, ParameterVersion = uint.Parse(_module.info.paramVersion) },
                        VariableGroups = _module.functionCodeGroups.Where(g => g.code.StartsWith("F")).Select(g => new CustomModel.VariableGroup
                        {
                            Id = g.code,
                            Name = g.name,
                            Variables = g.parameters.Select(p => new CustomModel.Variable
                            {
                                ID = p.parameter,
                                Name = p.parameterName,
                                Address = (ushort)Address(p),
                                DefaultValue = p.deliveryValue,
                                MinimumValue = p.minValue,
                                MaximumValue = p.maxValue,
                                Unit = p.unit,
                                ModifyType = p.modifiedMode,
                                ShowType = p.displayMode,
                                Precision = Precision(p),
                            }).ToArray(),
                        }).ToArray(),
                    };
                case "ExternGroupInfo":
                    var monitor = new GroupItem { Name = "Monitor" };
                    foreach (var group in _module.functionCodeGroups.Where(g => g.code.StartsWith("U")))
                    {
                        monitor.Collection.Add(new LeafItem { Name = group.name, GroupName = group.code });
                    }
                    var extern_ = new ExternGroupInfo();
                    extern_.Collection.Add(monitor);
                    return extern_;
                case "GroupVarInfo":
                    return new CGroupVarInfo
                    {
                        Collection = _module.functionCodeGroups.Where(g => g.code == parameter).SelectMany(g => g.parameters)
                            .Select(p => GetVarObj(guid, p.parameter)).ToList(),
                    };
            }
            return null;
        }

        /// <summary>The module and each of its axes are online.</summary>
        public bool IsOnline(string guid)
        {
            return guid == ModuleGuid || _module.axis.Any(a => AxisGuid(a) == guid);
        }

        private Tuple<ushort, ushort, string, bool> SelectedCopyFile()
        {
            return CopyFiles.FirstOrDefault(f => f.Item1 == _copyIndex[CopyTargetAddr]);
        }

        /// <summary>
        /// Index zone below 0x64 (0x00 electronic label, 0x60 target file, 0x63 copy mode); from
        /// 0x64 on, the words of the target file. Writing a file flags it as used in its variable.
        /// </summary>
        public bool WriteParamCopy(string strModuleGuid, ushort wAddr, ref ushort[] lpFileData)
        {
            var file = SelectedCopyFile();
            for (int i = 0; i < lpFileData.Length; i++)
            {
                int addr = wAddr + i;
                if (addr < CopyFileStart)
                {
                    _copyIndex[addr] = lpFileData[i];
                    continue;
                }
                if (file == null || addr - CopyFileStart >= _copyWords[file.Item1].Length)
                {
                    return false;
                }
                _copyWords[file.Item1][addr - CopyFileStart] = lpFileData[i];
            }
            if (file != null && wAddr + lpFileData.Length > CopyFileStart)
            {
                int source = file.Item4 ? _copyWords[file.Item1][0] & 0x07 : 0;
                WriteVarDl(strModuleGuid, file.Item3, 0x8000 | source);
            }
            return true;
        }

        /// <summary>Reads what is stored; 0x62 gives the target file's length word.</summary>
        public bool ReadParamCopy(string strModuleGuid, ushort wAddr, ushort wLen, ref ushort[] arrOutFileData, ref ushort wDataSize)
        {
            var file = SelectedCopyFile();
            if (arrOutFileData == null || arrOutFileData.Length < wLen)
            {
                Array.Resize(ref arrOutFileData, wLen);
            }
            for (int i = 0; i < wLen; i++)
            {
                int addr = wAddr + i;
                if (addr >= CopyFileStart && (file == null || addr - CopyFileStart >= _copyWords[file.Item1].Length))
                {
                    return false;
                }
                if (addr == CopyLengthAddr && file != null)
                {
                    arrOutFileData[i] = file.Item2;
                }
                else
                {
                    arrOutFileData[i] = addr < CopyFileStart ? _copyIndex[addr] : _copyWords[file.Item1][addr - CopyFileStart];
                }
            }
            wDataSize = wLen;
            return true;
        }

        private string FreeFile(ushort wFileType, ushort wFileIndex)
        {
            return Path.Combine(_folder, "DriveFiles", wFileType + "_" + wFileIndex + ".bin");
        }

        /// <summary>The reply carries the file length big-endian in bytes 5-8; a missing file fails.</summary>
        public bool ReadFreeFileOpen(string strModuleGuid, ushort wFileType, ushort wFileIndex, ushort wMaxLength, ushort wMaxAnswerTimes, ref byte[] lpReturnData, ref ushort wDataSize)
        {
            string path = FreeFile(wFileType, wFileIndex);
            if (!IsOnline(strModuleGuid) || !File.Exists(path))
            {
                wDataSize = 0;
                return false;
            }
            long length = new FileInfo(path).Length;
            for (int i = 0; i < 4; i++)
            {
                lpReturnData[5 + i] = (byte)(length >> (24 - 8 * i));
            }
            wDataSize = 9;
            return true;
        }

        /// <summary>Frame n (from 1) holds block n: its length in byte 15, the block from byte 16, then a 2-byte check.</summary>
        public bool ReadFreeFileData(string strModuleGuid, ushort wFileType, ushort wFileIndex, uint wFrameIndex, ushort wMaxAnswerTimes, ref byte[] arrOutFileData, ref ushort wDataSize)
        {
            string path = FreeFile(wFileType, wFileIndex);
            byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            long offset = (wFrameIndex - 1L) * FileBlock;
            if (wFrameIndex == 0 || offset >= bytes.Length)
            {
                wDataSize = 0;
                return false;
            }
            int length = (int)Math.Min(FileBlock, bytes.Length - offset);
            arrOutFileData[15] = (byte)length;
            Array.Copy(bytes, offset, arrOutFileData, 16, length);
            wDataSize = (ushort)(16 + length + 2);
            return true;
        }

        public bool ReadFreeFileClose(string strModuleGuid, ushort wFileType, ushort wFileIndex, ref byte[] lpReturnData, ref ushort wDataSize) { return true; }

        public bool OnSelect(string moduleId, string channelIndex) { return true; }
        public bool OnUnSelect(string moduleId, string channelIndex) { return true; }
        public bool OnRemove(string moduleId, string channelIndex) { return true; }
        public bool OnRemoveModule(string moduleId) { return true; }
        public bool OnActivatedItemChanged(string moduleId, string channelIndex) { return true; }
        public void OnChannelModeChanged(int mode) { }

        /// <summary>A bit or history group ("2_BIT0", "3_Persistence1") is named after its oscilloscope channel.</summary>
        public string OnGetChannelName(string moduleId, string channelIndex)
        {
            var channel = _module.oscilloscopes.FirstOrDefault(o => o.number.ToString() == channelIndex.Split('_')[0]);
            return channel == null ? channelIndex : channel.name;
        }

        public void DisableRelayout() { }
        public void EnableRelayout() { }
    }
}
