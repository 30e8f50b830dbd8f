/*
 * Mirrors the JSON layout that JsonFileReader.Read parses into ModuleInfo: a root object with one
 * array per section, plus a single info object and a fileName string, each array element a small
 * class of mostly string properties nested up to four levels deep. Only one property, on Axis,
 * carries an attribute, so each property name is its JSON key and changing its spelling stops it
 * binding. A key absent from the file leaves its property null or zero; a JSON null or a
 * non-numeric string on an int property throws during parsing, and Read then returns null for the
 * whole module.
 */
using System.Collections.Generic;
using JsonFilePersister.Model;
using Newtonsoft.Json;

namespace JsonFilePersister
{
    #region 最新的数据结构
    /// <summary>
    /// Root of the parsed module; an array whose key is missing stays null rather than empty, so
    /// iterating it without a null check throws.
    /// </summary>
    public class ModuleInfo
    {
        public Appfunctionenumparentvo[] appFunctionEnumParentVOS { get; set; }
        public Appfunctionindexparentvo[] appFunctionIndexParentVOS { get; set; }
        public Businessfunctionindexparentvo[] businessFunctionIndexParentVOS { get; set; }
        public Axis[] axis { get; set; }
        public Basevalue[] baseValues { get; set; }
        public Commctlparameter[] commCtlParameters { get; set; }
        public Commstatusparameter[] commStatusParameters { get; set; }
        public Connector[] connectors { get; set; }
        public Diaginfo[] diagInfos { get; set; }
        public Diagrelationshipparameter[] diagRelationshipParameters { get; set; }
        public Diagresult[] diagResults { get; set; }
        public Faultdata[] faultDatas { get; set; }
        public Faultgroupparameter[] faultGroupParameters { get; set; }
        /// <summary>
        /// Elements have no declared type, so Json.NET keeps each JSON object as a JObject and each
        /// scalar as a primitive value.
        /// </summary>
        public object[] faultVariables { get; set; }
        public string fileName { get; set; }
        public Fpfunctioncode[] fpFunctionCodes { get; set; }
        public Functioncodegroup[] functionCodeGroups { get; set; }
        public Info info { get; set; }
        public Machineryparameter[] machineryParameters { get; set; }
        public Macrogrouparameter[] macroGrouparameters { get; set; }
        public Monitorparam[] monitorParams { get; set; }
        public Oscilloscope[] oscilloscopes { get; set; }
        public Panel[] panels { get; set; }
        public Specialcode[] specialCodes { get; set; }
        public Parameterconfigurationgroupvo[] parameterConfigurationGroupVOS { get; set; }
        public Parmetergroupvo[] parmeterGroupVOS { get; set; }
    }

    /// <summary>
    /// Header of the module, read from the single info object; every field is a string.
    /// </summary>
    public class Info
    {
        public string editTime { get; set; }
        public string electronicTags { get; set; }
        public string language { get; set; }
        public string model { get; set; }
        public string paramVersion { get; set; }
        public string standard { get; set; }
        public string version { get; set; }
    }

    /// <summary>
    /// Parameter with a list of named enumeration options; accuracy, communAddress and dataType are
    /// kept as text, not parsed.
    /// </summary>
    public class Appfunctionenumparentvo
    {
        public string accuracy { get; set; }
        public Appfunctionenumchildvo[] appFunctionEnumChildVOS { get; set; }
        public string communAddress { get; set; }
        public string dataType { get; set; }
        public string param { get; set; }
        public string paramId { get; set; }
        public string paramName { get; set; }
        public string unit { get; set; }
    }

    public class Appfunctionenumchildvo
    {
        public string enumId { get; set; }
        public string enumName { get; set; }
        public string enumValue { get; set; }
    }

    /// <summary>
    /// Top of a three-level index: function groups hold child groups, which hold the parameter
    /// entries of Appfunctionindexchild2vos.
    /// </summary>
    public class Appfunctionindexparentvo
    {
        public Appfunctionindexchild1vos[] appFunctionIndexChild1VOS { get; set; }
        public string functionGroupId { get; set; }
        public string functionGroupName { get; set; }
    }

    public class Appfunctionindexchild1vos
    {
        public Appfunctionindexchild2vos[] appFunctionIndexChild2VOS { get; set; }
        public string functionChildGroupId { get; set; }
        public string functionChildGroupName { get; set; }
    }

    public class Appfunctionindexchild2vos
    {
        public string accuracy { get; set; }
        /// <summary>
        /// code is the one int in this tree, so its JSON value must be numeric and never null.
        /// </summary>
        public int code { get; set; }
        public string communAddress { get; set; }
        public string dataType { get; set; }
        public string param { get; set; }
        public string paramId { get; set; }
        public string paramName { get; set; }
        public string paramRemark { get; set; }
        public string unit { get; set; }
    }

    public class Axis
    {
        /// <summary>
        /// A null addressOffset is left out when written, and a JSON null here is skipped when
        /// read, leaving the property null either way.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string addressOffset { get; set; }
        public string name { get; set; }
        public int number { get; set; }
    }

    public class Basevalue
    {
        public List[] list { get; set; }
        public string type { get; set; }
        public string parameters { get; set; }
    }

