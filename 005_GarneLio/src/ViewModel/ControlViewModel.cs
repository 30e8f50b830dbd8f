/*
 * Holds the two observable collections a window binds to: a tree of item view models rebuilt from
 * an ExternGroupInfo, and a flat list of variable rows rebuilt from a CGroupVarInfo. Each public
 * update clears its collection and refills it from the given info, so the bound controls see the
 * old entries removed and the new ones added. A null info returns before clearing and leaves the
 * current contents shown.
 */
using System.Collections.ObjectModel;
using GarneLio.Model;
using ObsaTix.Model;

namespace GarneLio.ViewModel
{
    public class ControlViewModel : ViewModelBase
    {
        private readonly ObservableCollection<ItemViewModel> _collection;
        private readonly ObservableCollection<ListItemViewModel> _listCollection;

        public ControlViewModel()
        {
            _collection = new ObservableCollection<ItemViewModel>();
            _listCollection = new ObservableCollection<ListItemViewModel>();
        }

        public ObservableCollection<ListItemViewModel> ListCollection
        {
            get { return _listCollection; }
        }

        public ObservableCollection<ItemViewModel> Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Only top-level items are added here; each GroupViewModel builds its own children in its
        /// constructor, so the whole tree exists once this returns.
        /// </summary>
        public void UpdateViewModel(ExternGroupInfo externGroupInfo)
        {
            if (externGroupInfo == null)
            {
                return;
            }
            Collection.Clear();
            foreach (var item in externGroupInfo.Collection)
            {
                UpdateItemViewModel(Collection, item);
            }
        }

        /// <summary>
        /// Maps a model item to its view model by runtime type; null items and items that are
        /// neither LeafItem nor GroupItem add nothing.
        /// </summary>
        private void UpdateItemViewModel(ObservableCollection<ItemViewModel> collection, Item item)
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

        public void UpdateLisViewModel(CGroupVarInfo groupVarInfo)
        {
            if (groupVarInfo == null)
            {
                return;
            }
            ListCollection.Clear();
            foreach (var varObj in groupVarInfo.Collection)
            {
                UpdateItemListViewModel(ListCollection, varObj);
            }
        }

        /// <summary>
        /// Each row keeps the variable's ID and shows its Comment as the Name; rows start
        /// unchecked.
        /// </summary>
        private void UpdateItemListViewModel(ObservableCollection<ListItemViewModel> collection, VarObj item)
        {
            if (item == null || collection == null)
            {
                return;
            }
            var id = item.ID;
            var name = item.Comment;
            var listItemViewModel = new ListItemViewModel(id, name);
            ListCollection.Add(listItemViewModel); 
        }
    }
}
