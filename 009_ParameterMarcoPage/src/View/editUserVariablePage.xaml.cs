/*
 * Fixed-size modal editor for the variables of a VariableListViewModel. On opening, it highlights
 * the selected group; for a motor macro, it also switches the shown motor group on load and
 * whenever a group is picked in the tree. The check, uncheck, select-group and clear buttons pass
 * straight to the view model. OK sets DialogResult true and rebuilds the collection list, and
 * Cancel sets it false; callers read that value as the result of ShowDialog.
 */
using System;
using System.Windows;
using ParameterMarcoPage.ViewModel;
using System.Windows.Controls;

namespace ParameterMarcoPage.View
{
    /// <summary>
    /// EditUserVariablePage.xaml 的交互逻辑
    /// </summary>
    public partial class EditUserVariablePage : Window
    {
        /// <summary>
        /// Created only in OnLoad, so it is null until the window has loaded, which is why the
        /// Closed handler uses ?. on it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;
        private bool _isMotorMarco;

        public EditUserVariablePage(VariableListViewModel variableListViewModel, bool IsMotorMarco)
        {
            InitializeComponent();
            _isMotorMarco = IsMotorMarco;
            
            // DeviceButtonControl assigns the same object again after construction.
            this.DataContext = variableListViewModel;

            //高亮显示当前选中的宏组和其包含的参数
            if (variableListViewModel != null)
            {
                // A null view model skips the highlight, and the window still opens with a null
                // context.
                variableListViewModel.HighLightCurrentSelectGroup();
            }

            this.ResizeMode = ResizeMode.NoResize;
            this.Loaded += new RoutedEventHandler(OnLoad);
            // The Topmost timer ends with the window.
            this.Closed += (sender, e) => this.timer?.Stop();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            
            var viewModel = this.DataContext as VariableListViewModel;
            if(viewModel != null && _isMotorMarco)
            {
                if(viewModel.CurrentGroupViewModel != null)
                {
                    // The motor group follows the current group; with no group selected,
                    // ChangeMortorGroup is given an empty string.
                    viewModel.ChangeMortorGroup(viewModel.CurrentGroupViewModel.GroupNo);
                }
                else
                {
                    viewModel.ChangeMortorGroup("");
                }
            }
            
            // Sets Topmost again every second until the window closes, so the editor keeps coming
            // back above other windows.
            this.timer = new System.Windows.Threading.DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.timer.Tick += new EventHandler(this.timer1_Tick);
            this.timer.Start();
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.Topmost = true;
        }

        public void Refresh()
        {
            var dataContext = this.DataContext as VariableListViewModel;
            // Setting the context to null and back makes WPF re-evaluate every binding. Assigning
            // the same object once would do nothing, since DataContextChanged fires only when the
            // value differs.
            this.DataContext = null;
            this.DataContext = dataContext;
        }


        public void InitUI()
        {
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Callers read this value as the ShowDialog result: OnEdit rebuilds the list again
            // only on true.
            this.DialogResult = true;
            var viewModel = this.DataContext as VariableListViewModel;
            if (viewModel != null)
            {
                viewModel.UpdateCollectionVariableList();
            }
            this.Close();
        }

        private void CheckAllReadValue(object sender,RoutedEventArgs e)
        {
            var viewModel = this.DataContext as VariableListViewModel;
            if (viewModel != null )
            {
                viewModel.CheckAllReadValue();
            }
        }

        private void UnCheckAllReadValue(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as VariableListViewModel;
            if (viewModel != null)
            {
                viewModel.UnCheckAllReadValue();
            }
        }

        private void SelctedCurrentGroup(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as VariableListViewModel;
            if (viewModel != null)
            {
                viewModel.SelctedCurrentGroup();
            }
        }
        public void ClearAllSelcted(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as VariableListViewModel;
            if (viewModel != null)
            {
                viewModel.ClearAllSelcted();
            }
        }
       

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // False tells OnEdit to skip its rebuild, while OnCreateNewFile rebuilds regardless.
            this.DialogResult = false;
            this.Close();
        }
        private void OnGroupSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only EditGroupViewModel selections act; any other item, or a cleared selection, is
            // ignored. The current group is updated first, and then, for a motor macro, the motor
            // group switches to that same group's number.
            var viewModel = e.NewValue as EditGroupViewModel;
            if (viewModel != null)
            {
                var editViewModel = this.DataContext as VariableListViewModel;
                if (editViewModel != null)
                {
                    editViewModel.UpdateCurrentGroupViewModel(viewModel);
                    if(_isMotorMarco)
                    {
                        editViewModel.ChangeMortorGroup(viewModel.GroupNo);
                    }
                }
            }
        }



    }
}
