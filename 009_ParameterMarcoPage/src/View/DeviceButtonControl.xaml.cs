/*
 * Button bar for one macro file. It reads the file from the device, writes it to the device with
 * or without a read-back check, loads and saves it as local JSON, and opens the editors for a new
 * or existing file. Each handler takes the ParameterMarcoFileViewModel that the constructor puts
 * in DataContext and stops with a message when no node is selected; device actions also stop when
 * IsOnline is false. Online state, the backup check and grid refresh come from the parent view,
 * which may be absent. Actions that replace a non-empty list first ask for confirmation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ParameterMarcoPage.ViewModel;
using Microsoft.Win32;
using ParameterMarcoPage.Utility;
using ParameterMarcoPage.Common;
using EvbevioRemoteDebug.Core.Communication.DataParser;

namespace ParameterMarcoPage.View
{
    public partial class DeviceButtonControl : UserControl
    {
        /// <summary>
        /// Null when the parameterless constructor is used; every use below checks for that.
        /// </summary>
        private ParameterMarcoFromDeviceView _parient;

        private bool _isOnline = false;

        public bool IsOnline
        {
            get
            {
                // Read live from the parent's page on each access, and false when no parent or
                // page is attached.
                return ((Parient != null && Parient.PageView != null) && Parient.PageView.IsOnline());                
            }
            set
            {
                _isOnline = value;
            }
        }

        public ParameterMarcoFromDeviceView Parient
        {
            get
            {
                return _parient;
            }
            set
            {
                _parient = value;
            }
        }

        /// <summary>
        /// Without a parent, IsOnline is false until Parient is set, so device reads and both kinds
        /// of device write stop at the offline message.
        /// </summary>
        public DeviceButtonControl()
        {
            InitializeComponent();

            this.DataContext = new ParameterMarcoFileViewModel();
        }

        public DeviceButtonControl(ParameterMarcoFromDeviceView parient)
        {
            InitializeComponent();
            Parient = parient;
            this.DataContext = new ParameterMarcoFileViewModel();
        }

        /// <summary>
        /// Checks run in this order: node selected, backup present (only when a parent exists),
        /// device online, then confirmation if the list is not empty; each failure ends the
        /// handler.
        /// </summary>
        private void OnUpdateFromDevice(object sender, RoutedEventArgs e)
        {
            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null || fileViewModel.CurVariableListViewModel == null)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }
            if (Parient != null && !Parient.IsBackuped(fileViewModel))
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000244", "当前节点无备份！"));
                return;
            }
            if (!IsOnline)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000245", "设备离线无法上传！"));
                return;
            }

            if(fileViewModel.CurrentVariableListViewModel.CollectionVariableList.Count != 0 && MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000246", "加载文件会清空当前所有参数，是否确定？"), LanguageHelper.GetStringResource("LogColumn_Warning", "警告"), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            } 

            // From here on, the view model comes from the clicked button's DataContext; if that is
            // not a ParameterMarcoFileViewModel, the handler ends silently, possibly after the
            // user has already confirmed.
            var viewModel = (sender as Button).DataContext as ParameterMarcoFileViewModel;
            if (viewModel == null)
            {
                return;
            }

            string reason;
            MarcoFileInfo marcoFileInfo;

            // On a successful read, the result is applied and the list rebuilt; if applying fails,
            // its error is shown and the read's own message is not.
            if (viewModel.UpdateFromDevice(out marcoFileInfo, out reason))
            {
                string errorDesc;
                if (!viewModel.UpdateMarcoFileInfo(marcoFileInfo, out errorDesc))
                {
                    MessageBox.Show(errorDesc);
                    return;
                }
                fileViewModel.CurVariableListViewModel.UpdateCollectionVariableList();
            }
            // Reached after both a successful and a failed read, so reason carries either outcome.
            MessageBox.Show(reason);
            
        }

        /// <summary>
        /// Runs on the UI thread. The button stays disabled until the result message is closed, and
        /// each early return enables it again first.
        /// </summary>
        private void OnDownloadToDevice(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            button.IsEnabled = false;
            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null || fileViewModel.CurVariableListViewModel == null)
            {
                button.IsEnabled = true;
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }
            if (!IsOnline)
            {
                button.IsEnabled = true;
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000247", "设备离线无法下载！"));
                return;
            }

            string reason;
            // The returned flag is not used; the reason text is shown in either case.
            fileViewModel.DownLoadToDevice(out reason);
            MessageBox.Show(reason);
            button.IsEnabled = true;
        }

        /// <summary>
        /// Writes the file, waits, reads it back and compares it with what was written. The checks
        /// run before the button is disabled, so their early returns leave it enabled.
        /// </summary>
        private void OnDownloadToDeviceSecurity(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (viewModel == null || viewModel.CurVariableListViewModel == null)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }
            if (!IsOnline)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000247", "设备离线无法下载！"));
                return;
            }
            var button = sender as Button;
            button.IsEnabled = false;
            // The work runs on a new thread, which is a foreground thread by default and so keeps
            // the process alive until it ends. The button is enabled again through the dispatcher
            // because only the UI thread may touch it.
            new System.Threading.Thread(() =>
            {
                if (viewModel != null)
                {
                    // Snapshot of the content taken before the write, kept as the reference for
                    // the read-back comparison.
                    MarcoFileInfo fileInfo = viewModel.GetFileContent();
                    string errorDesc;
                    // The loop body runs once: count starts at 0, the write runs, count becomes -1
                    // and the test fails.
                    for (int count = 0; count >= 0; count--)
                    {
                        if (!viewModel.DownLoadToDevice(out errorDesc))
                        {
                            MessageBox.Show(errorDesc);
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() => { button.IsEnabled = true; }));
                            return;
                        }
                    }

                    // Pause between the write and the read-back.
                    Common.Utility.Wait(1000);

                    MarcoFileInfo fileInfoFromDevice;
                    if (viewModel.UpdateFromDevice(out fileInfoFromDevice, out errorDesc))
                    {
                        // Success is reported only when the snapshot and the read-back compare
                        // equal; otherwise the comparison's own error text is shown.
                        if (Common.Utility.Equals(fileInfo, fileInfoFromDevice, out errorDesc))
                        {
                            MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000248", "写入成功"));
                        }
                        else
                        {
                            MessageBox.Show(errorDesc);
                        }
                    }
                    else
                    {
                        MessageBox.Show(errorDesc);
                    }
                }
                // Enables the button on every path that reaches the end; the failed-write path
                // above does this itself before returning.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new Action(()=>{button.IsEnabled = true;}));
            }
                ).Start();

        }

        private void ThreadWrite(ParameterMarcoFileViewModel fileViewModel)
        {
           
        }
        

        /// <summary>
        /// The dialog offers only .json files. Confirming the warning removes nothing by itself:
        /// content is replaced only once a file is picked, so cancelling the dialog keeps the
        /// current list.
        /// </summary>
        private void OnOpenLocalFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog() { Filter = "json Files(*.json)|*.json" };

            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null || fileViewModel.CurVariableListViewModel == null)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }
            if (fileViewModel.CurrentVariableListViewModel.CollectionVariableList.Count != 0 && MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000246", "加载文件会清空当前所有参数，是否确定？"), LanguageHelper.GetStringResource("LogColumn_Warning", "警告"), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            } 
            // ShowDialog returns null or false when the dialog is cancelled or closed, and either
            // ends the handler with no change.
            bool? result = openFileDialog.ShowDialog();
            if (result != null && result.Value)
            {
                // The file's text goes straight to UpdateFileContent, then the parent grid, if
                // any, is refreshed to show it.
                string fileStr = JsonRW.GetJsonFile(openFileDialog.FileName);
                fileViewModel.UpdateFileContent(fileStr);
                if (Parient != null)
                {
                    Parient.UpdateGrid();
                }
            }

        }

        /// <summary>
        /// Saving asks for no confirmation, since it does not change the list.
        /// </summary>
        private void OnSaveLocalFile(object sender, RoutedEventArgs e)
        {
            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null || fileViewModel.CurVariableListViewModel == null)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog() { Filter = "json Files(*.json)|*.json" };
            bool? result = saveFileDialog.ShowDialog();
            // Only an OK from the dialog writes; cancelling ends with no message.
            if (result != null && result.Value)
            {
                var fileName = saveFileDialog.FileName;
                // The text is built before the try, so only a failure of WriteJsonFile reaches the
                // catch.
                string fileStr = fileViewModel.GetFileContentString();

                // A file that cannot be written, read-only or locked, reports the failure.
                try
                {
                    JsonRW.WriteJsonFile(fileName, fileStr);
                }
                catch (Exception)
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000250", "保存失败！"));
                    return;
                }
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000249", "保存成功！"));
            }
            else
            {
                if(result != null && result.Value)    // LStart---20210806 宏块修改2.0.0.4
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000250", "保存失败！"));
                }
            }
        }

        /// <summary>
        /// The selection is cleared before the editor opens, so a new file starts empty. The list
        /// is refreshed whatever the editor returns, whereas OnEdit refreshes only on OK. A new
        /// motor macro is filled from the motor group picked instead.
        /// </summary>
        private void OnCreateNewFile(object sender, RoutedEventArgs e)
        {
            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null || fileViewModel.CurVariableListViewModel == null)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }

            var variableListViewModel = fileViewModel.CurrentVariableListViewModel;
            if (variableListViewModel.CollectionVariableList.Count != 0 && MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000251", "新建会清空当前所有参数，是否确定？"), LanguageHelper.GetStringResource("LogColumn_Warning", "警告"), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            if (fileViewModel != null && fileViewModel.CurVariableListViewModel != null)
            {
                fileViewModel.CurrentVariableListViewModel.ClearAllSelcted();
                // A motor macro takes all the functions of the motor group the user picks.
                if (fileViewModel.IsMotorMarco)
                {
                    NewMotorMarcoPage motorPage = new NewMotorMarcoPage();
                    // Cancelling the group dialog writes nothing, but the selections cleared above
                    // stay cleared and the variable editor is not opened.
                    if (motorPage.ShowDialog() == true)
                    {
                        // The new content is built from the picked group's ID together with the
                        // motor macro file type.
                        fileViewModel.SetNewFileContent(ParameterMarcoPage.Define.FileType.MotorMarco, motorPage.GetSelectGroupID());
                        if (Parient != null)
                        {
                            Parient.UpdateGrid();
                        }
                    }
                    return;
                }
                EditUserVariablePage page = new EditUserVariablePage(variableListViewModel, fileViewModel.IsMotorMarco);
                // The list view model gets the editor window as its Owner before the window opens.
                fileViewModel.CurVariableListViewModel.Owner = page;
                page.DataContext = variableListViewModel;
                page.ShowDialog();
                fileViewModel.CurVariableListViewModel.UpdateCollectionVariableList();
            }

        }

        /// <summary>
        /// Unlike a new file, the editor opens with the current selection kept. The list is rebuilt
        /// only when the editor closes with OK, and the editor's OnOK has already rebuilt its own
        /// data context by then.
        /// </summary>
        private void OnEdit(object sender, RoutedEventArgs e)
        {
            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null || fileViewModel.CurVariableListViewModel == null)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000243", "请先选择节点！"));
                return;
            }
            if (fileViewModel != null && fileViewModel.CurVariableListViewModel != null)
            {
                var variableListViewModel = fileViewModel.CurrentVariableListViewModel;

                EditUserVariablePage page = new EditUserVariablePage(variableListViewModel, fileViewModel.IsMotorMarco);
                fileViewModel.CurVariableListViewModel.Owner = page;
                page.DataContext = variableListViewModel;
                var ret = page.ShowDialog();
                if (ret != null && ret.Value)
                {
                    fileViewModel.CurVariableListViewModel.UpdateCollectionVariableList();
                }
            }
        }


    }
}
