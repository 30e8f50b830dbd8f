/*
 * Shows the variable list of the selected macro file in a data grid. UpdateSelectFile swaps in
 * that file's own VariableListViewModel, so the grid and any edits work on the file's data, not on
 * the empty list it starts with.
 */
using ObsaTix.View;

using ParameterMarcoPage.ViewModel;

using System.Windows;
using System.Windows.Controls;

namespace ParameterMarcoPage.View
{
    /// <summary>
    /// VariableListControl.xaml 的交互逻辑
    /// </summary>
    public partial class VariableListControl : UserControl
    {
        private PageView _pageView;

        private VariableListViewModel _variableListViewModel = new VariableListViewModel();
        public VariableListControl()
        {
            InitializeComponent();

            this.DataContext = _variableListViewModel;
            this.Loaded += OnLoad;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Copies the control's height once at load; if no height was set it is NaN, which WPF
            // treats as automatic sizing.
            this.dataGrid.Height = this.Height;
        }

        public void UpdateSelectFile(ParameterMarcoFileViewModel parameterMarcoFileViewModel)
        {
            // The current view model is kept when the file or its variable list is null.
            if (parameterMarcoFileViewModel != null && parameterMarcoFileViewModel.CurrentVariableListViewModel != null)
            {
                _variableListViewModel = parameterMarcoFileViewModel.CurrentVariableListViewModel;
                this.DataContext = _variableListViewModel;
                // Set directly as well as through the DataContext, so this grid shows the file's
                // collection.
                this.FunctionDataGrids.ItemsSource = _variableListViewModel.CollectionVariableList;
            }

        }

        public void UpdateParent(ParameterMarcoFromDeviceView parameterMarcoFromDeviceView)
        {
            if (parameterMarcoFromDeviceView != null)
            {
                _pageView = parameterMarcoFromDeviceView.PageView;
            }

        }


    }
}
