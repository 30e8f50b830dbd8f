/*
 * Builds a tree of function-diagram entries for one device model and version from an XML file, and
 * separately collects translatable text from such files. The constructor maps the electronic tag
 * to a model name and picks the XML path. It then walks the root element's children. Nodes with
 * children become FunctionDiagramGroup entries, filled recursively. Childless nodes name a
 * PageView subclass in InoFunctionDiagramView.dll, which is created by reflection and wrapped in a
 * FunctionDiagramLeafItem. The text methods walk the same XML shape and create the same views, but
 * they gather (key, text) tuples into a HashSet instead of building the tree. Errors during
 * construction are written to the console, and entries added before the error stay in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using ObsaTix.View;

namespace GarneLio.Model
{
	/// <summary>
	/// 功能图信息结构
	/// </summary>
	public class FunctionDiagramInfo
	{
		/// <summary>
		/// 初始化
		/// </summary>
		public FunctionDiagramInfo(string electronicTag, string functionDiagramVersion)
		{
			// The list is created before Initialize so both the top-level loop and GenerateSubItem
			// can add to it; being readonly, only a constructor can set it.
			_collection = new List<FunctionDiagramItem>();
			Initialize(electronicTag, functionDiagramVersion);
		}

		/// <summary>
		/// Leaves _collection and the tag unset, so Collection returns null;
		/// GetControlTextByFuncDiaXml and GetInoFunctionDiagramViewAssembly read neither field, and
		/// that is the only use FunctionDiagramInfoManager makes of this form.
		/// </summary>
		public FunctionDiagramInfo()
		{
		}

		#region Properties

		/// <summary>
		/// 功能图集合
		/// </summary>
		public IList<FunctionDiagramItem> Collection
		{
			// Returns the live list rather than a copy, so adding to it changes this diagram's
			// tree.
			get { return _collection; }
		}

		public string ElectronicTag
		{
			get { return _electronicTag; }
			set { _electronicTag = value; }
		}

		#endregion

		#region Functions 通过Electtronic获取功能图模块的类型

		/// <summary>
		/// Maps an electronic tag to the model name used in folder and file names; several DCDC and
		/// INV tags share one name. An unmatched tag leaves the name empty, so the file looked for
		/// is just _FunctionDiagramItems.xml.
		/// </summary>
		private string GetXmlNameByElectronic(string electronicTag)
		{
			string xmlName = string.Empty;
			switch (electronicTag)
			{
				case ElectronicInfo.MD880_INV_Electronic: //MD880_INV
					xmlName = "MD880_INV";
					break;
				case ElectronicInfo.MD880_mini_INV_Electronic: //MD880mini_INV
					xmlName = "MD880mini_INV";
					break;
				case ElectronicInfo.HECU_DCDC_Rectifier: //MD880_DCDC
				case ElectronicInfo.HCU_Type_DCDC://MD880_DCDC
                case ElectronicInfo.HCU_Type_DCDC_E0: //MD880_DCDC
					xmlName = "MD880_DCDC";
					break;
				case ElectronicInfo.MD880_377_INV_Electronic: //MD880_377_INV
				case ElectronicInfo.MD880_Type_INV_Electronic: //MD880_377_INV
				case ElectronicInfo.MD880_Type_INV_Electronic_E0://MD880_377_INV
					xmlName = "MD880_377_INV";
					break;
			    case ElectronicInfo.MD600_Type_INV_Electronic ://MD600
			        xmlName = "MD600";
			        break;
			}
			return xmlName;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// 初始化
		/// </summary>
		private void Initialize(string electronicTag, string functionDiagramVerison)
		{
			// The tag is stored before the try, so ElectronicTag is set even when loading fails.
			_electronicTag = electronicTag;

			try
			{
				
				string xmlName = GetXmlNameByElectronic(electronicTag);
				
				string xmlPath = "";
				//如果传入机型版本为空或者null，则直接访问FunctionDiagram 目录
				if (string.IsNullOrEmpty(functionDiagramVerison))
				{
					// With no version, the file is looked up one level above the base directory,
					// directly in a FunctionDiagram folder with no model or version subfolders.
					xmlPath = AppDomain.CurrentDomain.BaseDirectory + "..\\FunctionDiagram\\" + xmlName + "_FunctionDiagramItems.xml";
				}
				else
				{
					//目前开启功能图的机型版本号一律改为1.1 除非是有确定机型版本号1发出才可用1
					string version = "1.1";

					// Versions are compared as numbers and anything above 1.1 is capped: "1.3"
					// gives 1.3 - 1.1 > 0, so the path uses 1.1, while "1.0" keeps its own string.
					// A version that cannot be parsed throws here and is caught below, so nothing
					// is loaded.
					double realVal = Convert.ToDouble(functionDiagramVerison);
					double stdVal = Convert.ToDouble(version);


					if (realVal - stdVal > 0)
					{
						functionDiagramVerison = version;
					}
					//某个机种的某个版本才允许使用功能图，所以访问路径FunctionDiagram\xmlName\1.1
					xmlPath = AppDomain.CurrentDomain.BaseDirectory + "FunctionDiagram\\" + xmlName + "\\" + functionDiagramVerison + "\\" + xmlName + "_FunctionDiagramItems.xml";
				}
				var xmlDoc = new XmlDocument();
				xmlDoc.Load(xmlPath);

				// Only children of the document's first node are read, so the root element must
				// come first in the file; each node needs an id attribute.
				foreach (XmlNode xmlNode in xmlDoc.FirstChild.ChildNodes)
				{
					// Any child node, text or comment included, makes a node count as a group.
					var isGroup = xmlNode.ChildNodes.Count > 0; //有无子节点
					if (isGroup)                                            //子节点有数据，就是分组节点
					{
						// The group is added before it is filled, so tree order follows file
						// order.
						var functionDiagramGroup = new FunctionDiagramGroup(xmlNode.Attributes["id"].Value); //初始化分组对象
						Collection.Add(functionDiagramGroup);   //加入到主集合当中

						GenerateSubGroupFromXML(xmlNode, functionDiagramGroup);  //递归创建彼此的节点集合
					}
					else
					{
						string nodeName = xmlNode.Attributes["id"].Value;

						// Top-level leaves go straight into _collection through GenerateSubItem.
						GenerateSubItem(nodeName);   //如果没有子节点， 就是动态加载相关的类的节点
					}
				}
			}
			catch (Exception e)
			{
				// Any exception stops the walk; entries already added remain in the collection.
				Console.WriteLine(e.Message);
			}
		}

		///<summary>
		///对传入的xml文件节点继续解析，如果子节点还是节点类型，那么就是分组类型
		///反之，那就是功能图中某个实现的类
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="groupItems"></param>
		private void GenerateSubGroupFromXML(XmlNode xmlNode, FunctionDiagramGroup groupItems)
		{

			// Same split as at the top level: groups nest under groupItems and recurse, so tree
			// depth follows XML nesting; leaves resolve to views.
			foreach (XmlNode linkChildNode in xmlNode.ChildNodes)
			{
				//xml里配置项item json形如{"id": "Diagram1","pageId": "Page0000001","name": "test1"},获取"id"所在属性值
				string nodeName = linkChildNode.Attributes["id"].Value;

				var isGroup = linkChildNode.ChildNodes.Count > 0; //有无子节点

				if (isGroup)                                            //子节点有数据，就是分组节点
				{
					var functionDiagramGroup = new FunctionDiagramGroup(nodeName); //初始化分组对象
					groupItems.Collection.Add(functionDiagramGroup);   //加入到集合当中

					GenerateSubGroupFromXML(linkChildNode, functionDiagramGroup); //递归创建彼此的节点集合
				}
				else
				{
					#region 下面是相关实现codes

					//完成相关的类型获取
					string ns = @"InoFunctionDiagramView";
					// The id must be the exact class name inside the InoFunctionDiagramView
					// namespace, e.g. id Diagram1 resolves to InoFunctionDiagramView.Diagram1;
					// GetType returns null when no such type exists, and the node is then skipped.
					String qt = ns + "." + nodeName;

					// The view assembly is loaded from the application base directory; if the file
					// is missing the load throws, and Initialize's catch ends the walk.
					var ltype = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InoFunctionDiagramView.dll")).GetType(qt);

					ObsaTix.View.PageView view = null;

					if (null != ltype)
					{

						// Types not deriving from PageView are skipped without any message.
						if (ltype.IsSubclassOf(typeof(ObsaTix.View.PageView)))
						{
							try
							{
								// The true argument allows a non-public parameterless constructor;
								// a constructor that throws is logged and the node skipped.
								view = (Activator.CreateInstance(ltype, true) as ObsaTix.View.PageView);
							}
							catch (Exception ee)
							{
								Console.WriteLine(ee.Message);
							}

							if (view != null)
							{
								// Each leaf gets a fresh GUID as its Id, so ids differ every time
								// a FunctionDiagramInfo is built; the name and page id come from
								// the view instance.
								var leafItem = new FunctionDiagramLeafItem(Guid.NewGuid().ToString(), view.PageName, view.PageId, view);
								groupItems.Collection.Add(leafItem);
							}
						}
					}

					#endregion
				}
			}
		}
		#endregion

		#region 动态加载相关的类
		/// <summary>
		/// Top-level form of the leaf branch in GenerateSubGroupFromXML, adding the leaf to
		/// _collection instead of to a group.
		/// </summary>
		private void GenerateSubItem(string nodeName)
		{
			//完成相关的类型获取
			string ns = @"InoFunctionDiagramView";
			String qt = ns + "." + nodeName;

			var ltype = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InoFunctionDiagramView.dll")).GetType(qt);


			ObsaTix.View.PageView view = null;

			if (null != ltype)
			{
				if (ltype.IsSubclassOf(typeof(ObsaTix.View.PageView)))
				{
					try
					{
						view = (Activator.CreateInstance(ltype, true) as ObsaTix.View.PageView);
					}
					catch (Exception e)
					{
						Console.WriteLine(e.Message);
					}
					if (view != null)
					{
						var leafItem = new FunctionDiagramLeafItem(Guid.NewGuid().ToString(), view.PageName, view.PageId, view);
						_collection.Add(leafItem);
					}
				}
			}
		}
		#endregion

		#region 多国语言部分
		/// <summary>
		/// 判断某一个键值是否在集合中存在，如果存在则返回true，否则返回false
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		private bool IsInCollection(IList<string> collection, string key)
		{
			// Matching is ordinal and case-sensitive; a null list counts as not containing the
			// key.
			if (collection == null) return false;
			foreach (var s in collection)
			{
				if (string.CompareOrdinal(key, s) == 0) return true;
			}
			return false;
		}
		/// <summary>
		/// 获取XML控件及页面内部控件的多国语言文本
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public HashSet<Tuple<string, string>> GetControlTextByFuncDiaXml(string path)
		{
			// A set of tuples drops exact duplicate (key, text) pairs but keeps pairs that share a
			// key and differ in text.
			HashSet<Tuple<string, string>> dictionary = new HashSet<Tuple<string, string>>();
			// The assembly is loaded once and passed to the helpers; the XML load here is not
			// wrapped in a try, so a missing or malformed file throws to the caller.
			Assembly assembly = GetInoFunctionDiagramViewAssembly();
			var xmlDoc = new XmlDocument();
			xmlDoc.Load(path);

			foreach (XmlNode xmlNode in xmlDoc.FirstChild.ChildNodes)
			{
				var isGroup = xmlNode.ChildNodes.Count > 0; //有无子节点
				if (isGroup)                                            //子节点有数据，就是分组节点
				{
					//group必要语言也很多，比如“监控”等
					string groupName = xmlNode.Attributes["id"].Value;
					// Group ids are added as (id, id) so the group label itself gets translated.
					dictionary.Add(new Tuple<string, string>(groupName, groupName));

					var groupCollection = GetSubGroupFromXML(assembly, xmlNode);  //递归获取控件及页面内部控件的多国语言文本
					if (groupCollection != null)
					{
						foreach (var keyValuePair in groupCollection)
						{
							dictionary.Add(keyValuePair);
						}
					}
				}
				else
				{

					string nodeName = xmlNode.Attributes["id"].Value;
					//功能图没有外部控件，不需要获取
					var collection = GetSubItemAllText(assembly, nodeName);
					if (collection != null)
					{
						foreach (var keyValuePair in collection)
						{
							dictionary.Add(keyValuePair);
						}
					}
				}
			}
			return dictionary;
		}
		/// <summary>
		/// 获取页面内部控件的多国语言文本
		/// </summary>
		/// <param name="nodeName"></param>
		/// <returns></returns>
		private HashSet<Tuple<string, string>> GetSubItemAllText(Assembly assembly, string nodeName)
		{
			HashSet<Tuple<string, string>> groupCollection = new HashSet<Tuple<string, string>>();

			//完成相关的类型获取
			string ns = @"InoFunctionDiagramView";
			String qt = ns + "." + nodeName;

			var ltype = assembly.GetType(qt);

			ObsaTix.View.PageView view = null;

			if (null != ltype)
			{
				if (ltype.IsSubclassOf(typeof(ObsaTix.View.PageView)))
				{
					try
					{
						view = (Activator.CreateInstance(ltype, true) as ObsaTix.View.PageView);
					}
					catch (Exception e)
					{
						Console.WriteLine(e.Message);
					}

					if (view != null)
					{
						// The page name is added as (name, name); each static text is keyed by
						// node id plus the first tuple item, e.g. first item lblGain under node
						// Diagram1 becomes Diagram1.lblGain.
						groupCollection.Add(new Tuple<string, string>(view.PageName, view.PageName));
						var viewCollection = view.GetPageStaticText();
						foreach (var keyValuePair in viewCollection)
						{
							groupCollection.Add(new Tuple<string, string>(nodeName + "." + keyValuePair.Item1, keyValuePair.Item2)); //将内部控件添加到集合中
						}
					}
				}
			}

			return groupCollection;
		}
		/// <summary>
		/// 获取组下元素中文元素
		/// </summary>
		/// <returns></returns>
		private HashSet<Tuple<string, string>> GetSubGroupFromXML(Assembly assembly, XmlNode xmlNode)
		{
			// Recurses through nested groups, merging each subgroup's tuples into this set; leaves
			// are handled as in GetSubItemAllText.
			HashSet<Tuple<string, string>> groupCollection = new HashSet<Tuple<string, string>>();
			foreach (XmlNode linkChildNode in xmlNode.ChildNodes)
			{
				//xml里配置项item json形如{"id": "Diagram1","pageId": "Page0000001","name": "test1"},获取"id"所在属性值
				string nodeName = linkChildNode.Attributes["id"].Value;

				var isGroup = linkChildNode.ChildNodes.Count > 0; //有无子节点
				if (isGroup)                                            //子节点有数据，就是分组节点
				{
					//group也需要获取多国语言名
					groupCollection.Add(new Tuple<string, string>(nodeName, nodeName));

					//递归获取子组节点的多国语言文本
					var groupCollectionSub = GetSubGroupFromXML(assembly, linkChildNode);
					foreach (var keyValuePair in groupCollectionSub)
					{
						groupCollection.Add(keyValuePair);
					}
				}
				else
				{
					#region 下面是相关实现codes

					//完成相关的类型获取
					string ns = @"InoFunctionDiagramView";
					String qt = ns + "." + nodeName;

					var ltype = assembly.GetType(qt);

					PageView view = null;

					if (null != ltype)
					{

						if (ltype.IsSubclassOf(typeof(ObsaTix.View.PageView)))
						{
							try
							{
								view = (Activator.CreateInstance(ltype, true) as ObsaTix.View.PageView);
							}
							catch (Exception e)
							{
								Console.WriteLine(e.Message);
							}

							if (view != null)
							{

								groupCollection.Add(new Tuple<string, string>(view.PageName, view.PageName));
								var viewCollection = view.GetPageStaticText();
								foreach (var keyValuePair in viewCollection)
								{
									groupCollection.Add(new Tuple<string, string>(nodeName + "." + keyValuePair.Item1, keyValuePair.Item2)); //将内部控件添加到集合中
								}
							}
						}
					}

					#endregion
				}
			}

			return groupCollection;
		}
		#endregion
		/// <summary>
		/// 获取功能图页面程序集InoFunctionDiagramView.dll
		/// </summary>
		/// <returns></returns>
		public Assembly GetInoFunctionDiagramViewAssembly()
		{
			// Same file the tree-building methods load types from, taken from the application base
			// directory.
			return System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "InoFunctionDiagramView.dll"));
		}
		#region Private fields
		/// <summary>
		/// Root-level entries of the tree; each group holds its own child list.
		/// </summary>
		private readonly IList<FunctionDiagramItem> _collection;
		/// <summary>
		/// Tag passed to the constructor, read back by
		/// FunctionDiagramInfoManager.GetElectronicTagByModuleGuid.
		/// </summary>
		private string _electronicTag;
		#endregion
	}
}