    /// <summary>
    /// List is this non-generic class, not the generic List&lt;T&gt;, which needs a type argument;
    /// class names play no part in binding, so renaming it leaves the JSON unchanged.
    /// </summary>
    public class List
    {
        public string address { get; set; }
        public string name { get; set; }
        public string remark { get; set; }
    }

    /// <summary>
    /// Control parameter with an int code and a nested comCtlList of symbol and value options;
    /// address and id are strings.
    /// </summary>
    public class Commctlparameter
    {
        public string address { get; set; }
        public int code { get; set; }
        public string codeAlias { get; set; }
        public Comctllist[] comCtlList { get; set; }
        public string id { get; set; }
    }

    public class Comctllist
    {
        public string accuracy { get; set; }
        public string remark { get; set; }
        public string symbol { get; set; }
        public string value { get; set; }
        public string unit { get; set; }
    }

    /// <summary>
    /// Carries the same code and codeAlias pair as Commctlparameter but is flat, with accuracy,
    /// symbol and unit set directly on it.
    /// </summary>
    public class Commstatusparameter
    {
        public string accuracy { get; set; }
        public string address { get; set; }
        public int code { get; set; }
        public string codeAlias { get; set; }
        public string explain { get; set; }
        public string id { get; set; }
        public string remark { get; set; }
        public string symbol { get; set; }
        public string unit { get; set; }
    }

