/*
 * Keeps one FunctionDiagramInfo per module GUID in a static dictionary, building it on first
 * request and returning the cached tree afterwards. Lookups walk a module's tree depth-first to
 * find a leaf by its generated Id or by PageId. RemoveFunctionDiagramInfo and Release drop cached
 * trees. Release also discards the dictionary, which the next GetFunctionDiagramInfo recreates.
 * GetFunctionDiagramDictionary does not touch the cache: it scans the XML files under the
 * FunctionDiagram folder and merges their translatable text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace GarneLio.Model
{
	/// <summary>
	/// 功能图信息结构管理器
	/// </summary>
	public static class FunctionDiagramInfoManager
	{
		#region Functions

		/// <summary>
		/// 如果对应模块的集合中存在功能图信息的结构则返回该信息。
		/// 如果不存在，则创建并返回新创建的功能图信息结构
		/// </summary>
		/// <param name="moduleGuid"></param>
		/// <param name="electronicTag"></param>
		/// <param name="funcdiagramVersion"></param>
		/// <returns></returns>
		public static FunctionDiagramInfo GetFunctionDiagramInfo(string moduleGuid, string electronicTag, string funcdiagramVersion)
		{
			// The dictionary is created lazily, including after Release has set it to null.
			if (_infoCollection == null)
			{
				_infoCollection = new Dictionary<string, FunctionDiagramInfo>();
			}
			// Once a module is cached, later calls return that tree and ignore the tag and version
			// passed in; a null moduleGuid makes the dictionary throw ArgumentNullException.
			if (_infoCollection.ContainsKey(moduleGuid))
			{
				return _infoCollection[moduleGuid];
			}
			else
			{
				// The constructor catches its own load errors, so a tree that failed to load is
				// still cached, empty or partial, until it is removed.
				var functionDiagramInfo = new FunctionDiagramInfo(electronicTag, funcdiagramVersion);
				_infoCollection[moduleGuid] = functionDiagramInfo;
				return functionDiagramInfo;
			}
		}

		/// <summary>
		/// 根据模块guid和功能图元素的guid，获取功能图元素
		/// </summary>
		/// <param name="moduleGuid"></param>
		/// <param name="itemId"></param>
		/// <returns></returns>
		public static FunctionDiagramLeafItem FindFunctionDiagramItem(string moduleGuid, string itemId)
		{
			if (_infoCollection == null)
			{
				return null;
			}
			if (!_infoCollection.ContainsKey(moduleGuid))
			{
				return null;
			}
			var functionDiagramInfo = _infoCollection[moduleGuid];
			if (functionDiagramInfo == null)
			{
				return null;
			}
			// Ids are the GUIDs assigned when the tree was built, so an id is only found in the
			// cached instance that created it.
			return FindFunctionDiagramItem(functionDiagramInfo.Collection, itemId);
		}

		/// <summary>
		/// Depth-first in list order: each leaf is checked in place, each group is searched fully
		/// before the next sibling, and the first match wins.
		/// </summary>
		private static FunctionDiagramLeafItem FindFunctionDiagramItem(IList<FunctionDiagramItem> collection, string itemId)
		{
			if (collection == null)
			{
				return null;
			}
			foreach (var item in collection)
			{
				if (item is FunctionDiagramLeafItem)
				{
					var leaf = item as FunctionDiagramLeafItem;
					if (leaf.Id == itemId)
					{
						return leaf;
					}
				}
				else if (item is FunctionDiagramGroup)
				{
					var leaf = FindFunctionDiagramItem((item as FunctionDiagramGroup).Collection, itemId);
					if (leaf != null)
					{
						return leaf;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 根据模块guid和功能图元素的pageId，获取功能图元素
		/// </summary>
		/// <param name="moduleGuid"></param>
		/// <param name="pageId"></param>
		/// <returns></returns>
		public static FunctionDiagramLeafItem FindFunctionDiagramItemByPageId(string moduleGuid, string pageId)
		{
			// An empty page id returns null at once, so a leaf whose PageId is empty is never
			// matched.
			if (pageId == "")
			{
				return null;
			}
			if (_infoCollection == null)
			{
				return null;
			}
			if (!_infoCollection.ContainsKey(moduleGuid))
			{
				return null;
			}
			var functionDiagramInfo = _infoCollection[moduleGuid];
			if (functionDiagramInfo == null)
			{
				return null;
			}
			return FindFunctionDiagramItemByPageId(functionDiagramInfo.Collection, pageId);
		}

		/// <summary>
		/// Same depth-first, first-match search as FindFunctionDiagramItem, comparing PageId
		/// instead of Id.
		/// </summary>
		private static FunctionDiagramLeafItem FindFunctionDiagramItemByPageId(IList<FunctionDiagramItem> collection, string pageId)
		{
			if (collection == null)
			{
				return null;
			}
			foreach (var item in collection)
			{
				if (item is FunctionDiagramLeafItem)
				{
					var leaf = item as FunctionDiagramLeafItem;
					if (leaf.PageId == pageId)
					{
						return leaf;
					}
				}
				else if (item is FunctionDiagramGroup)
				{
					var leaf = FindFunctionDiagramItemByPageId((item as FunctionDiagramGroup).Collection, pageId);
					if (leaf != null)
					{
						return leaf;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 根据模块guid，释放该模块对应的功能图文件
		/// </summary>
		/// <param name="moduleGuid"></param>
		public static void RemoveFunctionDiagramInfo(string moduleGuid)
		{
			if (_infoCollection == null)
			{
				return;
			}
			// Removing a module that is not cached does nothing.
			if (_infoCollection.ContainsKey(moduleGuid))
			{
				_infoCollection.Remove(moduleGuid);
			}
		}

		/// <summary>
		/// 释放全部的功能图文件
		/// </summary>
		public static void Release()
		{
			if (_infoCollection != null)
			{
				// Afterwards every find and GetElectronicTagByModuleGuid returns null until
				// GetFunctionDiagramInfo is called again.
				_infoCollection.Clear();
				_infoCollection = null;
			}
		}

		/// <summary>
		/// 根据模块guid，获取模块对应的电子卷标
		/// </summary>
		/// <param name="moduleGuid"></param>
		/// <returns></returns>
		public static string GetElectronicTagByModuleGuid(string moduleGuid)
		{
			if (_infoCollection == null)
			{
				return null;
			}
			if (!_infoCollection.ContainsKey(moduleGuid))
			{
				return null;
			}
			var functionDiagramInfo = _infoCollection[moduleGuid];
			if (functionDiagramInfo != null)
			{
				return functionDiagramInfo.ElectronicTag;
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// 获取功能图的多国语言字典<名(string)-值(string)>,使用tuple作为key，解决key为string时value不同的字符串只能取到其中一个的问题
        /// </summary>
        /// <returns></returns>
	    public static List<Tuple<string, string>> GetFunctionDiagramDictionary()
        {
            List<Tuple<string, string>> dictionaries = new List<Tuple<string, string>>();
            try
            {
                // Scans the FunctionDiagram folder inside the base directory, which holds the
                // per-model, per-version files; the unversioned path FunctionDiagramInfo uses lies
                // one level up and is not scanned.
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "FunctionDiagram\\");
                if (!dir.Exists)
                {
                    return dictionaries;
                }

                // A parameterless instance is enough, because collecting text does not use the
                // tree or the tag.
                FunctionDiagramInfo functionDiagramInfo = new FunctionDiagramInfo();
                // Merging through a set keeps each (key, text) pair once across all files.
                HashSet<Tuple<string, string>> dictionaryCol = new HashSet<Tuple<string, string>>();
                foreach (FileInfo fileInfo in dir.GetFiles("*.*", SearchOption.AllDirectories)) //返回当前文件夹以及子文件夹全部文件
                {
                    // A file passes if .xml appears anywhere in its name, not only as the
                    // extension.
                    if (fileInfo.Name.LastIndexOf(".xml") != -1)
                    {
                        HashSet<Tuple<string, string>> dictionary = functionDiagramInfo.GetControlTextByFuncDiaXml(fileInfo.FullName);
                        if (dictionary != null)
                        {
                            foreach (var keyValue in dictionary)
                            {
                                dictionaryCol.Add(keyValue);
                            }
                        }
                    }
                }

                // The list is filled only after every file is read, so an exception from any file
                // leaves the result empty.
                foreach (var pair in dictionaryCol)
                {
                    dictionaries.Add(pair);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return dictionaries;
        }
		#endregion

		#region Private fields

		/// <summary>
		/// 保存每个模块功能图信息结构体的集合
		/// </summary>
		private static IDictionary<string, FunctionDiagramInfo> _infoCollection = null;


		#endregion

	}
}
