/*
 * Reads two XML configuration files into device models, converts macro files between the
 * MarcoFileInfo form and the DeviceMarcoFile array form, compares two macro files, scales values
 * for display and writes a log. ReadParamFileXml and ReadShowTypeXml each load their file through
 * XmlReaderEx and take its root. Each then lets FindModuleNode pick the product line element whose
 * Devices list holds the requested IDs. The address map is parsed first into a Title-keyed map,
 * and the user and motor macro sections then resolve their addresses against it. Control function
 * IDs and filter function names also go into Constants dictionaries that outlive each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;
using ParameterMarcoPage.Model.DeviceFileConfig;
using EvbevioRemoteDebug.Core.Communication.DataParser;
using System.IO;
using EvbevioRemoteDebug.Core.Utility;
using ParameterMarcoPage.ViewModel;

namespace ParameterMarcoPage.Common
{
    public class Utility
    {
        private Utility() { }

        ~Utility()
        {
            sw.Close();
        }

        /// <summary>
        /// Fills parameterMarcoModel from the parameter macro config for one product and module.
        /// Any exception raised while loading or parsing is caught here and the method returns. The
        /// model then keeps whatever the parsers wrote before the throw, for example a rebuilt
        /// address map but untouched macro lists.
        /// </summary>
        public static void ReadParamFileXml(uint iProductLineID, uint iModuleID, ParameterMarcoModel parameterMarcoModel)
        {
            try
            {
                // A null model returns before the configuration file is read.
                if (parameterMarcoModel == null)
                {
                    return;
                }

                // Read xml file.
                XmlReaderEx.LoadXml(Constants.parameterMarcoConfigFile);

                // Read device node.
                XmlElement module = FindModuleNode(XmlReaderEx.GetXmlDocumentRoot(), iProductLineID, iModuleID);
                // When no product line lists the requested device, nothing in the model is
                // changed.
                if (module != null)
                {
                    XmlNode xnModule = XmlReaderEx.ExchangeNodeElement(module);

                    // The address map must be parsed first. The user and motor macro parsers look
                    // up each of their Titles in AddressMapModel.SubGroups and skip titles that
                    // are not there yet.
                    ParseAddressMap(xnModule["AddressMap"], parameterMarcoModel.AddressMapModel);

                    ParseUserMarco(xnModule["UserMarco"], parameterMarcoModel);

                    ParseMotorMarco(xnModule["MotorMarco"], parameterMarcoModel);

                    ParseFilterParam(xnModule["FilterParam"], parameterMarcoModel);
                }
            }
            catch (Exception e)
            {
                // Exception process.
            }
        }

        /// <summary>
        /// Treats every child of the root as a product line. It returns that product line element,
        /// not the device element, as soon as one of its Devices children carries matching
        /// ProductId and ModuleId attributes. A null root or no match gives null.
        /// </summary>
        private static XmlElement FindModuleNode(XmlElement xeRoot, uint iProductLineID, uint iModuleID)
        {
            if (xeRoot != null)
            {
                // Find product line node.
                foreach (XmlElement xeProductLine in xeRoot.ChildNodes)
                {
                    if (xeProductLine != null)
                    { 
                    // Find module node.
                    XmlElement xeModules = xeProductLine["Devices"];
                        // A product line without a Devices child ends the whole search with null,
                        // so product lines after it are not checked.
                        if (xeModules == null)
                        {
                            return null;
                        }
                        XmlNodeList xnlModules = xeModules.ChildNodes;
                        if (xnlModules == null)
                        {
                            return null;
                        }
                        foreach (XmlElement xeModule in xnlModules)
                        {
                            // Both IDs are read as hexadecimal, so ProductId "1A" compares equal
                            // to 26. Text that is not hex throws and ends the read in the caller's
                            // catch.
                            uint productId = Convert.ToUInt32(xeModule.GetAttribute("ProductId"), 16);
                            uint moduleId = Convert.ToUInt32(xeModule.GetAttribute("ModuleId"), 16);
                            if ((iProductLineID == productId) && (iModuleID == moduleId))
                            {
                                return xeProductLine;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the contents of addressMapModel with one Address per child of the AddressMap
        /// element, keyed by its Title attribute.
        /// </summary>
        private static void ParseAddressMap(XmlElement xeAddressMap ,AddressMapModel addressMapModel)
        {
            // IsEmpty is true only for an element written in the short self-closing form. In that
            // case, or when the element is absent, the map is left as it was instead of being
            // cleared.
            if (xeAddressMap == null || xeAddressMap.IsEmpty)
            {
                return;
            }
            addressMapModel.Clear();
            foreach (XmlElement xeAddressNodes in xeAddressMap.ChildNodes)
            {
                if (xeAddressNodes != null)
                {
                    Address address = new Address();
                    address.Title = xeAddressNodes.GetAttribute("Title");
                    address.UsedFlagFunction = xeAddressNodes.GetAttribute("UsedFlagFunction");
                    string targetId = xeAddressNodes.GetAttribute("TargetID");
                    // TargetID and MaxSize are parsed as base-10 numbers, and a value that is not
                    // a decimal number in the ushort range throws.
                    address.TargetID = Convert.ToUInt16(targetId, 10);
                    // TargetValue is set to the same fixed 15 for every address rather than read
                    // from the file.
                    address.TargetValue = 15;
                    string maxSize = xeAddressNodes.GetAttribute("MaxSize");
                    address.MaxSize = Convert.ToUInt16(maxSize, 10);
                    // Two entries with the same Title leave only the later one in the map.
                    addressMapModel.SubGroups[address.Title] = address;
                }
            }
        }
        /// <summary>
        /// Rebuilds the user macro address list from the Title attributes under the Addresses child
        /// of the given element, keeping their file order.
        /// </summary>
        private static void ParseUserMarco(XmlElement addressMap, ParameterMarcoModel parameterMarcoModel)
        {
            if (addressMap == null || addressMap.IsEmpty || parameterMarcoModel == null || parameterMarcoModel.AddressMapModel == null || parameterMarcoModel.UserMarcoModel == null)
            {
                return;
            }
            parameterMarcoModel.UserMarcoModel.Clear();
            // The display name comes from the language resource, with the given text as the
            // fallback.
            parameterMarcoModel.UserMarcoModel.MarcoFileName = LanguageHelper.GetStringResource("Txt_StringA000230", "用户宏");
            XmlNode xnAddressMap = XmlReaderEx.ExchangeNodeElement(addressMap);
            XmlElement xmlAddresses = xnAddressMap["Addresses"];
            if (xmlAddresses == null)
            {
                return;
            }
            foreach (XmlElement xmlAddress in xmlAddresses.ChildNodes)
            {
                if (xmlAddress != null)
                {
                    string title = xmlAddress.GetAttribute("Title");
                    // Titles missing from the address map are skipped.
                    if (parameterMarcoModel.AddressMapModel.SubGroups.ContainsKey(title))
                    {
                        var subAddress = parameterMarcoModel.AddressMapModel.SubGroups[title];
                        parameterMarcoModel.UserMarcoModel.ListAddress.Add(subAddress);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the motor macro address list the same way as ParseUserMarco, then builds one
        /// MotorMarcoGroups per child of DefaultGroups.
        /// </summary>
        private static void ParseMotorMarco(XmlElement addressMap, ParameterMarcoModel parameterMarcoModel)
        {
            if (addressMap == null || addressMap.IsEmpty || parameterMarcoModel.AddressMapModel == null || parameterMarcoModel.MotorMarcoModel == null)
            {
                return;
            }
            // Clearing and naming happen before the Addresses check, so a MotorMarco section
            // without Addresses leaves the motor model empty but named.
            parameterMarcoModel.MotorMarcoModel.Clear();
            parameterMarcoModel.MotorMarcoModel.MarcoFileName =LanguageHelper.GetStringResource("Txt_StringA000231", "电机宏");
            XmlNode xnAddressMap = XmlReaderEx.ExchangeNodeElement(addressMap);
            XmlElement xmlAddresses = xnAddressMap["Addresses"];
            if (xmlAddresses == null)
            {
                return;
            }
            foreach (XmlElement xmlAddress in xmlAddresses.ChildNodes)
            {
                if (xmlAddress != null)
                {
                    string title = xmlAddress.GetAttribute("Title");
                    if (parameterMarcoModel.AddressMapModel.SubGroups.ContainsKey(title))
                    {
                        var subAddress = parameterMarcoModel.AddressMapModel.SubGroups[title];
                        parameterMarcoModel.MotorMarcoModel.ListAddress.Add(subAddress);
                    }
                }
            }

            // DefaultGroups is optional; without it the method ends with the address list filled
            // and no groups.
            XmlElement xmlDefaultGroups = xnAddressMap["DefaultGroups"];
            if (xmlDefaultGroups == null)
            {
                return;
            }
            XmlNodeList nodeList = xmlDefaultGroups.ChildNodes;
            var index = 0;
            foreach (XmlElement xmlDefaultGroup in nodeList)
            {
                if (xmlDefaultGroup != null)
                {
                    MotorMarcoGroups motorMarcoGroups = new MotorMarcoGroups();
                    motorMarcoGroups.GroupName = xmlDefaultGroup.GetAttribute("GroupName");
                    // GroupID counts groups in file order from 0, so the third group gets 2.
                    motorMarcoGroups.GroupID = index++;
                    foreach (XmlElement childXmlElement in xmlDefaultGroup.ChildNodes)
                    {
                        if (childXmlElement != null)
                        {
                            string functionName = childXmlElement.GetAttribute("FunctionName");
                            motorMarcoGroups.FunctionNames.Add(functionName);
                        }
                    }
                    parameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup.Add(motorMarcoGroups);
                }
            }           
        }
        /// <summary>
        /// Fills the effect strategies of the show-type model for one product and module from the
        /// show-type config. A null model or map returns early. Any exception during loading or
        /// parsing is caught, leaving only the strategies read so far.
        /// </summary>
        public static void ReadShowTypeXml(uint iProductLineID, uint iModuleID, DeviceShowTypeModel deviceShowTypeModel)
        {
            if (deviceShowTypeModel == null || deviceShowTypeModel.EffectStrategyMap == null)
            {
                return;
            }
            try
            {
                XmlReaderEx.LoadXml(Constants.showTypeConfigFile);
                // The matched product line element itself is handed to ParseEffectStrategy, so
                // each of its children is treated as a strategy. Children without a TriggerTarget,
                // such as the Devices list used for matching, are passed over.
                ParseEffectStrategy(FindModuleNode(XmlReaderEx.GetXmlDocumentRoot(), iProductLineID, iModuleID), deviceShowTypeModel);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A strategy is added only when it has both TriggerTarget and ControlFunction. A strategy
        /// missing its ControlFunction is skipped, and the later strategies are still read.
        /// </summary>
        private static void ParseEffectStrategy(XmlElement effectStrategyElement, DeviceShowTypeModel deviceShowTypeModel)
        {
            if (effectStrategyElement == null || effectStrategyElement.IsEmpty || deviceShowTypeModel.EffectStrategyMap == null)
            {
                return;
            }
            // The map is cleared only once a non-empty product line was found, so a missing device
            // keeps the previous strategies.
            deviceShowTypeModel.EffectStrategyMap.Clear();
            foreach (XmlElement childElement in effectStrategyElement.ChildNodes)
            {
                if (childElement != null)
                {
                    EffectStrategy effectStrategy = new EffectStrategy();
                    if (effectStrategy != null)
                    {
                        XmlElement triggerTargetElement = childElement["TriggerTarget"];
                        if (triggerTargetElement != null)
                        {
                            effectStrategy.ControlFunctionID = triggerTargetElement.GetAttribute("ControlFunctionID");
                            // The ID is recorded in Constants.ControlFunctions before the
                            // ControlFunction check, so it is registered even for a strategy that
                            // is then skipped.
                            Constants.ControlFunctions[effectStrategy.ControlFunctionID] = effectStrategy.ControlFunctionID;
                            foreach (XmlElement targetElement in triggerTargetElement.ChildNodes)
                            {
                                if (targetElement != null)
                                { 
                                    TriggerTargetEnum targetInfo = new TriggerTargetEnum();
                                    // int.Parse throws on a non-integer TargetValue. That ends the
                                    // whole read in the catch of ReadShowTypeXml, with only the
                                    // earlier strategies added.
                                    targetInfo.TargetValue = int.Parse(targetElement.GetAttribute("TargetValue"));
                                    targetInfo.Unit = targetElement.GetAttribute("Unit");
                                    targetInfo.Precision = targetElement.GetAttribute("Precision");
                                    targetInfo.PerUnitValue = targetElement.GetAttribute("PerUnitValue");
                                    effectStrategy.TriggerTargets.Add(targetInfo);
                                    // The list keeps every target in file order, and the map
                                    // stores each one under its TargetValue.
                                    effectStrategy.TriggerTargetsValueMap[targetInfo.TargetValue] = targetInfo;
                                }
                            }
                            XmlElement controlFunctionElement = childElement["ControlFunction"];
                            if (controlFunctionElement == null)
                            {
                                continue;
                            }

                            foreach (XmlElement functionElement in controlFunctionElement.ChildNodes)
                            {
                                if (functionElement != null)
                                {
                                    string functionCodeID = functionElement.GetAttribute("FunctionCodeID");
                                    effectStrategy.EffectFunctionCodeMap.Add(functionCodeID, functionCodeID);//控制功能码
                                }
                            }
                            deviceShowTypeModel.EffectStrategyMap.Add(effectStrategy.ControlFunctionID, effectStrategy);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Convert the index type to address
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public static ushort ConvertIndexTypeToAddr(ParamCopyIndexAddr Type)
        {
            // An enum value with no case below returns 0.
            ushort addr = 0;
            switch (Type)
            {
                case ParamCopyIndexAddr.EleclabelIndex:
                    addr = Constants.EleclabelIndexAddr;
                    break;
                case ParamCopyIndexAddr.TargetID:
                    addr = Constants.TargetIDIndexAddr;
                    break;
                case ParamCopyIndexAddr.VariableStart:
                    addr = Constants.VariableStartIndexAddr;
                    break;
                case ParamCopyIndexAddr.VariableLen:
                    addr = Constants.VariableLen;
                    break;
                case ParamCopyIndexAddr.CopyMode:
                    addr = Constants.CopyModeIndexAddr;
                    break;
                case ParamCopyIndexAddr.VariableHard:
                    addr = Constants.VariableHardAddr;
                    break;
            }
            return addr;
        }
        /// <summary>
        /// Flattens a MarcoFileInfo into a DeviceMarcoFile. Both variable sets go into VarAddrArray
        /// and VarValueArray, control variables first, and equal indexes pair an address with its
        /// value. Each character of ElectronicTag becomes one ushort holding its UTF-16 code.
        /// </summary>
        public static DeviceMarcoFile JsonConvertToVariables(MarcoFileInfo jsonInfo)
        {
            var deviceFile = new DeviceMarcoFile();
            deviceFile.FileElecLable = jsonInfo.ElectronicTag.Select(c => (ushort)c).ToArray();
            // FileLen counts both sets. For example, 2 control variables and 3 variables give
            // FileLen 5 and five-element arrays whose first two entries are the control variables.
            deviceFile.FileLen = (ushort)(jsonInfo.ControlVariables.Length + jsonInfo.Variables.Length);
            deviceFile.Type = (FileType)jsonInfo.FileType;
            List<ushort> addrArray = new List<ushort>();
            List<ushort> valueArray = new List<ushort>();
            foreach (VariablesInfo control in jsonInfo.ControlVariables)
            {
                addrArray.Add(control.Address);
                valueArray.Add(control.Value);
            }
            foreach (VariablesInfo variable in jsonInfo.Variables)
            {
                addrArray.Add(variable.Address);
                valueArray.Add(variable.Value);
            }
            deviceFile.VarAddrArray = addrArray.ToArray();
            deviceFile.VarValueArray = valueArray.ToArray();
            return deviceFile;
        }

        /// <summary>
        /// Returns the localized name for user or motor macro files and an empty string for any
        /// other type.
        /// </summary>
        private static string ConvertFileTypeToString(FileType type)
        {
            string result = string.Empty;
            if (type == FileType.FileMarco)
            {
                result = LanguageHelper.GetStringResource("Txt_StringA000232", "用户宏文件");
            }
            else if (type == FileType.MotorMarco)
            {
                result = LanguageHelper.GetStringResource("Txt_StringA000233", "电机宏文件");
            }

            return result;
        }
        /// <summary>
        /// Builds the MarcoFileInfo form of a device file, stamping the current time and fixed
        /// version text. Unlike JsonConvertToVariables, it reads the control and ordinary variables
        /// from their separate arrays.
        /// </summary>
        public static MarcoFileInfo VariablesConvertToJson(DeviceMarcoFile deviceFile, ushort controlVarLen)
        {
            MarcoFileInfo jsonInfo = new MarcoFileInfo()
            {
                FileType = (uint)deviceFile.Type,
                FileTypeName = ConvertFileTypeToString(deviceFile.Type),
                CreateTime = Helper.GetTimeStampString(),
                ElectronicTag = new string(deviceFile.FileElecLable.Select(c => (char)c).ToArray()),
                FileVersion = "1.0",
                Version = "",
                ControlVariables = GetVariableInFile(deviceFile.ControlVarAddrArray,deviceFile.ControlVarValueArray),
                Variables = GetVariableInFile(deviceFile.VarAddrArray, deviceFile.VarValueArray),
            };
            return jsonInfo;
        }

        /// <summary>
        /// Pairs addresses with values by index into VariablesInfo entries and ignores surplus
        /// values. Returns null when either array is null or there are more addresses than values.
        /// </summary>
        private static VariablesInfo[] GetVariableInFile(ushort[] VarAddrArray, ushort[] VarValueArray)
        {
            if (VarAddrArray == null || VarValueArray == null)
            {
                return null;
            }
            List<VariablesInfo> varinfos = new List<VariablesInfo>();
            int index = 0;
            if (VarAddrArray.Length > VarValueArray.Length)
            {
                return null;
            }
            foreach (var each in VarAddrArray)
            {
                // An address of 0 ends the list. For example, addresses 0x10, 0x20, 0, 0x30 with
                // values 1, 2, 3, 4 give two entries: 0x10 with 1 and 0x20 with 2.
                if (each == 0x00)
                {
                    break;
                }
                VariablesInfo info = new VariablesInfo();
                info.Address = each;
                info.Value = VarValueArray[index];
                varinfos.Add(info);
                index++;
            }
           return varinfos.ToArray();
        }
        /// <summary>
        /// Compare the two labels.
        /// </summary>
        /// <param name="elec"></param>
        /// <param name="elec2"></param>
        /// <returns></returns>
        public static bool IsSameDevice(string elec,string elec2)
        {
            // True when elec begins with the first 14 characters of elec2. An elec2 shorter than
            // 14 characters makes Substring throw, and a null argument throws as well.
            if (elec.StartsWith(elec2.Substring(0, 14)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Divides the raw value by 10 to the power precision and prints exactly that many
        /// decimals. For example, 1234 with precision 2 gives 12.34, using the decimal separator of
        /// the current culture.
        /// </summary>
        public static string ToRealStr(ushort FactoryValue, int precision)
        {
            string format = "f" + precision.ToString();
            return (FactoryValue / Math.Pow(10, precision)).ToString(format);
        }

        /// <summary>
        /// Appends to temp/log.txt relative to the working directory. The writer is opened when the
        /// class is first used and shared by all callers; each line is flushed as it is written.
        /// </summary>
        private static StreamWriter sw = new StreamWriter("temp/log.txt", true) { AutoFlush = true };
        /// <summary>
        /// Writes one line made of the localized event label, strevent, the localized message label
        /// and log. The temp folder must already exist under the working directory. The writer is
        /// created in a static field initializer, so a failure there surfaces as a
        /// TypeInitializationException.
        /// </summary>
        public static void Writelog(string strevent, string log)
        {
            sw.WriteLine(LanguageHelper.GetStringResource("LogColumn_Event", "事件") + strevent + LanguageHelper.GetStringResource("Txt_StringA000234", "消息") + log);
        }
        /// <summary>
        /// Busy-waits by reading the clock on the calling thread until at least time milliseconds
        /// have passed, keeping the thread and a CPU core busy. A zero or negative time returns
        /// after one check.
        /// </summary>
        public static void Wait(int time)
        {
            DateTime dt = DateTime.Now;
            TimeSpan ts;
            do
            {
                ts = DateTime.Now - dt;
            }
            while (ts.TotalMilliseconds < time);
        }
        /// <summary>
        /// Compares two files in order, by both address and value, control variables first. Info1
        /// is reported as the value set and Info2 as the value the device took. On false, msg names
        /// the reason, except for a length mismatch among the ordinary variables, where it stays
        /// empty.
        /// </summary>
        public static bool  Equals(MarcoFileInfo Info1,MarcoFileInfo Info2,out string msg)
        {
            msg = "";
            if (Info1 == null || Info2 == null||Info1.ControlVariables==null||Info2.ControlVariables==null||Info1.Variables==null||Info2.Variables==null)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000235", "读取参数为空白");
                return false;
            }
            int Infolen1 = Info1.ControlVariables.Length;
            int Infolen2 = Info2.ControlVariables.Length;
            if (Infolen1!=Infolen2)
            {
                msg = LanguageHelper.GetStringResource("Txt_StringA000236", "写入失败，控制功能码个数不相等");
                return false;
            }
            
            for (int i = 0; i < Infolen1; i++)
            {
                VariablesInfo variable1 = Info1.ControlVariables[i];
                VariablesInfo variable2 = Info2.ControlVariables[i];
                // For example, control address 0x1A set to 5 but read back as 6 gives a message
                // with 1A, 5 and 6 after the localized labels, and the comparison stops there.
                if (variable1.Address != variable2.Address || variable1.Value != variable2.Value)
                {
                    msg = LanguageHelper.GetStringResource("Txt_StringA000237", "写入失败!");
                    msg += LanguageHelper.GetStringResource("Txt_StringA000238", "地址：") + variable1.Address.ToString("X");
                    msg += LanguageHelper.GetStringResource("Txt_StringA000239", "设置为：") + variable1.Value.ToString();
                    msg += LanguageHelper.GetStringResource("Txt_StringA000240", "设备生效值为：") + variable2.Value.ToString();
                    return false;
                }
            }

             Infolen1 = Info1.Variables.Length;
             Infolen2 = Info2.Variables.Length;
            if (Infolen1 != Infolen2)
            {
                return false;
            }

            for (int i = 0; i < Infolen1; i++)
            {
                VariablesInfo variable1 =Info1.Variables[i];
                VariablesInfo variable2 =Info2.Variables[i];
                if (variable1.Address != variable2.Address || variable1.Value != variable2.Value)
                {
                    // Mismatches among ordinary variables report the same details but without the
                    // write-failed prefix used for control variables.
                    msg = LanguageHelper.GetStringResource("Txt_StringA000238", "地址：") + variable1.Address.ToString("X");
                    msg += LanguageHelper.GetStringResource("Txt_StringA000239", "设置为：") + variable1.Value.ToString();
                    msg += LanguageHelper.GetStringResource("Txt_StringA000240", "设备生效值为：") + variable2.Value.ToString();
                    return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Parse filter parameter in Config.xml.
        /// </summary>
        /// <param name="xeFilterParam"></param>
        /// <param name="parameterMarcoModel"></param>
        private static void ParseFilterParam(XmlElement xeFilterParam, ParameterMarcoModel parameterMarcoModel)
        {
            if (xeFilterParam == null || xeFilterParam.IsEmpty || parameterMarcoModel.AddressMapModel==null|| parameterMarcoModel.MotorMarcoModel==null)
            {
                return;
            }
            foreach (XmlElement xeSheets in xeFilterParam.ChildNodes)
            {
                if (xeSheets != null)
                {
                    // Each FunctionName is stored as both key and value, so repeated names
                    // collapse into one entry. Names from earlier reads are not cleared here.
                    Constants.FilterFunctions[xeSheets.GetAttribute("FunctionName")] = xeSheets.GetAttribute("FunctionName");                        
                }
            }
        }
    }
}
