/*
 * Hosts the channel-parameter tree and passes host calls and user clicks to a
 * ControlParameterViewModel. That view model is built around the same interop object and also
 * becomes the DataContext. The public methods forward host requests to the view model: adding and
 * removing channels, state, colour, enabling, showing and active item. The mouse and click
 * handlers turn leaf and group check boxes and double clicks into view-model checks and unchecks.
 * The control also keeps its own list of history indices and, after each change to it, asks the
 * view model to apply the list to every checked history sub-group.
 */
using System.Collections.Generic;

namespace IxvoDor
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using IxvoDor.Interface1;
    using System.Collections;
    using System.Windows.Input;
    using IxvoDor.ViewModel;

    /// <summary>
    /// Interaction logic for EvbevioChannelParameterControl.xaml
    /// </summary>
    public partial class EvbevioChannelParameterControl
    {
        /// <summary>
        /// Created once in the constructor; every public method and handler reaches the tree
        /// through it.
        /// </summary>
        private readonly ControlParameterViewModel _viewModel;

        /// <summary>
        /// History indices as strings such as "0" or "3". Checked history sub-groups should show
        /// exactly these leaves checked. The list is seeded with "0" and "1" to match the leaves
        /// the view model starts checked. It is kept when a sub-group is unchecked, so checking the
        /// sub-group again restores the same choice.
        /// </summary>
        private ArrayList _selectedPersistenceChannel;

        public EvbevioChannelParameterControl(IChannelParameterControlInterop channelParameterControlInterop)
        {
            this.InitializeComponent();

            // Collapses the first grid row to zero height; ShowChannelMode collapses it again each
            // time it is called.
            this.MainGrid.RowDefinitions[0].Height = new GridLength(0);
            _selectedPersistenceChannel = new ArrayList();

            this._viewModel = new ControlParameterViewModel(channelParameterControlInterop);
            _selectedPersistenceChannel.Add("0");
            _selectedPersistenceChannel.Add("1");

            this.DataContext = this._viewModel;
        }

        /// <summary>
        /// Host-facing calls from here on only forward; the text of channelIndex decides in the
        /// view model whether a plain, bit or history leaf is made.
        /// </summary>
        public void Add(string moduleId, string channelIndex, string moduleName, string channelName)
        {
            if (this._viewModel != null)
            {
                this._viewModel.AddItemViewModel(moduleId, channelIndex, moduleName, channelName);
            }
        }

        public void Remove(string moduleId, string channelIndex)
        {
            if (this._viewModel != null)
            {
                this._viewModel.RemoveItemViewModel(moduleId, channelIndex);
            }
        }

        public void Release()
        {
            if (this._viewModel != null)
            {
                this._viewModel.Release();
            }
        }

        /// <summary>
        /// A different mode reaches the host through the interop before the view model stores it;
        /// passing the current mode again does nothing there.
        /// </summary>
        public void ShowChannelMode(int channelMode)
        {
            this.MainGrid.RowDefinitions[0].Height = new GridLength(0);
            if (this._viewModel != null)
            {
                this._viewModel.ChannelMode = channelMode;
            }
        }

        public void UpdateItemState(string moduleId, string channelIndex, bool state)
        {
            if (this._viewModel != null)
            {
                this._viewModel.UpdateItemState(moduleId, channelIndex, state);
            }
        }

        public void UpdateItemColor(string moduleId, string channelIndex, Color color)
        {
            if (this._viewModel != null)
            {
                this._viewModel.UpdateItemColor(moduleId, channelIndex, color);
            }
        }

        public void EnableControl(bool enable)
        {
            if (this._viewModel != null)
            {
                this._viewModel.Enabled = enable;
            }
        }

        public void ShowControl(bool visible)
        {
            if (this._viewModel != null)
            {
                this._viewModel.Visible = visible;
            }
        }

        public void SetActiveItemViewModel(string moduleId, string channelIndex)
        {
            if (this._viewModel != null)
            {
                this._viewModel.SetActiveItemViewModel(moduleId, channelIndex);
            }
        }

        /// <summary>
        /// WPF raises MouseDown with ClickCount 1 and then 2 for a double click, so the first press
        /// has already made the leaf active before the second one tries to check it.
        /// </summary>
        private void OnItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                FrameworkElement label = sender as FrameworkElement;
                if (label != null)
                {
                    // The item is null when the sender is not bound to a leaf; OnItemDblClick
                    // ignores null as well as leaves that are already checked.
                    LeafParameterItemViewModel item = label.DataContext as LeafParameterItemViewModel;
                    if (this._viewModel != null)
                    {
                        this._viewModel.OnItemDblClick(item);
                    }
                }
            }

            if (e.ClickCount == 1)
            {
                FrameworkElement label = sender as FrameworkElement;
                if (label != null)
                {
                    LeafParameterItemViewModel item = label.DataContext as LeafParameterItemViewModel;
                    if (item != null)
                    {
                        item.OnSelectedItemChanged();
                        this._viewModel.UpdateActiveItemViewModel(item);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the check box has toggled the bound State, so State already holds the value
        /// the user asked for.
        /// </summary>
        private void OnItemClicked(object sender, RoutedEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                LeafParameterItemViewModel item = frameworkElement.DataContext as LeafParameterItemViewModel;
                if (item != null)
                {
                    if (item.State)
                    {
                        this._viewModel.OnItemChecked(item);
                        // A check that OnItemChecked refused has reset State and leaves the list
                        // alone; an index already listed is not added twice.
                        if (item.IsPersistenceLeaf && item.State)
                        {
                            // The index is shared by all history sub-groups, so checking index 3
                            // in one sub-group also checks index 3 in every other checked history
                            // sub-group.
                            if (!_selectedPersistenceChannel.Contains(item.PersistenceIndex))
                            {
                                _selectedPersistenceChannel.Add(item.PersistenceIndex);
                            }
                            UpdatePersistenceGroup();
                        }
                    }
                    else
                    {
                        this._viewModel.OnItemUnChecked(item);
                        if (item.IsPersistenceLeaf)
                        {
                            // Removing an index that is not listed leaves the list unchanged; the
                            // sync then unchecks that index in every checked history sub-group.
                            _selectedPersistenceChannel.Remove(item.PersistenceIndex);
                            UpdatePersistenceGroup();
                        }
                    }
                }
            }
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Tree-view selection only moves the highlight; it never changes checked state.
            if (e.NewValue is LeafParameterItemViewModel item)
            {
                item.OnSelectedItemChanged();
                this._viewModel.UpdateActiveItemViewModel(item);
            }
        }

        private void OnGroupClicked(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                var item = frameworkElement.DataContext as GroupParameterItemViewModel;
                if (item != null)
                {
                    // A checked plain or bit group checks every leaf below it. A checked history
                    // sub-group instead checks only the listed indices and unchecks the rest.
                    if (item.State)
                    {
                        var isChannelGroup = item.IsPersistenceChannelGroup;
                        if (!isChannelGroup)
                        {
                            this._viewModel.OnGroupItemChecked(item);
                        }
                        else
                        {
                            UpdatePersistenceGroup();
                        }
                    }
                    else
                    {
                        // Unchecking any group, history or not, unchecks all leaves below it and
                        // leaves the index list as it was.
                        this._viewModel.OnGroupItemUnChecked(item);
                    }
                }
            }
        }

        private void UpdatePersistenceGroup()
        {
            if (this._viewModel != null)
            {
                this._viewModel.UpdatePersistenceGroup(_selectedPersistenceChannel);
            }
        }
    }
}
