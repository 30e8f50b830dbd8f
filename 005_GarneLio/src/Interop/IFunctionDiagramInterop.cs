using System.Collections.Generic;
using GarneLio.Model;
using ObsaTix.Model;

namespace GarneLio.Interop
{
	/// <summary>
	/// 变量结构
	/// </summary>
	public struct VariableInfo
	{
		public string Name;
		public int Addr;
		public double CurrentVal;
		public double MinVal;
		public double DefaultVal;
		public double MaxVal;
		public int Precision;
		public string UnitName;
		public int ModifyType;
		public int VarEnumType;
		public int ShowType;
		/// <summary>
		/// Each entry pairs a value with its display name, for variables shown as a choice list.
		/// </summary>
		public VariableItem[] Items;
	}

	/// <summary>
	/// 变量相关属性结构
	/// </summary>
	public struct VariableItem
	{
		public double ItemVal;
		public string ItemName;
	}

	/// <summary>
	/// 功能图控件调用的交互接口
	/// </summary>
	public interface IFunctionDiagramInterop
	{
		/// <summary>
		/// 根据地址及分割数获取变量值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <param name="perunit"></param>
		/// <returns></returns>
		string ReadVarStr(string guid, string varAddress, int perunit);

		/// <summary>
		/// 通过地址获取变量的值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		double ReadVarDl(string guid, string varAddress);

		/// <summary>
		/// 根据地址获取变量值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		string GetVarStr(string guid, string varAddress);

		/// <summary>
		/// 根据地址获取变量值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		double GetVarDl(string guid, string varAddress);

		/// <summary>
		/// 根据地址写变量值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		bool WriteVarDl(string guid, string varAddress, double value);

		/// <summary>
		/// 写入元素参数值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <param name="strValue"></param>
		/// <returns></returns>
		bool WriteVarStr(string guid, string varAddress, string strValue);

		/// <summary>
		/// 下载变量值
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="arrVars"></param>
		/// <returns></returns>
		bool DownloadVariables(string guid, ref VariableInfo[] arrVars);

		/// <summary>
		/// 通过变量地址返回变量对应的状态
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		string ReadFivesegmentValue(string guid, string varAddress);

		/// <summary>
		/// 通过变量地址返回变量对应的集合
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		IList<string> GetVariableOptionCollection(string guid, string varAddress);

		/// <summary>
		/// Looks up a variable by id rather than by address, unlike the other getters here.
		/// </summary>
		VarObj GetVarObj(string guid, string varId);

		/// <summary>
		/// The result is a struct, so changing its fields does not affect the implementation's
		/// data.
		/// </summary>
		VariableInfo GetVarInfo(string guid, string varAddress);

		/// <summary>
		/// 根据模块guid获取模块信息
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		CModuleInfo GetModuleInfo(string guid);

		/// <summary>
		/// 多国语言转换
		/// </summary>
		/// <param name="original"></param>
		/// <returns></returns>
		string Translate(string original);

		/// <summary>
		/// 获取语言ID
		/// </summary>
		/// <returns></returns>
		int GetLanguageId();

		/// <summary>
		/// 在集合中跳转页面
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="pageID"></param>
		void GoToPageById(string guid, string pageID);

		/// <summary>
		/// 根据变量名获取变量地址
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varName"></param>
		/// <returns></returns>
		string GetAddressByVarName(string guid, string varName);

		/// <summary>
		/// 模块数据交互是否成功
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		bool IsModuleOnline(string guid);

		/// <summary>
		/// 获取扩展组信息
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		ExternGroupInfo GetExternGroupInfo(string guid, string varAddress);

		/// <summary>
		/// 获取模块组信息
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="groupName"></param>
		/// <returns></returns>
		CGroupVarInfo GetGroupVarInfo(string guid, string groupName);

		/// <summary>
		/// 五段式处理
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		CFiveSegmentInfo GetFiveSegmentInfo(string guid, string varAddress);

		/// <summary>
		/// 获取COMM变量信息
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="sheetName"></param>
		/// <param name="varAddress"></param>
		/// <returns></returns>
		Dictionary<string, System.Tuple<string, string>> GetCommunicationParamByID(string guid, string sheetName, string varAddress);

		/// <summary>
		/// Key and parameter are passed as plain strings, and the result's type depends on the key.
		/// Callers must cast the result.
		/// </summary>
		object GetFunctionParam(string guid, string key, string parameter);

		/// <summary>
		/// 获取在线离线状态
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		bool IsOnline(string guid);

		/// <summary>
		/// 写参数拷贝区
		/// </summary>
		/// <param name="strModuleGuid"></param>
		/// <param name="wAddr"></param>
		/// <param name="lpFileData"></param>
		/// <returns></returns>
		bool WriteParamCopy(string strModuleGuid, ushort wAddr, ref ushort[] lpFileData);

		/// <summary>
		/// 读参数拷贝区
		/// </summary>
		/// <param name="strModuleGuid"></param>
		/// <param name="wAddr"></param>
		/// <param name="wLen"></param>
		/// <param name="arrOutFileData"></param>
		/// <param name="wDataSize"></param>
		/// <returns></returns>
		bool ReadParamCopy(string strModuleGuid, ushort wAddr, ushort wLen, ref ushort[] arrOutFileData, ref ushort wDataSize);

		/// <summary>
		/// 打开自由文件
		/// </summary>
		/// <param name="strModuleGuid"></param>
		/// <param name="wFileType"></param>
		/// <param name="wFileIndex"></param>
		/// <param name="wMaxLength"></param>
		/// <param name="wMaxAnswerTimes"></param>
		/// <param name="lpReturnData"></param>
		/// <param name="wDataSize"></param>
		/// <returns></returns>
		bool ReadFreeFileOpen(string strModuleGuid, ushort wFileType, ushort wFileIndex, ushort wMaxLength, ushort wMaxAnswerTimes, ref byte[] lpReturnData, ref ushort wDataSize);

		/// <summary>
		/// 读取自由文件数据
		/// </summary>
		/// <param name="strModuleGuid"></param>
		/// <param name="wFileType"></param>
		/// <param name="wFileIndex"></param>
		/// <param name="wFrameIndex"></param>
		/// <param name="wMaxAnswerTimes"></param>
		/// <param name="arrOutFileData"></param>
		/// <param name="wDataSize"></param>
        /// <returns></returns>
        bool ReadFreeFileData(string strModuleGuid, ushort wFileType, ushort wFileIndex, uint wFrameIndex, ushort wMaxAnswerTimes, ref byte[] arrOutFileData, ref ushort wDataSize);

		/// <summary>
		/// 关闭自由文件
		/// </summary>
		/// <param name="strModuleGuid"></param>
		/// <param name="wFileType"></param>
		/// <param name="wFileIndex"></param>
		/// <param name="lpReturnData"></param>
		/// <param name="wDataSize"></param>
		/// <returns></returns>
		bool ReadFreeFileClose(string strModuleGuid, ushort wFileType, ushort wFileIndex, ref byte[] lpReturnData, ref ushort wDataSize);
	}
}
