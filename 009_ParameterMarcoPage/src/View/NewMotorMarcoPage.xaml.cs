/*
 * Shows a dialog whose grid gets one text column per motor group from NewMotorMarcoViewModel. It
 * keeps the chosen group so the caller can read it through GetSelectGroupID after the dialog
 * closes. OK stores the combo box position, while Cancel leaves the view model's GroupNo in place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ParameterMarcoPage.Model;
using ParameterMarcoPage.ViewModel;

namespace ParameterMarcoPage.View
{
    public partial class NewMotorMarcoPage : Window
    {
        //选择的设备宏ID
        private int _selectGroupID;

        public NewMotorMarcoPage()
        {
            InitializeComponent();
            var motorViewModel = new NewMotorMarcoViewModel();
            DataContext = motorViewModel;
            // One column per motor group, listing the group's functions.
            for (int i = 0; i < motorViewModel.MotorMarcoGroups.Count; i++)
            {
                // Column i binds the indexer path Group[i] of each row, so each row object must
                // expose an entry for every group; for example, the third group's column binds
                // Group[2].
                NewMotorMarcoDataGrid.Columns.Add(new DataGridTextColumn { Header = motorViewModel.MotorMarcoGroups[i].GroupName, Binding = new Binding("Group[" + i + "]") });
            }
            _selectGroupID = motorViewModel.GroupNo;
        }

        public int GetSelectGroupID()
        {
            return _selectGroupID;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // The stored value is the combo box's selected position, not a value from the view
            // model; with nothing selected it is -1.
            _selectGroupID = comboGroupID.SelectedIndex;
            Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
