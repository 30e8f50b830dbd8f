/*
 * Models a tree of named items: LeafItem records the name of its group, GroupItem holds child
 * items, and ExternGroupInfo is the root list. MainViewModel.GetExternGroupInfo casts a function
 * parameter to this root type.
 */
using System.Collections.Generic;
using System.Windows;

namespace GarneLio.Model
{
    public class Item
    {
        private string _name;
        public Item()
        {
            _name = "";
        }
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
    }
    public class LeafItem : Item
    {
        private string _groupName;
        public LeafItem()
        {
            _groupName = "";
        }
        public string GroupName
        {
            set { _groupName = value; }
            get { return _groupName; }
        }
    }
    public class GroupItem : Item
    {
        /// <summary>
        /// Created once and readonly, so callers fill the list through Collection but cannot
        /// replace it.
        /// </summary>
        private readonly IList<Item> _collection;
        public GroupItem()
        {
            _collection = new List<Item>();
        }
        public IList<Item> Collection
        {
            get { return _collection; }
        }
    }
    public class ExternGroupInfo
    {
        private readonly IList<Item> _collection;
        public ExternGroupInfo()
        {
            _collection = new List<Item>();
        }
        public IList<Item> Collection
        {
            get { return _collection; }
        }
    }
}
