/*
 * Builds a tree of view-model items for a channel parameter panel. Groups hold leaves and nested
 * groups, and each leaf stands for one channel, identified by a module id and a channel index. A
 * "Remove" request arrives through an item's Command and a selection change through
 * OnSelectedItemChanged; each is first offered to the IChannelParameterControlInterop, whose false
 * return vetoes it. Only then is the item taken out of its parent group or handed to the
 * ControlParameterViewModel that owns the top level. Leaves read their module id and width through
 * the parent fixed at construction, and their look is derived from their selection flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IxvoDor.ViewModel
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public abstract class ParameterItemViewModel : ViewModelBase
    {
        #region ========== プロパティ ==========
        /// <summary>
        /// Names sent with change notifications. Each derived class declares its own nested class
        /// of the same name, so these constants are visible only in this class.
        /// </summary>
        private static class PropertyName
        {
            public const string Enabled = "Enabled";
            public const string Visible = "Visible";
        }

        private readonly string _name;          // 表示用の名前ストリング
        private readonly ViewModelBase _parent; // 親
        private ICommand _command;              // 情報表示用のコマンド
        private bool _enabled;                  // 利用時はtrue
        private bool _visible;                  // 表示設定
        /// <summary>
        /// May be null. The derived classes check for null first: a removal then goes ahead as if
        /// confirmed, and a selection change does nothing.
        /// </summary>
        private readonly Interface1.IChannelParameterControlInterop _interop;       //UI側との窓口
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Items start enabled and visible. The parent cannot change later, and it decides Width
        /// and, for leaves, ModuleId.
        /// </summary>
        protected ParameterItemViewModel(Interface1.IChannelParameterControlInterop interop, ViewModelBase parent, string name)
        {
            _interop = interop;
            _parent = parent;
            _name = name;
            _enabled = true;
            _visible = true;
        }
        #endregion

        #region フィールド
        /// <summary>
        ///  廃止予定 
        /// </summary>
        protected Interface1.IChannelParameterControlInterop Interop
        {
            get
            {
                return _interop;
            }
        }
        /// <summary>
        ///  モジュールのIDを表します。
        ///  例えば、モジュールインデックス(オペレータの親要素がモジュールViewModelのモジュールIDとなります)
        /// </summary>
        public abstract string ModuleId { get; }
        /// <summary>
        ///  利用可能を示す
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set
            {
                // Equal values return early, so bindings are notified only when the value really
                // changes; Visible follows the same rule.
                if (this._enabled == value)
                {
                    return;
                }
                this._enabled = value;
                this.OnPropertyChanged(PropertyName.Enabled);
            }
        }
        /// <summary>
        ///  表示を示す
        /// </summary>
        public bool Visible
        {
            get { return this._visible; }
            set
            {
                if (this._visible == value)
                {
                    return;
                }
                this._visible = value;
                this.OnPropertyChanged(PropertyName.Visible);
            }
        }
        /// <summary>
        ///  最大幅。親の幅を利用し、親がなければ固定値
        /// </summary>
        public int Width
        {
            get
            {
                // Width walks up the parent chain, because a group's Width asks its own parent in
                // turn. A leaf two groups deep therefore gets the MaximumItemWidth of the
                // ControlParameterViewModel at the top, or 200 if the chain ends without one.
                if (_parent is GroupParameterItemViewModel)
                {
                    return (_parent as GroupParameterItemViewModel).Width;
                }
                if (_parent is ControlParameterViewModel)
                {
                    return (_parent as ControlParameterViewModel).MaximumItemWidth;
                }
                return 200;
            }
        }
        public string Name
        {
            get { return this._name; }
        }

        public ViewModelBase Parent
        {
            get { return this._parent; }
        }
        /// <summary>
        /// UI側には公開しないコマンド
        /// </summary>
        public ICommand Command
        {
            get
            {
                // Created on the first read and then reused, so every binding gets the same
                // command object.
                if (this._command == null)
                {
                    this._command = new Utility.RelayCommand<string>(this.ExecuteCommand, null);
                }

                return this._command;
            }
        }
        /// <summary>
        /// リモージコマンド
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteCommand(string parameter)
        {
            // Only the "Remove" parameter does anything; any other string, including null, is
            // ignored.
            switch (parameter)
            {
                case "Remove":
                    RemoveItem();
                    break;
            }
        }
        /// <summary>
        /// アイテムを削除する
        /// </summary>
        protected abstract void RemoveItem();
        #endregion
    }



    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public class LeafParameterItemViewModel : ParameterItemViewModel
    {
        #region ========== プロパティ ==========
        /// <summary>
        /// Notification names for the look properties derived from the selection flag, plus State
        /// and TextColor.
        /// </summary>
        private static class PropertyName
        {
            public const string State = "State";
            public const string TextColor = "TextColor";
            public const string TextFontSize = "TextFontSize";
            public const string TextFontStyle = "TextFontStyle";

            public const string BorderThickness = "BorderThickness";
            public const string BorderColor = "BorderColor";
            public const string BackGroundColor = "BackGroundColor";
        }

        private Color _textColor;
        private bool _state;
        private bool _isSelected;
        private readonly string _channelIndex;
        private bool _closeButtonVisible = true;

        /// <summary>
        /// These fields let a leaf carry its own module id instead of reading it from its parent;
        /// see ModuleId. They start off, with empty strings.
        /// </summary>
        private bool _isPersistenceLeaf = false;
        private string _persistenceIndex = "";
        private string _persistenceModuleGuid = "";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// channelIndex identifies the leaf within its group tree for the find, state, colour and
        /// remove calls, and it never changes afterwards.
        /// </summary>
        public LeafParameterItemViewModel(Interface1.IChannelParameterControlInterop interop, ViewModelBase parent, string name, string channelIndex, bool closeButtonVisible)
            : base(interop, parent, name)
        {
            _channelIndex = channelIndex;
            _state = false;
            _textColor = Colors.Black;
            _isSelected = false;
            _closeButtonVisible = closeButtonVisible;
        }
        #endregion

        #region フィールド
        /// <summary>
        ///  選択されたときはborder太字で表示
        /// </summary>
        public int BorderThickness
        {
            get
            {
                // A selected leaf has a border thickness of 2 and an unselected one 0, so the
                // border colour below shows only while selected.
                if (_isSelected)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        ///  選択されたときはborder色を変更して表示
        /// </summary>
        public Color BorderColor
        {
            get
            {
                if (_isSelected)
                {
                    return Color.FromRgb(200, 200, 200);
                }
                else
                {
                    return Colors.White;
                }
            }
        }
        /// <summary>
        ///  選択されたときは背景色を変更して表示
        /// </summary>
        public Color BackGroundColor
        {
            get
            {
                if (_isSelected)
                {
                    // The dark grey selected background goes with the light yellow text that
                    // TextColor returns while selected.
                    return Color.FromRgb(70, 70, 70);
                }
                else
                {
                    return Colors.White;
                }
            }
        }
        /// <summary>
        ///  状態フラグ
        /// </summary>
        public bool State
        {
            get { return this._state; }
            set
            {
                if (this._state == value)
                {
                    return;
                }
                this._state = value;
                // Clearing the state resets the stored text colour to black through the TextColor
                // setter. That raises its own notification before the State notification; setting
                // the state to true leaves the colour as it is.
                if (!this._state)
                {
                    //falseの場合、文字色を元に戻す
                    this.TextColor = Colors.Black;
                }
                this.OnPropertyChanged(PropertyName.State);
            }
        }
        /// <summary>
        /// チャンネルINDEXは選択時の更新情報として利用するため、内部的に変更することはなく、getだけにしておく
        /// </summary>
        public string ChannelIndex
        {
            get { return this._channelIndex; }
        }
        /// <summary>
        ///   文字色
        /// </summary>
        public Color TextColor
        {
            get
            {
                // While selected, the getter ignores the stored colour and returns light yellow.
                // The setter still stores a new colour, so UpdateItemColor on a selected leaf
                // shows no change until IsSelected becomes false.
                if (_isSelected)
                {
                    return Color.FromRgb(255, 255, 128);
                }
                else
                {
                    return _textColor;
                }
            }
            set
            {
                if (this._textColor == value)
                {
                    return;
                }
                this._textColor = value;
                this.OnPropertyChanged(PropertyName.TextColor);
            }
        }
        /// <summary>
        ///  文字サイズ(選択状態に関わらず同じ)
        /// </summary>
        public int TextFontSize
        {
            get
            {
                if (_isSelected)
                {
                    return 12;
                }
                else
                {
                    return 12;
                }
            }
        }
        /// <summary>
        ///   文字スタイル(選択状態に関わらず同じ)
        /// </summary>
        public FontStyle TextFontStyle
        {
            get
            {
                if (_isSelected)
                {
                    return FontStyles.Normal;
                }
                else
                {
                    return FontStyles.Normal;
                }
            }
        }

        /// <summary>
        ///   trueの場合はプロパティ設定ウインドウに情報を表示
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // There is no equality check: every assignment, even of the same value, raises
                // notifications for all six look properties that depend on this flag.
                _isSelected = value;
                this.OnPropertyChanged(PropertyName.BorderThickness);
                this.OnPropertyChanged(PropertyName.BorderColor);
                this.OnPropertyChanged(PropertyName.BackGroundColor);
                this.OnPropertyChanged(PropertyName.TextColor);
                this.OnPropertyChanged(PropertyName.TextFontSize);
                this.OnPropertyChanged(PropertyName.TextFontStyle);
            }
        }
        /// <summary>
        ///  親情報から引っ張ってくる
        /// </summary>
        public override string ModuleId
        {
            get
            {
                // A persistence leaf returns its stored GUID string even when it has a group
                // parent. Otherwise the id comes from the parent group, or is "" when the parent
                // is not a group.
                if (_isPersistenceLeaf)
                {
                    return PersistenceModuleGuid;
                }
                GroupParameterItemViewModel parent = this.Parent as GroupParameterItemViewModel;
                if (parent != null)
                {
                    return parent.ModuleId;
                }
                return "";

            }
        }
        /// <summary>
        ///  閉じるボタンの表示
        /// </summary>
        public bool CloseButtonVisible
        {
            get
            {
                return _closeButtonVisible;
            }
            // The setter raises no change notification.
            set
            {
                _closeButtonVisible = value;
            }
        }

        /// <summary>
        ///    プロパティ表示ウインドウを開く
        /// </summary>
        public void OnSelectedItemChanged()
        {
            // With no interop nothing happens. When the interop returns false, the leaf sets
            // IsSelected back to false, which also resets its border, background and text colour.
            if (this.Interop != null)
            {
                if (this.Interop.OnActivatedItemChanged(this.ModuleId, this.ChannelIndex) == false)
                {
                    this.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// アイテムを削除する
        /// </summary>
        protected override void RemoveItem()
        {
            // A disabled leaf ignores a remove request without asking the interop.
            if (this.Enabled == false)
            {
                return;
            }
            bool confirmed = true;
            if (this.Interop != null)
            {
                // The interop is asked before anything changes, and a false return cancels the
                // removal.
                confirmed = this.Interop.OnRemove(this.ModuleId, this.ChannelIndex);
            }

            if (confirmed == false)
            {
                return;
            }

            // The parent group takes the leaf out of the tree and also tells the top-level
            // controller. A leaf whose parent is not a group is not removed from anything.
            GroupParameterItemViewModel parent = this.Parent as GroupParameterItemViewModel;
            if (parent != null)
            {
                parent.Remove(this.ChannelIndex);
            }
        }

        /// <summary>
        /// The three persistence properties are plain storage and raise no change notification.
        /// </summary>
        public bool IsPersistenceLeaf
        {
            get { return this._isPersistenceLeaf; }
            set { _isPersistenceLeaf = value; }
        }
        public string PersistenceModuleGuid
        {
            get { return this._persistenceModuleGuid; }
            set { _persistenceModuleGuid = value; }
        }
        public string PersistenceIndex
        {
            get { return _persistenceIndex; }
            set { _persistenceIndex = value; }
        }
        #endregion
    }



    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public class GroupParameterItemViewModel : ParameterItemViewModel
    {
        #region ========== プロパティ ==========
        private static class PropertyName
        {
            public const string State = "State";
        }

        /// <summary>
        /// Holds both leaves and nested groups. Leaf lookups search nested groups recursively, but
        /// group lookups look only at direct children.
        /// </summary>
        private readonly ObservableCollection<ParameterItemViewModel> _collection;
        private readonly string _moduleId;
        /// <summary>
        /// An empty group id marks a group that stands for a whole module; see RemoveItem.
        /// </summary>
        private readonly string _groupId;
        private bool _state;
        private bool _persistenceChannelGroup = false;
        #endregion

        #region コンストラクタ
        public GroupParameterItemViewModel(Interface1.IChannelParameterControlInterop interop, ViewModelBase parent, string moduleId, string name, string groupId)
            : base(interop, parent, name)
        {
            _moduleId = moduleId;
            _collection = new ObservableCollection<ParameterItemViewModel>();
            _groupId = groupId;
            // A group's State starts true, while a leaf's State starts false.
            _state = true;
        }
        #endregion

        #region フィールド
        public ObservableCollection<ParameterItemViewModel> Collection
        {
            get { return this._collection; }
        }
        public override string ModuleId
        {
            get
            {
                return _moduleId;
            }
        }
        public string GroupId
        {
            get { return this._groupId; }
        }
        public bool State
        {
            get { return this._state; }
            set
            {
                if (this._state == value)
                {
                    return;
                }
                this._state = value;
                this.OnPropertyChanged(PropertyName.State);
            }
        }
        public bool IsPersistenceChannelGroup
        {
            get { return this._persistenceChannelGroup; }
            set { this._persistenceChannelGroup = value; }
        }
        /// <summary>
        ///   親UI側にリクエストを送るRemoveグループ
        /// </summary>
        /// <param name="channelIndex"></param>
        public void Remove(string channelIndex)
        {
            // An unknown channelIndex leaves the collection unchanged and skips the controller
            // call.
            LeafParameterItemViewModel item = FindItemViewModel(channelIndex);
            if (item != null)
            {
                this.Collection.Remove(item);
            }
            //UI側のController
            ControlParameterViewModel parent = this.Parent as ControlParameterViewModel;
            // The controller is told only when this group sits directly under it and an item was
            // found.
            if (parent != null)
            {
                if (item != null) parent.RemoveItemViewModel(this, item);
            }
        }
        public void RemoveGroup(string groupId)
        {
            // Only direct child groups are matched. The found group's children are cleared before
            // it leaves this group's list.
            GroupParameterItemViewModel removeGroup = FindGroupItemViewModel(groupId);
            if (removeGroup != null)
            {
                removeGroup.Collection.Clear();
                this.Collection.Remove(removeGroup);
            }
            // Once this group is empty, it asks the controller to drop it, even when no group
            // matched groupId. If the parent is not the controller, nothing more happens.
            if (this.Collection.Count == 0)
            {
                ControlParameterViewModel parent = this.Parent as ControlParameterViewModel;
                if (parent != null)
                {
                    parent.RemoveItemViewModel(this);
                }
            }
        }
        protected override void RemoveItem()
        {
            if (this.Enabled == false)
            {
                return;
            }
            bool confirmed = true;
            if (this.Interop != null)
            {
                // A non-empty GroupId asks the interop through OnRemove, with the group id passed
                // in the channel index slot. An empty GroupId asks for the whole module through
                // OnRemoveModule(ModuleId).
                if (this.GroupId != "")
                {
                    confirmed = this.Interop.OnRemove(this.ModuleId, this.GroupId);
                }
                else
                {
                    confirmed = this.Interop.OnRemoveModule(this.ModuleId);
                }
            }

            if (confirmed == false)
            {
                return;
            }
            // The group is detached from whichever parent it has, a controller or an enclosing
            // group. The enclosing group's RemoveGroup may then drop itself from the controller
            // when it becomes empty, and this group's own children are cleared last.
            ControlParameterViewModel parentController = this.Parent as ControlParameterViewModel;
            if (parentController != null)
            {
                parentController.RemoveItemViewModel(this);
            }
            GroupParameterItemViewModel parentGroup = this.Parent as GroupParameterItemViewModel;
            if (parentGroup != null)
            {
                parentGroup.RemoveGroup(this.GroupId);
            }

            this.Collection.Clear();
        }
        public void UpdateItemState(string channelIndex, bool state)
        {
            // Unknown channel indexes are ignored, and leaves inside nested groups are found as
            // well.
            LeafParameterItemViewModel item = FindItemViewModel(channelIndex);
            if (item != null)
            {
                item.State = state;
            }
        }
        public void UpdateItemColor(string channelIndex, Color color)
        {
            LeafParameterItemViewModel item = FindItemViewModel(channelIndex);
            if (item != null)
            {
                item.TextColor = color;
            }
        }
        /// <summary>
        /// 指定したチャンネル番号のItemViewmodelを返す。なければnull
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        public LeafParameterItemViewModel FindItemViewModel(string channelIndex)
        {
            // This is a depth-first search in collection order, and the first leaf with a matching
            // index wins. For example, if a nested group before a direct leaf also holds index
            // "3", the nested leaf is returned and the later one never is.
            foreach (ParameterItemViewModel item in this._collection)
            {
                if (item is LeafParameterItemViewModel)
                {
                    LeafParameterItemViewModel itemViewModel = item as LeafParameterItemViewModel;
                    if (itemViewModel.ChannelIndex == channelIndex)
                    {
                        return itemViewModel;
                    }
                }
                else if (item is GroupParameterItemViewModel)
                {
                    LeafParameterItemViewModel itemViewModel = (item as GroupParameterItemViewModel).FindItemViewModel(channelIndex);
                    if (itemViewModel != null)
                    {
                        return itemViewModel;
                    }
                }
            }
            //見つからない場合はnull
            return null;
        }
        public GroupParameterItemViewModel FindGroupItemViewModel(string groupId)
        {
            // Unlike FindItemViewModel, this looks only at direct children, so a group nested two
            // levels down is not found.
            foreach (ParameterItemViewModel item in this._collection)
            {
                if (item is GroupParameterItemViewModel)
                {
                    GroupParameterItemViewModel groupViewModel = item as GroupParameterItemViewModel;
                    if (groupViewModel.GroupId == groupId)
                    {
                        return groupViewModel;
                    }
                }
            }
            //見つからない場合はnull
            return null;
        }
        #endregion
    }
}