    public class Connector
    {
        public string address { get; set; }
        public string connectorType { get; set; }
        public string groupName { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// For each faultId, a list of List1 entries, each holding per-bit reasons and solutions in
    /// Bitchildlist; bit is a string, not a number.
    /// </summary>
    public class Diaginfo
    {
        public string faultId { get; set; }
        public List1[] list { get; set; }
    }

    public class List1
    {
        public Bitchildlist[] bitChildList { get; set; }
        public string id { get; set; }
    }

    public class Bitchildlist
    {
        public string bit { get; set; }
        public string faultReason { get; set; }
        public string faultSolution { get; set; }
    }

    public class Diagrelationshipparameter
    {
        public string diagGroupNumber { get; set; }
        public string faultGroup { get; set; }
    }

    /// <summary>
    /// The inner class also has a property named diagResult, so the JSON nests a diagResult array
    /// of objects that each hold a diagResult string.
    /// </summary>
    public class Diagresult
    {
        public string diagId { get; set; }
        public Diagresult1[] diagResult { get; set; }
    }

    public class Diagresult1
    {
        public string diagResult { get; set; }
    }

    /// <summary>
    /// Fault tree: Faultdata holds Faultchild entries, which hold Solution entries; faultLevel and
    /// beReset are strings.
    /// </summary>
    public class Faultdata
    {
        public Faultchild[] faultChilds { get; set; }
        public string faultDescription { get; set; }
        public string faultId { get; set; }
    }

    public class Faultchild
    {
        public string childFaultDescription { get; set; }
        public string childFaultId { get; set; }
        public string faultLevel { get; set; }
        public string ruleFaultCode { get; set; }
        public string beReset { get; set; }
        public Solution[] solutions { get; set; }
    }

    public class Solution
    {
        public string confirmationMethod { get; set; }
        public string faultReason { get; set; }
        public string faultSolution { get; set; }
        public string faultSolutionDevice { get; set; }
        public string faultVariable { get; set; }
    }

    /// <summary>
    /// Parameter, Parameter2 and Parameter3 have identical fields but are separate types for
    /// faultGroupParameters, machineryParameters and macroGrouparameters, so a change to one does
    /// not reach the others.
    /// </summary>
    public class Faultgroupparameter
    {
        public string groupName { get; set; }
        public Parameter[] parameters { get; set; }
    }

    public class Parameter
    {
        public string functionCode { get; set; }
        public string postalAddress { get; set; }
        /// <summary>
        /// An int held beside the string postalAddress; nothing here ties the two values together.
        /// </summary>
        public int postalAddressValue { get; set; }
    }

    /// <summary>
    /// Each function code lists the function codes it affects, as plain strings.
    /// </summary>
    public class Fpfunctioncode
    {
        public Affectedfunctioncodelist[] affectedFunctionCodeList { get; set; }
        public string functionCode { get; set; }
    }

    public class Affectedfunctioncodelist
    {
        public string affectedFunctionCode { get; set; }
    }

    /// <summary>
    /// Here code is a string, while each Parameter1.code is an int.
    /// </summary>
    public class Functioncodegroup
    {
        public string code { get; set; }
        public string groupName { get; set; }
        public string name { get; set; }
        public Parameter1[] parameters { get; set; }
    }

    /// <summary>
    /// Largest entry in the model: limits and defaults such as minValue, maxValue and deliveryValue
    /// stay strings, so any range check needs a conversion first; only bytesCount, code and symbol
    /// are ints and must be numeric in the JSON.
    /// </summary>
    public class Parameter1
    {
        public string accuracy { get; set; }
        public string backgroundDisplay { get; set; }
        public int bytesCount { get; set; }
        public int code { get; set; }
        /// <summary>
        /// A string array; a missing key leaves it null.
        /// </summary>
        public string[] codeDescription { get; set; }
        public string communAddress { get; set; }
        public string dataType { get; set; }
        public string deliveryAppValue { get; set; }
        public string deliveryValue { get; set; }
        public string displayMode { get; set; }
        public string editType { get; set; }
        public string effectMode { get; set; }
        public string fixDesc { get; set; }
        public string fixValue { get; set; }
        public string manualDisplay { get; set; }
        public string maxAppValue { get; set; }
        public string maxValue { get; set; }
        public string minAppValue { get; set; }
        public string minValue { get; set; }
        public string modifiedMode { get; set; }
        public string modifyParameter { get; set; }
        public string motorParameter { get; set; }
        public string parameter { get; set; }
        public string parameterName { get; set; }
        public int symbol { get; set; }
        public string unit { get; set; }
        public string userRights { get; set; }
        public string motorControlParameter { get; set; }
    }

    public class Machineryparameter
    {
        public string groupName { get; set; }
        public Parameter2[] parameters { get; set; }
    }

    public class Parameter2
    {
        public string functionCode { get; set; }
        public string postalAddress { get; set; }
        public int postalAddressValue { get; set; }
    }

    public class Macrogrouparameter
    {
        public string groupName { get; set; }
        public Parameter3[] parameters { get; set; }
    }

    public class Parameter3
    {
        public string functionCode { get; set; }
        public string postalAddress { get; set; }
        public int postalAddressValue { get; set; }
    }

    /// <summary>
    /// Monitored value with an optional baseList of value, remark and unit entries.
    /// </summary>
    public class Monitorparam
    {
        public string accuracy { get; set; }
        public Baselist[] baseList { get; set; }
        public string communAddress { get; set; }
        public string dataType { get; set; }
        public string id { get; set; }
        public string unit { get; set; }
    }

    public class Baselist
    {
        public string remark { get; set; }
        public string value { get; set; }
        public string unit { get; set; }
    }

    /// <summary>
    /// Oscilloscope entry whose bitCount, number and symbol are ints, while its min and max limits
    /// are strings, as in Parameter1.
    /// </summary>
    public class Oscilloscope
    {
        public string accuracy { get; set; }
        public int bitCount { get; set; }
        public string dataType { get; set; }
        public string groupName { get; set; }
        public string maxAppValue { get; set; }
        public string maxValue { get; set; }
        public string minAppValue { get; set; }
        public string minValue { get; set; }
        public string name { get; set; }
        public int number { get; set; }
        public string realtimeDisplay { get; set; }
        public int symbol { get; set; }
        public string triggerConditionDisplay { get; set; }
        public string triggerDisplay { get; set; }
        public string unit { get; set; }
        public string relationFunctionCode { get; set; }
    }

    public class Panel
    {
        public string groupName { get; set; }
        public Panelparam[] panelParams { get; set; }
    }

    public class Panelparam
    {
        public string name { get; set; }
        /// <summary>
        /// A string here, unlike the int number on Axis and Oscilloscope.
        /// </summary>
        public string number { get; set; }
        public string registerAddress { get; set; }
        public string unit { get; set; }
    }

    public class Specialcode
    {
        public string communAddress { get; set; }
        public string functionCodeGroup { get; set; }
    }

    /// <summary>
    /// Same three-level shape as the app function index, but each leaf entry also carries its own
    /// list of value and remark pairs.
    /// </summary>
    public class Businessfunctionindexparentvo
    {
        public Businessfunctionindexchild1vos[] businessFunctionIndexChild1VOS { get; set; }
        public string functionGroupId { get; set; }
        public string functionGroupName { get; set; }
    }

    public class Businessfunctionindexchild1vos
    {
        public Businessfunctionindexchild2vos[] businessFunctionIndexChild2VOS { get; set; }
        public string functionChildGroupId { get; set; }
        public string functionChildGroupName { get; set; }
    }

    public class Businessfunctionindexchild2vos
    {
        public string accuracy { get; set; }
        public string communAddress { get; set; }
        public string dataType { get; set; }
        public string param { get; set; }
        public string paramId { get; set; }
        public string unit { get; set; }
        public BusinessFunctionIndexChild3VOS[] businessFunctionIndexChild3VOS { get; set; }
    }

    public class BusinessFunctionIndexChild3VOS
    {
        public string value { get; set; }
        public string remark { get; set; }
    }

    /// <summary>
    /// Each Parameter4 holds only an address and a name, both strings.
    /// </summary>
    public class Parameterconfigurationgroupvo
    {
        public string groupName { get; set; }
        public Parameter4[] parameters { get; set; }
    }

    public class Parameter4
    {
        public string address { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Two-level group list; each second-level entry carries only its name.
    /// </summary>
    public class Parmetergroupvo
    {
        public string firstLevelGroupDescribe { get; set; }
        public string firstLevelGroupName { get; set; }
        public Parmetergrouptwovo[] parmeterGroupTwoVOS { get; set; }
    }

    public class Parmetergrouptwovo
    {
        public string twoLevelGroupName { get; set; }
    }

    #endregion

}
