/*
 * Hosts the server-side macro file tree. The constructor links the button control to this view,
 * fills the list box with a single current-user entry, and listens for selection changes in the
 * file tree. UpdateTreeFromServer passes user and motor file lists to the tree view model.
 * Selecting an Address node loads that file into the variable list and informs the button control.
 * Each step that needs the tree view model looks it up in DataContext and does nothing when it
 * holds something else.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ParameterMarcoPage.Model;
using ObsaTix.View;
using ParameterMarcoPage.ViewModel;

namespace ParameterMarcoPage.View
{
    public partial class ParameterMarcoFromServerView:UserControl
    {
        //设备参数宏文件列表
        private ParameterMarcoFileViewModel _parameterMarcoFileViewModel;

        public ParameterMarcoFromServerView()
        {
            InitializeComponent();
            DataContext = this;
            ServerButtonControl.SetParent(this);
            UpdateComboBox();
            // FileSelected casts the sender to TreeView, so it relies on this tree being the one
            // that raises the event.
            ParamterMarcoFileList.SelectedItemChanged += FileSelected;
        }

        /// <summary>
        /// 从服务器更新文件数据库
        /// </summary>
        /// <param name="UserFiles"></param>
        /// <param name="MotorFiles"></param>
        public void UpdateTreeFromServer(List<FileModel> UserFiles, List<FileModel> MotorFiles)
        {
            var vm = DataContext as ParameterMarcoServerTreeViewModel;
            if (vm != null)
            {
                // Both lists are passed on unchanged.
                vm.UpdateTreeFromServer(UserFiles, MotorFiles);
            }
        }

        public ParameterMarcoFileViewModel ParameterMarcoFileViewModel
        {
            get
            {
                return _parameterMarcoFileViewModel;
            }
            set
            {
                _parameterMarcoFileViewModel = value;
            }
        }

        /// <summary>
        /// 选中文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileSelected(object sender, EventArgs e)
        {
            var vm = DataContext as ParameterMarcoServerTreeViewModel;
            if (vm != null)
            {
                var tv = (TreeView)sender;
                if (tv != null && tv.SelectedItem is Address)
                {
                    var address = (Address)tv.SelectedItem;
                    if (address != null)
                    {
                        // A null result leaves the variable list and buttons showing the previous
                        // file, and UpdateGrid then has nothing to reload.
                        ParameterMarcoFileViewModel = vm.UpdateCurrentSelectFile(address);
                        if (ParameterMarcoFileViewModel != null)
                        {
                            VaribleListControl.UpdateSelectFile(ParameterMarcoFileViewModel);
                            // The device view rebinds its button bar's DataContext, but the server
                            // buttons are told of the selection through a method call.
                            ServerButtonControl.UpdateCurrentSelect(ParameterMarcoFileViewModel);
                        }
                    }
                }
            }
        }

        private void ServerButtonControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 更新Grid内容
        /// </summary>
        public void UpdateGrid()
        {
            // Reloads the variable list from the stored selection and does nothing before a file
            // has been chosen.
            if (ParameterMarcoFileViewModel != null)
            {
                VaribleListControl.UpdateSelectFile(ParameterMarcoFileViewModel);
            }
        }

        /// <summary>
        /// 从树视图的数据关联获取变量
        /// </summary>
        public PageView PageView
        {
            get
            {
                var treeViewModel = DataContext as ParameterMarcoServerTreeViewModel;
                if (treeViewModel != null)
                {
                    return treeViewModel._basePage;
                }
                return null;
            }
        }

        /// <summary>
        /// 更新下拉框内容
        /// </summary>
        private void UpdateComboBox()
        {
            var table = new DataTable();
            table.Columns.Add(new DataColumn("ID", typeof(Int32)));
            table.Columns.Add(new DataColumn("Describe", typeof(string)));
            // The list has exactly one row, ID 0 with the localized current-user text, and it is
            // pre-selected.
            table.Rows.Add(0, LanguageHelper.GetStringResource("Txt_StringA000254", "当前用户"));
            List.ItemsSource = table.DefaultView;
            List.SelectedIndex = 0;
        }

        /// <summary>
        /// 列表更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Recovery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
