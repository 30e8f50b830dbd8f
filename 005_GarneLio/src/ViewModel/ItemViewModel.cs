/*
 * Wraps the model's item tree in view models for a tree view: the abstract base keeps the display
 * name and the parent view model, a leaf adds the name of the group it refers to, and a group
 * builds child view models for its model children. Construction is recursive, since each
 * GroupViewModel creates nested GroupViewModels with itself as parent, so one constructor call
 * builds the whole subtree.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GarneLio.Model;

namespace GarneLio.ViewModel
{
    public abstract class ItemViewModel : ViewModelBase
    {
        private readonly string _name;

        readonly ViewModelBase _parent;

        /// <summary>
        /// A null item returns before anything is set, leaving both Name and Parent null.
        /// </summary>
        protected ItemViewModel(ViewModelBase parent, Item item)
        {
            if (item == null)
            {
                return;
            }
            _parent = parent;
            _name = item.Name;
        }

        protected ViewModelBase Parent
        {
            get { return _parent; }
        }

        public string Name
        {
            get { return _name; }
        }
    }

    public class LeafViewModel : ItemViewModel
    {
        private string _groupName;

        public LeafViewModel(ViewModelBase parent, LeafItem leafItem)
            : base(parent, leafItem)
        {
            if (leafItem == null)
            {
                return;
            }
            // GroupName is later used to look up the variable group for this leaf and to match a
            // value's prefix in the window's tree search.
            _groupName = leafItem.GroupName;
        }

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }
    }

    public class GroupViewModel : ItemViewModel
    {
        private readonly ObservableCollection<ItemViewModel> _collection;

        public GroupViewModel(ViewModelBase parent, GroupItem groupItem)
            : base(parent, groupItem)
        {
            if (groupItem == null)
            {
                return;
            }
            // With a null groupItem the collection is never created, so Collection returns null
            // rather than an empty list.
            _collection = new ObservableCollection<ItemViewModel>();
            foreach (var item in groupItem.Collection)
            {
                UpdateItem(_collection, item);
            }
        }

        public ObservableCollection<ItemViewModel> Collection
        {
            get { return _collection; }
        }

        private void UpdateItem(ObservableCollection<ItemViewModel> collection, Item item)
        {
            if (item == null || collection == null)
            {
                return;
            }
            if (item is LeafItem)
            {
                var leafItem = item as LeafItem;
                var leafViewModel = new LeafViewModel(this, leafItem);
                collection.Add(leafViewModel);
            }
            else if (item is GroupItem)
            {
                var groupItem = item as GroupItem;
                var groupViewModel = new GroupViewModel(this, groupItem);
                collection.Add(groupViewModel);
            }
        }
    }
}
