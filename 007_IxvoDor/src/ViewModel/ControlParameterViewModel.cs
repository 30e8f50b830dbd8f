/*
 * Holds the tree behind the channel-parameter control: module groups, bit and history sub-groups
 * and channel leaves, plus a record of which leaves are checked. Host calls add and remove
 * channels, insert each item in numeric-prefix order and recompute the widest leaf label so every
 * leaf can refresh its width. User checks go through OnItemChecked and OnItemUnChecked. These
 * enforce a limit of 60 recorded leaves, let the host refuse through the interop, record or drop
 * the leaf by module and channel index, and then push checked state up the parent chain. Group
 * checks cascade the same calls down the tree between DisableRelayout and EnableRelayout.
 */
namespace IxvoDor.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Linq;
    using System.Globalization;
    using System.Text;
    using System.Windows.Media;

    using IxvoDor.Interface1;
    using IxvoDor.Utility;
    using System.Collections;
    using System.Text.RegularExpressions;

    public class ControlParameterViewModel : ViewModelBase
    {
        /// <summary>
        /// The leaf currently highlighted; SetActiveItemViewModel and UpdateActiveItemViewModel
        /// clear its IsSelected before replacing it.
        /// </summary>
        private ParameterItemViewModel _selectedViewModel;
        /// <summary>
        /// Checked leaves keyed by module id, then channel index. The total count across all
        /// modules is what CanBeChecked compares with the limit. A module entry is removed as soon
        /// as its inner dictionary becomes empty.
        /// </summary>
        private readonly IDictionary<string, IDictionary<string, LeafParameterItemViewModel>> _selectedCollection;
        /// <summary>
        /// Top-level items; the code here adds only module groups to it.
        /// </summary>
        private readonly ObservableCollection<ParameterItemViewModel> _collection;
        private readonly IChannelParameterControlInterop _interop;

        private bool _visible;
        private bool _enabled = true;
        /// <summary>
        /// Used until the first add or remove recomputes it from the label widths.
        /// </summary>
        private int _maximumItemWidth = 200;

        private int _channelMode = 5;

        internal static class Constants
        {
            /// <summary>
            /// Highest number of recorded checked leaves; a further check is refused once the
            /// record already holds this many.
            /// </summary>
            public const int CanBeSelectedCount = 60;
        }

        public ControlParameterViewModel(IChannelParameterControlInterop channelParameterControlInterop)
        {
            this._selectedViewModel = null;
            this._collection = new ObservableCollection<ParameterItemViewModel>();
            this._selectedCollection = new Dictionary<string, IDictionary<string, LeafParameterItemViewModel>>();
            this._interop = channelParameterControlInterop;
        }

        public IList<string> ChannelModeCollection
        {
            get { return StaticData.ModeList; }
        }

        public int ChannelMode
        {
            get
            {
                return this._channelMode;
            }

            set
            {
                if (this._channelMode == value)
                {
                    return;
                }

                // The host hears of the new mode before the field changes and before bound views
                // are notified.
                if (this._interop != null)
                {
                    this._interop.OnChannelModeChanged(value);
                }

                this._channelMode = value;
                this.OnPropertyChanged("ChannelMode");
            }
        }

        public ObservableCollection<ParameterItemViewModel> Collection
        {
            get
            {
                return this._collection;
            }
        }

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                this._enabled = value;
                // The field is stored first because EnableItemControl reads it while pushing the
                // value to every group and leaf at any depth.
                EnableItemControl(this.Collection);
            }
        }

        public bool Visible
        {
            get
            {
                return this._visible;
            }

            set
            {
                this._visible = value;
                // Same order as Enabled: store, then push the value to every group and leaf.
                ShowItemControl(this.Collection);
            }
        }

        public int MaximumItemWidth
        {
            get
            {
                return this._maximumItemWidth;
            }
        }

        /// <summary>
        /// Depth-first maximum of GetTextWidth over all leaves below collection. Groups only
        /// contribute their children, and width stays as passed in when there are no leaves.
        /// </summary>
        private void GetMaximumItemWidth(ObservableCollection<ParameterItemViewModel> collection, ref int width)
        {
            foreach (var item in collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    var leafItem = item as LeafParameterItemViewModel;
                    var textWidth = this.GetTextWidth(leafItem.Name, leafItem.IsSelected);
                    if (textWidth > width)
                    {
                        width = textWidth;
                    }
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var groupItem = item as GroupParameterItemViewModel;
                    this.GetMaximumItemWidth(groupItem.Collection, ref width);
                }
            }
        }

        private void UpdateWidthChanged()
        {
            // Starting at -1 means a tree without leaves yields a maximum width of -1.
            int newMaximumItemWidth = -1;
            this.GetMaximumItemWidth(this._collection, ref newMaximumItemWidth);
            if (this._maximumItemWidth != newMaximumItemWidth)
            {
                this._maximumItemWidth = newMaximumItemWidth;
                // Leaves learn of a new width only through this Width notification. It is raised
                // on every leaf at any depth, and only when the maximum actually changed.
                this.UpdateWidthChanged(this._collection);
            }
        }

        private void UpdateWidthChanged(ObservableCollection<ParameterItemViewModel> collection)
        {
            foreach(var item in collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    (item as LeafParameterItemViewModel).OnPropertyChanged("Width");
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var groupItem = item as GroupParameterItemViewModel;
                    this.UpdateWidthChanged(groupItem.Collection);
                }
            }
        }

        private int GetTextWidth(string text, bool isSelected)
        {
            // Selected labels are measured at 14 instead of 12, so the highlighted leaf counts as
            // wider.
            double fontSize = 12;
            if (isSelected == true)
            {
                fontSize = 14;
            }

            FormattedText fText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("simsun"),
                fontSize,
                Brushes.Black
                );
            // The measured width is truncated and padded by 15; a label measuring 87.6 gives 102.
            return (int)fText.Width + 15;
        }

        private void EnableItemControl(ObservableCollection<ParameterItemViewModel> collection)
        {
            foreach (var item in collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    (item as LeafParameterItemViewModel).Enabled = this._enabled;
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var groupItem = item as GroupParameterItemViewModel;
                    groupItem.Enabled = this._enabled;
                    EnableItemControl(groupItem.Collection);
                }
            }
        }

        private void ShowItemControl(ObservableCollection<ParameterItemViewModel> collection)
        {
            foreach (var item in collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    (item as LeafParameterItemViewModel).Visible = this._visible;
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var groupItem = item as GroupParameterItemViewModel;
                    groupItem.Visible = this._visible;
                    ShowItemControl(groupItem.Collection);
                }
            }
        }

        public void SetActiveItemViewModel(string moduleId, string channelIndex)
        {
            // Clears the previous highlight first. The new leaf is then found through the module
            // group's FindItemViewModel; with no module group or no match, nothing ends up
            // highlighted.
            if (this._selectedViewModel != null)
            {
                var selectedItem = this._selectedViewModel as LeafParameterItemViewModel;
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = false;
                }
            }

            var groupItem = this.FindGroupItemViewModel(moduleId);
            if (groupItem != null)
            {
                var leafItem = groupItem.FindItemViewModel(channelIndex);
                if (leafItem != null)
                {
                    leafItem.IsSelected = true;
                    this._selectedViewModel = leafItem;
                }
            }
        }

        public void UpdateActiveItemViewModel(LeafParameterItemViewModel leafItemViewModel)
        {
            if (leafItemViewModel != null)
            {
                // A null argument or the leaf that is already active changes nothing; otherwise
                // the old highlight is cleared and the new leaf is recorded.
                if (this._selectedViewModel != leafItemViewModel)
                {
                    var selectedItem = this._selectedViewModel as LeafParameterItemViewModel;
                    if (leafItemViewModel == selectedItem)
                    {
                        leafItemViewModel.IsSelected = true;
                        return;
                    }

                    if (selectedItem != null)
                    {
                        selectedItem.IsSelected = false;
                    }

                    leafItemViewModel.IsSelected = true;
                    this._selectedViewModel = leafItemViewModel;
                }
            }
        }

        public void AddItemViewModel(string moduleId, string channelIndex, string moduleName, string channelName)
        {
            // Routes by the text of channelIndex. An index containing "_BIT" goes to a bit
            // sub-group; one containing "_Persistence" but no "_BIT" goes to a history sub-group.
            // Any other index becomes a leaf directly under the module group, which is created on
            // first use.
            if (channelIndex.Contains("_BIT"))
            {
                this.AddBitItemViewModel(moduleId, channelIndex, moduleName, channelName);
            }
            else if (channelIndex.Contains("_Persistence"))
            {
                this.AddPersistenceItemViewModel(moduleId, channelIndex, moduleName, channelName);
            }
            else
            {
                var groupItem = this.FindGroupItemViewModel(moduleId);
                if (groupItem == null)
                {
                    groupItem = new GroupParameterItemViewModel(this._interop, this, moduleId, moduleName, "");
                    this.AddItemByNo(this.Collection, groupItem);
                }

                var leafItem = new LeafParameterItemViewModel(this._interop, groupItem, channelName, channelIndex, true);
                // Leaves are inserted in numeric-prefix order among the group's items, and the
                // width is recomputed afterwards.
                this.AddItemByNo(groupItem.Collection, leafItem);

                this.UpdateWidthChanged();
            }
        }

        private void AddBitItemViewModel(string moduleId, string channelIndex, string moduleName, string channelName)
        {
            var groupItem = this.FindGroupItemViewModel(moduleId);
            if (groupItem == null)
            {
                groupItem = new GroupParameterItemViewModel(this._interop, this, moduleId, moduleName, "");
                this.AddItemByNo(this.Collection, groupItem);
            }

            // Splitting "3_BIT5" gives "3" and "5". The sub-group with group id "3" under the
            // module is reused or created and named by the host for the full index. The leaf is
            // named "5:" plus the channel name so it sorts by bit number. Any other number of
            // parts adds no leaf, though the module group may already have been created.
            var channelIndices = Regex.Split(channelIndex, "_BIT");
            if (channelIndices.Length == 2)
            {
                var groupBitItem = this.FindGroupItemInModule(moduleId, channelIndices[0]);
                if (groupBitItem == null)
                {
                    var groupBitName = this._interop.OnGetChannelName(moduleId, channelIndex);
                    groupBitItem = new GroupParameterItemViewModel(this._interop, groupItem, moduleId, groupBitName, channelIndices[0]);
                    this.AddItemByNo(groupItem.Collection, groupBitItem);
                }

                channelName = channelIndices[1] + ":" + channelName;
                LeafParameterItemViewModel leafItem = new LeafParameterItemViewModel(this._interop, groupBitItem, channelName, channelIndex, false);
                this.AddItemByNo(groupBitItem.Collection, leafItem);
            }

            this.UpdateWidthChanged();
        }
                    
        private void AddPersistenceItemViewModel(string moduleId, string channelIndex, string moduleName, string channelName)
        {
            // History sub-groups always go under the first top-level group, whatever moduleId is.
            // moduleId only names that group when none exists yet, and is kept on the leaf as
            // PersistenceModuleGuid.
            var groupItem = this.FindFirstGroupItemViewModel();
            if (groupItem == null)
            {
                groupItem = new GroupParameterItemViewModel(this._interop, this, moduleId, moduleName, "");
                this.AddItemByNo(this.Collection, groupItem);
            }

            var groupModuleId = groupItem.ModuleId;
            // Splitting "7_Persistence2" gives "7" and "2": the sub-group id is "7" and the leaf
            // is named "History:2". A suffix of "0" gives the name "Current" instead.
            var channelIndices = Regex.Split(channelIndex, "_Persistence");
            if (channelIndices.Length == 2)
            {
                var groupPersistenceItem = this.FindGroupItemInModule(groupModuleId, channelIndices[0]);
                if (groupPersistenceItem == null)
                {
                    var groupPersistenceName = this._interop.OnGetChannelName(groupModuleId, channelIndex);
                    groupPersistenceItem = new GroupParameterItemViewModel(this._interop, groupItem, groupModuleId, groupPersistenceName, channelIndices[0]);
                    groupPersistenceItem.IsPersistenceChannelGroup = true;
                    this.AddItemByNo(groupItem.Collection, groupPersistenceItem);
                }

                channelName = "History:" + channelIndices[1];
                if (channelIndices[1].Equals("0"))
                {
                    channelName = "Current";
                }
                // The leaf's channel index is the part before the suffix, so every history leaf of
                // one sub-group shares it; PersistenceIndex tells them apart.
                LeafParameterItemViewModel leafItem = new LeafParameterItemViewModel(this._interop, groupPersistenceItem, channelName, channelIndices[0], false);
                leafItem.IsPersistenceLeaf = true;
                leafItem.PersistenceModuleGuid = moduleId;
                leafItem.PersistenceIndex = channelIndices[1];
                // Suffixes 0 and 1 start checked, matching the control's seeded list. State is set
                // directly, so nothing is recorded or sent to the host here. A suffix that is not
                // an integer makes int.Parse throw.
                if (int.Parse(channelIndices[1]) <= 1)
                {
                    leafItem.State = true;
                }
                this.AddItemByNo(groupPersistenceItem.Collection, leafItem);
            }

            this.UpdateWidthChanged();
        }


        /// <summary>
        /// Inserts item before the first entry with a larger numeric prefix, or with an equal
        /// prefix and a name that compares greater, so a list kept this way stays sorted. Inserting
        /// "3:c" into "2:a", "10:b" stops at index 1. Names with no number before ':' get -1 and
        /// come first, so "Current" precedes "History:2", and "History:10" sorts before "History:2"
        /// by text.
        /// </summary>
        private void AddItemByNo(ObservableCollection<ParameterItemViewModel> list, ParameterItemViewModel item)
        {
            var counter = -1;
            var number = this.GetNumericPrefix(item.Name);
            while (++counter < list.Count)
            {
                var num = this.GetNumericPrefix(list[counter].Name);
                if (number < num || (number == num && item.Name.CompareTo(list[counter].Name) < 0))
                {
                    break;
                }
            }

            list.Insert(counter, item);
        }

        /// <summary>
        /// Parses the text before the first ':' as an integer, or the whole name when it has no
        /// ':'; returns -1 when that text is not an integer.
        /// </summary>
        private int GetNumericPrefix(string name)
        {
            var prefix = name.Split(':').FirstOrDefault();
            int number;
            if (int.TryParse(prefix, out number))
            {
                return number;
            }

            return -1;
        }

        public void RemoveItemViewModel(string moduleId, string channelIndex)
        {
            var groupItem = this.FindGroupItemViewModel(moduleId);
            if (groupItem != null)
            {
                // A bit index removes the whole bit sub-group, not just that bit; a history index
                // removes its leaf from its history sub-group, and the sub-group once empty.
                var channelIndices = Regex.Split(channelIndex, "_BIT");
                var persistenceIndices = Regex.Split(channelIndex, "_Persistence");
                if (channelIndices.Length == 2)
                {
                    groupItem.RemoveGroup(channelIndices[0]);
                }
                else if (persistenceIndices.Length == 2 && groupItem.FindGroupItemViewModel(persistenceIndices[0]) != null)
                {
                    var persistenceGroup = groupItem.FindGroupItemViewModel(persistenceIndices[0]);
                    persistenceGroup.Collection.Remove(persistenceGroup.Collection.OfType<LeafParameterItemViewModel>().FirstOrDefault(leaf => leaf.PersistenceIndex == persistenceIndices[1]));
                    if (persistenceGroup.Collection.Count == 0)
                    {
                        groupItem.RemoveGroup(persistenceIndices[0]);
                    }
                }
                else
                {
                    groupItem.Remove(channelIndex);
                }

                // The module group goes once nothing is left under it.
                if (groupItem.Collection.Count <= 0)
                {
                    this.Collection.Remove(groupItem);
                }
            }

            // The record is cleaned up even when no module group was found.
            if (this._selectedCollection.ContainsKey(moduleId))
            {
                IDictionary<string, LeafParameterItemViewModel> itemDict = this._selectedCollection[moduleId];

                if (itemDict.ContainsKey(channelIndex))
                {
                    itemDict.Remove(channelIndex);
                }

                if (itemDict.Count <= 0)
                {
                    this._selectedCollection.Remove(moduleId);
                }
            }

            this.UpdateWidthChanged();
        }

        public void RemoveItemViewModel(GroupParameterItemViewModel groupItemViewModel, LeafParameterItemViewModel leafParameterItemViewModel)
        {
            // Removes the module group only if it has no items left, then drops the leaf's record;
            // the leaf is read only when its module has records.
            if (groupItemViewModel != null)
            {
                var moduleId = groupItemViewModel.ModuleId;
                if (groupItemViewModel.Collection.Count <= 0)
                {
                    this.Collection.Remove(groupItemViewModel);
                }

                if (this._selectedCollection.ContainsKey(moduleId))
                {
                    IDictionary<string, LeafParameterItemViewModel> itemDict = this._selectedCollection[moduleId];
                    var channelIndex = leafParameterItemViewModel.ChannelIndex;
                    if (itemDict.ContainsKey(channelIndex))
                    {
                        itemDict.Remove(channelIndex);
                    }

                    if (itemDict.Count <= 0)
                    {
                        this._selectedCollection.Remove(moduleId);
                    }
                }
            }

            this.UpdateWidthChanged();
        }

        public void RemoveItemViewModel(GroupParameterItemViewModel groupItemViewModel)
        {
            // Removes the whole module group together with every record for that module.
            if (groupItemViewModel != null)
            {
                var moduleId = groupItemViewModel.ModuleId;
                this.Collection.Remove(groupItemViewModel);
                if (this._selectedCollection.ContainsKey(moduleId))
                {
                    this._selectedCollection[moduleId].Clear();
                    this._selectedCollection.Remove(moduleId);
                }
            }

            this.UpdateWidthChanged();
        }

        /// <summary>
        /// Empties the record and the tree; no interop call is made.
        /// </summary>
        public void Release()
        {
            this._selectedCollection.Clear();
            this.Collection.Clear();
        }

        public void UpdateItemState(string moduleId, string channelIndex, bool state)
        {
            // Applies a state set by the host, so there is no limit check and no OnSelect or
            // OnUnSelect call. True adds or overwrites the record with what the group's lookup
            // returns; false drops the record and any module entry left empty. Parent states are
            // not recalculated here.
            var groupItem = this.FindGroupItemViewModel(moduleId);
            if (groupItem != null)
            {
                groupItem.UpdateItemState(channelIndex, state);
                LeafParameterItemViewModel selectedItem = groupItem.FindItemViewModel(channelIndex);
                if (state)
                {
                    if (!this._selectedCollection.ContainsKey(moduleId))
                    {
                        this._selectedCollection[moduleId] = new Dictionary<string, LeafParameterItemViewModel>();
                    }

                    this._selectedCollection[moduleId][channelIndex] = selectedItem;
                }
                else
                {
                    if (this._selectedCollection.ContainsKey(moduleId))
                    {
                        var itemDict = this._selectedCollection[moduleId];
                        if (itemDict.ContainsKey(channelIndex))
                        {
                            itemDict.Remove(channelIndex);
                        }

                        if (itemDict.Count <= 0)
                        {
                            this._selectedCollection.Remove(moduleId);
                        }
                    }
                }
            }
        }

        public void UpdateItemColor(string moduleId, string channelIndex, Color color)
        {
            var groupItem = this.FindGroupItemViewModel(moduleId);
            if (groupItem != null)
            {
                groupItem.UpdateItemColor(channelIndex, color);
            }
        }

        public void OnItemDblClick(LeafParameterItemViewModel itemViewModel)
        {
            // Double-click only checks: a null or already checked leaf is ignored, so a double
            // click never unchecks.
            if (itemViewModel == null)
            {
                return;
            }

            if (itemViewModel.State)
            {
                return;
            }

            this.OnItemChecked(itemViewModel);
        }

        public void OnItemChecked(LeafParameterItemViewModel itemViewModel)
        {
            if (itemViewModel == null)
            {
                return;
            }

            string moduleId = itemViewModel.ModuleId;
            string channelIndex = itemViewModel.ChannelIndex;

            // The limit is tested first, then the host may refuse through OnSelect, and only after
            // that is State set and the leaf recorded. A refused leaf is therefore left unchecked
            // and unrecorded. With 59 records a check succeeds and makes 60; the next one shows
            // the limit message instead.
            if (this.CanBeChecked(itemViewModel) == true)
            {
                if (this._interop != null)
                {
                    if (!this._interop.OnSelect(moduleId, channelIndex))
                    {
                        if (itemViewModel.State)
                        {
                            itemViewModel.State = false;
                        }

                        return;
                    }
                }
                itemViewModel.State = true;
            }
            else
            {
                if (itemViewModel.State)
                {
                    itemViewModel.State = false;
                }
                return;
            }

            IDictionary<string, LeafParameterItemViewModel> itemDict;
            if (!this._selectedCollection.ContainsKey(moduleId))
            {
                this._selectedCollection[moduleId] = new Dictionary<string, LeafParameterItemViewModel>();
            }

            itemDict = this._selectedCollection[moduleId];
            // An index already recorded keeps its first entry.
            if (!itemDict.ContainsKey(channelIndex))
            {
                itemDict[channelIndex] = itemViewModel;
            }

            // A successful check can turn on every ancestor group.
            this.UpdateParentItemState(itemViewModel);
        }

        public void OnItemUnChecked(LeafParameterItemViewModel itemViewModel)
        {
            if (itemViewModel == null)
            {
                return;
            }

            string moduleId = itemViewModel.ModuleId;
            string channelIndex = itemViewModel.ChannelIndex;

            if (this._interop != null)
            {
                // When the host refuses, the record and parent states stay as they were and the
                // leaf goes back to checked.
                if (!this._interop.OnUnSelect(moduleId, channelIndex))
                {
                    itemViewModel.State = true;
                    return;
                }
            }

            if (this._selectedCollection.ContainsKey(moduleId))
            {
                var itemDict = this._selectedCollection[moduleId];
                if (itemDict != null)
                {
                    if (itemDict.ContainsKey(channelIndex))
                    {
                        itemDict.Remove(channelIndex);
                    }

                    if (itemDict.Count <= 0)
                    {
                        this._selectedCollection.Remove(moduleId);
                    }
                }
            }

            this.UpdateParentItemState(itemViewModel);
        }

        /// <summary>
        /// Cascades a check down the group. Each unchecked leaf gets State set before OnItemChecked
        /// so a refused leaf can be reset. Each sub-group is marked checked and recursed into,
        /// history sub-groups included, so every history leaf is checked whatever the control's
        /// list holds. Once the limit is reached, each further leaf shows its own message box.
        /// </summary>
        public void OnGroupItemChecked(GroupParameterItemViewModel groupViewModel)
        {
            if (groupViewModel == null)
            {
                return;
            }

            // This pair brackets the whole cascade, and each recursion into a sub-group brackets
            // its own part again.
            this.DisableRelayout();

            foreach (var item in groupViewModel.Collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    var leafItem = item as LeafParameterItemViewModel;
                    if (!leafItem.State)
                    {
                        leafItem.State = true;
                        this.OnItemChecked(leafItem);
                    }
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var subGroupItem = item as GroupParameterItemViewModel;
                    if (subGroupItem.State == false)
                    {
                        subGroupItem.State = true;
                    }
                    this.OnGroupItemChecked(subGroupItem);
                }
            }

            // Runs after all children are done, so ancestors see the final state of this group.
            this.UpdateParentItemState(groupViewModel);

            this.EnableRelayout();
        }

        /// <summary>
        /// Same cascade as the one-argument overload, whose version also handles the sub-groups,
        /// but this group's ancestors are not updated at the end.
        /// </summary>
        public void OnGroupItemChecked(GroupParameterItemViewModel groupViewModel, ArrayList selectedPersistenceChannel)
        {
            if (groupViewModel == null)
            {
                return;
            }

            this.DisableRelayout();

            foreach (var item in groupViewModel.Collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    var leafItem = item as LeafParameterItemViewModel;
                    if (!leafItem.State)
                    {
                        leafItem.State = true;
                        this.OnItemChecked(leafItem);
                    }
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var subGroupItem = item as GroupParameterItemViewModel;
                    if (subGroupItem.State == false)
                    {
                        subGroupItem.State = true;
                    }
                    this.OnGroupItemChecked(subGroupItem);
                }
            }
            this.EnableRelayout();
        }

        /// <summary>
        /// Mirror of OnGroupItemChecked. Each checked leaf is unchecked through OnItemUnChecked,
        /// where the host may turn it back on, and every sub-group is marked unchecked and recursed
        /// into.
        /// </summary>
        public void OnGroupItemUnChecked(GroupParameterItemViewModel groupViewModel)
        {
            if (groupViewModel == null)
            {
                return;
            }

            this.DisableRelayout();

            foreach (var item in groupViewModel.Collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    var leafItem = item as LeafParameterItemViewModel;
                    if (leafItem.State)
                    {
                        leafItem.State = false;
                        this.OnItemUnChecked(leafItem);
                    }
                }
                else if (item is GroupParameterItemViewModel)
                {
                    var subGroupItem = item as GroupParameterItemViewModel;
                    if (subGroupItem.State == true)
                    {
                        subGroupItem.State = false;
                    }
                    this.OnGroupItemUnChecked(subGroupItem);
                }
            }

            this.UpdateParentItemState(groupViewModel);

            this.EnableRelayout();
        }

        /// <summary>
        /// Walks up from currentItem. A checked item turns its parent on; an unchecked one turns
        /// the parent off only if none of the parent's direct children is checked. With leaf A
        /// checked and B just unchecked, the scan finds A and the parent stays on. The walk ends at
        /// the first parent that is not a group.
        /// </summary>
        public void UpdateParentItemState(ParameterItemViewModel currentItem)
        {
            if (currentItem == null || currentItem.Parent == null)
            {
                return;
            }

            var parentItem = currentItem.Parent as GroupParameterItemViewModel;
            if (parentItem != null)
            {
                var currentLeafItem = currentItem as LeafParameterItemViewModel;
                var currentGroupItem = currentItem as GroupParameterItemViewModel;
                if (currentLeafItem != null && currentLeafItem.State)
                {
                    parentItem.State = true;
                }
                else if (currentGroupItem != null && currentGroupItem.State)
                {
                    parentItem.State = true;
                }
                else
                {
                    var noneChecked = true;
                    foreach (var item in parentItem.Collection)
                    {
                        var leafItem = item as LeafParameterItemViewModel;
                        if (leafItem != null && leafItem.State)
                        {
                            noneChecked = false;
                            break;
                        }
                        var groupItem = item as GroupParameterItemViewModel;
                        if (groupItem != null && groupItem.State)
                        {
                            noneChecked = false;
                            break;
                        }
                    }

                    if (noneChecked)
                    {
                        parentItem.State = false;
                    }
                }

                this.UpdateParentItemState(parentItem);
            }
        }

        private void DisableRelayout()
        {
            if (this._interop != null)
            {
                this._interop.DisableRelayout();
            }
        }

        private void EnableRelayout()
        {
            if (this._interop != null)
            {
                this._interop.EnableRelayout();
            }
        }

        /// <summary>
        /// Searches only top-level items; the first group with the matching module id wins.
        /// </summary>
        private GroupParameterItemViewModel FindGroupItemViewModel(string moduleId)
        {
            foreach (var item in this._collection)
            {
                if (item is GroupParameterItemViewModel)
                {
                    var groupItem = item as GroupParameterItemViewModel;
                    if (groupItem.ModuleId == moduleId)
                    {
                        return groupItem;
                    }
                }
            }
            return null;
        }

        private GroupParameterItemViewModel FindFirstGroupItemViewModel()
        {
            foreach (var item in this._collection)
            {
                if (item is GroupParameterItemViewModel)
                {
                    return item as GroupParameterItemViewModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only one level below the module group and returns the first direct child group
        /// with the given group id.
        /// </summary>
        private GroupParameterItemViewModel FindGroupItemInModule(string moduleId, string groupId)
        {
            foreach (var item in this._collection)
            {
                if (item is GroupParameterItemViewModel)
                {
                    GroupParameterItemViewModel groupItem = item as GroupParameterItemViewModel;
                    if (groupItem.ModuleId == moduleId)
                    {
                        foreach (ParameterItemViewModel itemIn in groupItem.Collection)
                        {
                            if (itemIn is GroupParameterItemViewModel)
                            {
                                var childGroupItem = itemIn as GroupParameterItemViewModel;
                                if (childGroupItem.GroupId == groupId)
                                {
                                    return childGroupItem;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        private bool CanBeChecked(LeafParameterItemViewModel itemViewModel)
        {
            // On refusal the limit message is shown and the leaf unchecked before false is
            // returned.
            if (CanBeChecked() == false)
            {
                MessageBox.Show(ConstructMessage());
                itemViewModel.State = false;
                return false;
            }

            return true;
        }

        private bool CanBeChecked()
        {
            // Counts records across all modules. The test runs before the new leaf is recorded, so
            // through OnItemChecked the record stops at the limit.
            var selectCount = 0;
            foreach (var entry in this._selectedCollection)
            {
                IDictionary<string, LeafParameterItemViewModel> itemDict = entry.Value;
                if (itemDict != null)
                {
                    selectCount += itemDict.Count;
                }
            }

            return selectCount < Constants.CanBeSelectedCount;
        }

        private string ConstructMessage()
        {
            StringBuilder message = new StringBuilder();
            message.Append("If add new channel");
            // The message states the limit taken from CanBeSelectedCount.
            message.AppendLine(String.Format("will be out of the maximum channel count:{0}", Constants.CanBeSelectedCount));
            return message.ToString();
        }

        /// <summary>
        /// Makes every checked history sub-group match the list: leaves whose index is listed are
        /// checked, others unchecked, each through the interop; unchecked groups and bit groups are
        /// left untouched.
        /// </summary>
        public void UpdatePersistenceGroup(ArrayList selectedPersistenceChannel)
        {
            foreach (var item in this._collection)
            {
                if (item is GroupParameterItemViewModel)
                {
                    foreach (var subitem in (item as GroupParameterItemViewModel).Collection)
                    {
                        if (subitem is GroupParameterItemViewModel)
                        {
                            var groupItem = subitem as GroupParameterItemViewModel;
                            // Only direct child groups of top-level groups are examined, and only
                            // those both checked and marked as history are changed.
                            if (groupItem.State && groupItem.IsPersistenceChannelGroup)
                            {
                                foreach (var child in groupItem.Collection)
                                {
                                    if (child is LeafParameterItemViewModel)
                                    {
                                        var leafItem = child as LeafParameterItemViewModel;
                                        // IndexOf compares strings by value. With the list "0",
                                        // "1", "3", leaves for 0, 1 and 3 are checked and the leaf
                                        // for 2 is unchecked.
                                        if (selectedPersistenceChannel.IndexOf(leafItem.PersistenceIndex) != -1)
                                        {
                                            if (!leafItem.State)
                                            {
                                                // State is set before the call so that a refusal by
                                                // the limit or the host can reset it, and the leaf
                                                // then stays unchecked despite being listed.
                                                leafItem.State = true;
                                                this.OnItemChecked(leafItem);
                                            }
                                        }
                                        else
                                        {
                                            if (leafItem.State)
                                            {
                                                // Likewise set first; a host refusal in
                                                // OnItemUnChecked turns the leaf back on.
                                                leafItem.State = false;
                                                this.OnItemUnChecked(leafItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
