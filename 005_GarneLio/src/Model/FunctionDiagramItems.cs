/*
 * Defines the function-diagram tree: a base item with a name, page id and integer type, a leaf
 * that adds an id and a UI element, and a group that holds child items. Leaves pass type 0 and
 * groups pass type 1, so Type tells the kind without a type check.
 */
using System.Collections.Generic;
using System.Windows;

namespace GarneLio.Model
{
    /// <summary>
    /// 功能图的单项
    /// </summary>
    public class FunctionDiagramItem
    {
        private readonly string _name;
        private readonly string _pageID; 
        /// <summary>
        /// 0 for a leaf and 1 for a group, as set by the two subclass constructors; the base
        /// constructor is protected, so items are only created through subclasses.
        /// </summary>
        private readonly int _type;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        protected FunctionDiagramItem(int type,string name, string pageId)
        {
            _name = name;
            _type = type;
            _pageID = pageId;
        }

        public string Name
        {
            get { return _name; }
        }
        public string PageId
        {
            get { return _pageID; }
        }
        public int Type
        {
            get { return _type; }
        }
    }
    /// <summary>
    /// 树形结构的叶子节点
    /// </summary>
    public class FunctionDiagramLeafItem : FunctionDiagramItem
    {
        private readonly UIElement _element;
        private string _id;//ID
        public FunctionDiagramLeafItem(string id, string name, string pageId, UIElement element)
            :
            base(0, name, pageId)
        {
            _id = id;
            _element = element;
        }
        public string Id
        {
            get { return _id; }
        }
        public UIElement Element
        {
            get { return _element; }
        }
    }
    /// <summary>
    /// 树形结构的分组
    /// </summary>
    public class FunctionDiagramGroup : FunctionDiagramItem
    {
        private readonly IList<FunctionDiagramItem> _collection;
        /// <summary>
        /// A group has no page of its own, so it passes an empty page id.
        /// </summary>
        public FunctionDiagramGroup(string name)
            :
            base(1, name,"")
        {
            _collection = new List<FunctionDiagramItem>();
        }
        public IList<FunctionDiagramItem> Collection
        {
            get { return _collection; }
        }
    }
}
