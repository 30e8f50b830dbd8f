/*
 * Shared settings for the macro page: fixed addresses used in the index and hard zones, size
 * limits, config file paths, and static dictionaries and models. Every field is static, so all
 * code in the assembly reads and changes the same instances, which are created once when the class
 * is first used and kept for the life of the process.
 */
using System.Collections.Generic;
using ParameterMarcoPage.Model.DeviceFileConfig;
using ParameterMarcoPage.Model;

namespace ParameterMarcoPage.Define
{
    static class Constants
    {
        public const ushort EleclabelIndexAddr          = 0;                  // elabel in index zone
        public const ushort TargetIDIndexAddr           = 96;                 // Target ID in index zone;
        public const ushort VariableStartIndexAddr      = 97;                 // VariableStart in index zone
        public const ushort VariableLen                 = 98;                 // VariableLen in index zone
        public const ushort CopyModeIndexAddr           = 99;                 // CopyMode in index zone
        public const ushort VariableHardAddr            = 100;                // Variables in hard zone
        public const uint MaxMotorMarcoGroup            = 4;                  // 宏组最大数4
        public const ushort ControlVarMaxLen            = 10;                 // 控制字最长长度为10
        public const ushort MotorMarcoGroupIndex        = 1;                 // MotorMarco宏组选择标志位

        /// <summary>
        /// Both paths are relative, so they resolve against the process's current directory.
        /// </summary>
        public static string parameterMarcoConfigFile = "Config\\ParamMacro.xml";
        public static string showTypeConfigFile = "Config\\ControlFunction.xml";

        /// <summary>
        /// Both dictionaries start empty and, being public and static, can be filled or changed by
        /// any code in the assembly.
        /// </summary>
        public static Dictionary<string, string> ControlFunctions = new Dictionary<string, string>();

        public static Dictionary<string, string> FilterFunctions = new Dictionary<string, string>();


        public static ParameterMarcoModel ParameterMarcoModel = new ParameterMarcoModel();
        public static DeviceShowTypeModel DeviceShowTypeModel = new DeviceShowTypeModel();

        public static string defaultdir = @"..\Temp\";

        /// <summary>
        /// Only bit 15 is set.
        /// </summary>
        public static int BackupStatusValue = 32768; //32768 = 0x8000

    }
    /// <summary>
    /// Members take the ordinals 0 to 5 in the order listed, so VariableLen is 5 here while
    /// Constants.VariableLen is 98.
    /// </summary>
    public enum ParamCopyIndexAddr
    {
        EleclabelIndex,
        TargetID,
        VariableStart,
        CopyMode,
        VariableHard,
        VariableLen,
    }
    public enum FunctionShowMode
    {
        /// <summary>
        /// Numbering starts at 1, so MD520_FP11 is 2 and no member has the value 0;
        /// MarcoFileWriteMode follows the same pattern.
        /// </summary>
        MD520_FP10=1,
        MD520_FP11
    }
    public enum MarcoFileWriteMode
    {
        FullDisk=1,
        PartDisk,
    }
    public enum FileType
    {
        FileMarco = 106,
        MotorMarco = 107,
    }
    public enum SourceType
    {
        Device = 0,
        Server = 1
    }
}
