/*
 * Dialog for picking a variable value: on load it reads the variable at Address to fill the name,
 * comment and current value, builds the group tree through a ControlViewModel, expands it, selects
 * the tree leaf whose group matches the current value and checks the matching row of the variable
 * list. Clicking a leaf reloads the list with that leaf's group, and selecting a row turns its ID
 * into a number that becomes Value. SetAddress and SetMainViewModel must be called before the
 * window loads, because the load handler reads both; without a main view model it shows nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLio.Model;
using GarneLio.ViewModel;
using ObsaTix.Model;

namespace GarneLio.WindowModel
{
    /// <summary>
    /// WriterLinkerVarWindow.xaml 的互動邏輯
    /// </summary>
    public partial class WriterLinkerVarWindow : Window
    {
        private string _address;
        private MainViewModel _mainViewModel;
        private readonly ControlViewModel _controlViewModel;
        private string _value;

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        /// <summary>
        /// Address starts empty so InitialData skips reading until SetAddress supplies one.
        /// </summary>
        public WriterLinkerVarWindow()
        {
            Address = "";
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();

            _controlViewModel = new ControlViewModel();
            DataContext = _controlViewModel;
        }

        private void InitialData()
        {
            // Needs both an address and a main view model; otherwise the text boxes and Value stay
            // unset.
            if (Address != "" && _mainViewModel != null)
            {
                var varObj = _mainViewModel.GetVarObj(_mainViewModel.ModuleGuid, Address);
                if (varObj != null)
                {
                    ParameterNameTextBox.Text = varObj.ID;
                    CommentTextBox.Text = varObj.Comment;
                }
                var rawValue = _mainViewModel.ReadVarDl(_mainViewModel.ModuleGuid, Address);
                // The read value is truncated to int and shown in decimal; Value keeps the same
                // text, which the tree search and list check later parse back with int.Parse.
                var text = ((int)rawValue).ToString();

                Value = text;
                CurrentValueTextBox.Text = text;
            }
        }

        public void SetAddress(string strAddress)
        {
            Address = strAddress;
        }

        public void SetMainViewModel(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        public ExternGroupInfo GetExternGroupInfo()
        {
            if (_mainViewModel != null)
            {
                return _mainViewModel.GetExternGroupInfo(Address);
            }
            return null;
        }

        public CGroupVarInfo GetGroupInfo(string groupName)
        {
            if (_mainViewModel != null)
            {
                return _mainViewModel.GetGroupVarInfo(groupName);
            }
            return null;
        }

        /// <summary>
        /// Order matters: InitialData sets Value before the search uses it, the tree is expanded so
        /// its item containers exist before FindTreeViewItem walks them by index, and the search
        /// loads the list for the matching group before UpdateListItem checks a row in it.
        /// </summary>
        private void BindingVariableWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitialData();
            var externGroupInfo = GetExternGroupInfo();
            if (externGroupInfo != null && _controlViewModel != null)
            {
                _controlViewModel.UpdateViewModel(externGroupInfo);
                SetNodeExpandedState(FunctionGroupTreeView, true);
                FindTreeViewItem(FunctionGroupTreeView, Value);
                UpdateListItem(Value);
            }
            
        }

        /// <summary>
        /// Only single clicks on leaf nodes act; the leaf's GroupName selects which variable group
        /// fills the list.
        /// </summary>
        private void OnItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                var clickedControl = sender as FrameworkElement;
                if (clickedControl != null)
                {
                    var leafViewModel = clickedControl.DataContext as LeafViewModel;
                    if (leafViewModel != null)
                    {
                        var cGroupVarInfo =GetGroupInfo(leafViewModel.GroupName);
                        if (_controlViewModel != null && cGroupVarInfo != null)
                        {
                            _controlViewModel.UpdateLisViewModel(cGroupVarInfo);
                        } 
                    }
                }
            }
        }


        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Selecting a row checks it alone and converts its ID to a number, which replaces both the
        /// shown current value and Value.
        /// </summary>
        private void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = VarListView.SelectedItem as ListItemViewModel;
            if (item != null)
            {
                var id = ConvertIDtoNumber(item.Id);
                InitialCheckbox();
                item.IsChecked = true;
                var text = id.ToString();
                CurrentValueTextBox.Text = text;
                Value = text;

            }
        }

        private void InitialCheckbox()
        {
            if (_controlViewModel != null)
            {
                foreach (var listItemViewModel in _controlViewModel.ListCollection)
                {
                    if (listItemViewModel != null)
                    {
                         listItemViewModel.IsChecked = false;   
                    }
                }
            }
        }

        /// <summary>
        /// Clears every row's flag through the view models, then re-checks the clicked box, so the
        /// clicked box ends checked while the rows' flags are cleared.
        /// </summary>
        private void CbClick(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null)
            {
                InitialCheckbox();
                cb.IsChecked = true;
            }
        }

        /// <summary>
        /// Removes every U, u and hyphen and reads the rest as a decimal integer plus 1000, e.g.
        /// "U180-02" becomes 18002 and returns 19002; a parse failure is rethrown unchanged.
        /// </summary>
        private int ConvertIDtoNumber880(string id)
        {
            var digits = id.Replace("U", "").Replace("u", "").Replace("-", "");
            var value = 0;
            try
            {
                value = int.Parse(digits);
            }
            catch (Exception)
            {
                
                throw;
            }
            return value + 1000;
        }


            /// <summary>
            /// The second character is read as one hex digit for the hundreds and the two
            /// characters from index 3 as decimal units, plus 1000: "U2-05" gives 2*100+5+1000 =
            /// 1205, the inverse of ConvertNumberToId; IDs shorter than 4 characters give 0.
            /// </summary>
            private int ConvertIDtoNumber(string id)
            {
                // 注意: <ID>U180-02</ID>-->字串總長度大於等於4
                if (id.Length < 4)
                {
                    return 0;
                }
                var value = 0;
                try
                {
                    value = (Convert.ToInt32(id.Substring(1, 1), 16)) * 100 + int.Parse(id.Substring(3, 2));
                }
                catch (Exception)
                {
                    throw;
                }
                return value + 1000;
            }

            /// <summary>
            /// Subtracts 1000 and formats hundreds, a hyphen and two-digit units: 1205 becomes
            /// "U2-05".
            /// </summary>
            private string ConvertNumberToId(int value)
            {
             
                var number = value - 1000;
                return string.Format("{0}{1}{2}{3:D2}", "U", number / 100, "-", number % 100);
                
            }

     

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
       
    
        /// <summary>
        /// Recursively expands or collapses every node with children; UpdateLayout on a node forces
        /// its child containers to be generated so the recursion can find them, and any exception
        /// stops the walk silently.
        /// </summary>
        private void SetNodeExpandedState(ItemsControl control, bool expandNode)
        {
            try
            {
                if (control != null)
                {
                    foreach (var value in control.Items)
                    {
                        var item = control.ItemContainerGenerator.ContainerFromItem(value) as TreeViewItem;
                        if (item != null && item.HasItems)
                        {
                            item.IsExpanded = expandNode;
                            if (item.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                item.UpdateLayout();
                            }
                            SetNodeExpandedState(item, expandNode);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Depth-first search for the first leaf whose GroupName equals the value's ID minus its
        /// last three characters, e.g. value "1205" gives "U2-05" and matches group "U2"; the match
        /// is focused, selected and its group loaded into the list. Only generated containers are
        /// searched, so unexpanded nodes are skipped.
        /// </summary>
        private TreeViewItem FindTreeViewItem(ItemsControl container, string value)
        {
            if (container == null)
            {
                return null;
            }
            var viewModel = container.DataContext as LeafViewModel;
            if (viewModel != null)
            {
                
                var id = ConvertNumberToId(int.Parse(value));
                if (id.Substring(0, id.Length - 3) == viewModel.GroupName)
                {
                    container.Focus();
                    ((TreeViewItem)container).IsSelected = true;
                    var cGroupVarInfo = GetGroupInfo(viewModel.GroupName);
                    if (_controlViewModel != null && cGroupVarInfo != null)
                    {
                        _controlViewModel.UpdateLisViewModel(cGroupVarInfo);
                    }
                    return container as TreeViewItem;
                }
            }
            var count = container.Items.Count;
            for (var i = 0; i < count; i++)
            {
                var item = (TreeViewItem)container.ItemContainerGenerator.ContainerFromIndex(i);
                if (item != null)
                {
                    var treeViewItem = FindTreeViewItem(item, value);
                    if (treeViewItem != null)
                    {
                        return treeViewItem; 
                    }
                }
            }
            return null;
        }

        private void UpdateListItem(string value)
        {
            // Value must hold an integer string here; the row whose Id equals the converted ID is
            // checked and every other row unchecked.
            var id = ConvertNumberToId(int.Parse(value));
            if (_controlViewModel != null)
            {
                foreach (var listItemViewModel in _controlViewModel.ListCollection)
                {
                    if (listItemViewModel != null)
                    {
                        if (listItemViewModel.Id == id)
                        {
                            listItemViewModel.IsChecked = true;
                        }
                        else
                        {
                            listItemViewModel.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes each label's current text through the main view model's Translate and writes the
        /// result back; without a main view model nothing changes.
        /// </summary>
        public void UpdateLanguage()
        {
            if (_mainViewModel != null)
            {
                Title = _mainViewModel.Translate(Title);
                ParameterName.Content = _mainViewModel.Translate(ParameterName.Content as string);
                Comment.Content = _mainViewModel.Translate(Comment.Content as string);
                CurrentValue.Content = _mainViewModel.Translate(CurrentValue.Content as string);
                OK.Content = _mainViewModel.Translate(OK.Content as string);
                Cancel.Content = _mainViewModel.Translate(Cancel.Content as string);
            }
        }

    }
}
