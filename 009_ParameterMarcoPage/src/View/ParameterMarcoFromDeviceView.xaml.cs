/*
 * Hosts the device-side macro file tree. On load it registers a monitoring variable for each
 * address in the tree, starts a two-second timer that refreshes the tree view model, and fills the
 * recovery combo box; on unload it unregisters them and stops the timer. Selecting an address
 * loads that file into the variable list and the button bar. Choosing a non-zero recovery entry,
 * once confirmed, writes its value to the device's recovery variable. The PageView used throughout
 * comes from the tree view model held in DataContext.
 */
using System;
using System.Collections.Generic;
using ObsaTix.View;
using ParameterMarcoPage.ViewModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using ParameterMarcoPage.Model;
using System.Windows.Threading;

namespace ParameterMarcoPage.View
{
    public partial class ParameterMarcoFromDeviceView : UserControl
    {
        //设备参数宏文件列表
        private ParameterMarcoFileViewModel _parameterMarcoFileViewModel;
        //需要绑定的变量
        private List<string> _bindVars = new List<string>();
        //更新树形数据显示
        private DispatcherTimer _timer;

        public ParameterMarcoFromDeviceView()
        {
            InitializeComponent();
            Loaded += OnLoad;
            Unloaded += OnUnLoad;
        }

        private void OnLoad(object sender,RoutedEventArgs e)
        {
            ButtonControl.Parient = this;
            // Start binds variables through PageView, so both it and UpdateComboBox do nothing
            // useful until DataContext holds a ParameterMarcoDeviceTreeViewModel.
            Start();
			UpdateComboBox();
        }

        private void OnUnLoad(object sender, RoutedEventArgs e)
        {
            // Unregisters the same list BindVar collected and drops the timer, so a later load
            // starts a fresh timer and a fresh binding.
            Stop();
        }

        /// <summary>
        /// 从树视图的数据关联获取变量
        /// </summary>
        public PageView PageView
        {
            get
            {
                // Null whenever DataContext is not the device tree view model; callers check for
                // that or run only after such a check.
                var treeViewModel = DataContext as ParameterMarcoDeviceTreeViewModel;
                if (treeViewModel != null)
                {
                    return treeViewModel._basePage;
                }
                return null;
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

        private void OnFileSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var vm = DataContext as ParameterMarcoDeviceTreeViewModel;
            if (vm != null)
            {
                var tv = (TreeView)sender;
                // Selections of any node type other than Address are ignored.
                if (tv != null && tv.SelectedItem is Address)
                {
					//获得当前选中树节点的地址
                    var address = (Address)tv.SelectedItem;
                    if (address != null)
                    {
                        // The view model resolves the address to its macro file; a null result
                        // leaves the list and buttons showing the previous file.
                        ParameterMarcoFileViewModel = vm.UpdateCurrentSelectFile(address);
                        if (ParameterMarcoFileViewModel != null)
                        {
							#region 更新参数宏文件展示列表
                            VaribleListControl.UpdateSelectFile(ParameterMarcoFileViewModel);

                            //更新按钮的显示
                            ButtonControl.DataContext = ParameterMarcoFileViewModel;
							#endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 绑定变量
        /// </summary>
        private void BindVar()
        {
            var vm = DataContext as ParameterMarcoDeviceTreeViewModel;
            if (vm == null || vm.FileTreeOfDevice == null || PageView == null)
            {
                return;
            }
            // Cleared first so the list holds only ids from the current tree, not ones left from
            // an earlier Start.
            _bindVars.Clear();
            //收集绑定变量,文件树->单个文件->每个文件的档案地址
            foreach (var file in vm.FileTreeOfDevice)
            {
                if (file != null)
                {
                    foreach (var address in file.ListAddress)
                    {
                        //变量描述模块名
                        var varInfo = PageView.Interop.GetVariableInfo(PageView.strGuid, address.UsedFlagFunction);
                        //加入通讯容器
                        if (varInfo != null)
                        {
							//每个地址都有一定的绑定变量
                            _bindVars.Add(varInfo.Addr.ToString());
                        }
                    }
                }
            }
            //开启绑定监控
            if (PageView != null)
            {
                // Registers all collected ids in one call; UnBindVar later passes the same list to
                // remove them.
                PageView.AddBindingVariableIdCollection(_bindVars);
            }
        }

        /// <summary>
        /// 取消绑定
        /// </summary>
        private void UnBindVar()
        {
            if (PageView != null)
            {
                PageView.UnAddBindingVariableIdCollection(_bindVars);
            }
        }
        public void Start()
        {
            BindVar();
            _timer = new DispatcherTimer();
            _timer.Tick += OnTimerTick;
            //2000毫秒刷新一遍
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 2000);
            // DispatcherTimer raises Tick on the UI thread, so OnTimerTick can update bound data
            // without marshalling.
            _timer.Start();
        }

        public void Stop()
        {
            UnBindVar();
            // Guards against Stop before Start or a second Stop; clearing the field lets the next
            // Start create a new timer.
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            var treeViewModel = DataContext as ParameterMarcoDeviceTreeViewModel;
            if (treeViewModel != null)
            {
                // Runs only between Load and Unload, since the timer exists only in that span.
                treeViewModel.UpdateTreeList();//数据已是引用类型
            }
        }

        /// <summary>
        /// 更新下拉框内容
        /// </summary>
        private void UpdateComboBox()
        {
            if (PageView != null)
            {
                //获取恢复的地址
                var recoveryAdd= RecoveryVariable();

                if (recoveryAdd!=null)
                {
                    // Builds a table with ID and Describe columns from the recovery variable's
                    // items: ItemVal becomes ID and ItemName the text. Null items are skipped, and
                    // a missing item list leaves the box empty.
                    var table = new DataTable();
                    table.Columns.Add(new DataColumn("ID", typeof(Int32)));
                    table.Columns.Add(new DataColumn("Describe", typeof(string)));
                    if (recoveryAdd.Items!=null)
                    {
                        foreach (var item in recoveryAdd.Items)
                        {
                            if (item!=null)
                            {
                                table.Rows.Add(item.ItemVal,item.ItemName);
                            }
                        }
                    }
                    Recovery.ItemsSource = table.DefaultView;
                    // Selecting the first row raises Recovery_SelectionChanged, which writes
                    // nothing when that row's ID is 0.
                    Recovery.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The variable that restores the macros: FP-15, or A0-08 on the device with that
        /// electronic tag. The list is filled from it and the chosen entry written to it.
        /// </summary>
        private ObsaTix.Interface.VariableInfo_Iner RecoveryVariable()
        {
            // Defaults to FP-15. The cast assumes the page's GlobalVariable parameter is a
            // CustomModel.Device, and only an exact, case-sensitive match on its electronic tag
            // switches to A0-08.
            var recoveryAdd= PageView.GetVariableInfo("FP-15");

            if (((CustomModel.Device)PageView.GetFunctionParam("GlobalVariable", "")).Info.ElectronicTag
                .Equals("0x000100200101FFFFFFFFFFFF01430001FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"))
                recoveryAdd= PageView.GetVariableInfo("A0-08");
            return recoveryAdd;
        }

        /// <summary>
        /// 更新Grid
        /// </summary>
        public void UpdateGrid()
        {
            if (ParameterMarcoFileViewModel != null)
            {
                VaribleListControl.UpdateSelectFile(ParameterMarcoFileViewModel);
            }
        }

        /// <summary>
        /// 是否已经备份
        /// </summary>
        /// <returns></returns>
        public bool IsBackuped(ParameterMarcoFileViewModel parameterMarcoFileViewModel)
        {
            // A null file counts as not backed up.
            if (parameterMarcoFileViewModel == null)
                return false;
            // Without a tree, or when no address title matches the file name, the loops fall
            // through to the final result of true.
            var vm = DataContext as ParameterMarcoDeviceTreeViewModel;
            if (vm != null && vm.FileTreeOfDevice != null)
            {
                //收集绑定变量
                foreach (var file in vm.FileTreeOfDevice)
                {
                    if (file != null)
                    {
                        foreach (var address in file.ListAddress)
                        {
                            //比较选中文件树的文件与节点文件是否一致,查找参数所在的文件树的当前节点：
                            if (parameterMarcoFileViewModel.FileName.Equals(address.Title))
                            {
                                // The first address whose Title equals the file name decides: a
                                // status equal to the localized no-backup text gives false,
                                // anything else gives true.
                                if (address.Status.Equals(LanguageHelper.GetStringResource("Txt_StringA000241", "(无备份)")))
                                    return false;
                                else
                                    return true;
                            }
                        }
                    }
                }
            }
            //没有选中节点
            return true;
        }

        /// <summary>
        /// 恢复默认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Recovery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var item in e.AddedItems)
            {
                // Each added item is a DataRowView from the table built in UpdateComboBox, so ID
                // and Describe are read back by column name.
                var row = ((DataRowView)item).Row;
                var id = row.Field<Int32>("ID");
                var des = row.Field<string>("Describe");
                // The conditions short-circuit, so no confirmation box appears for ID 0, and a
                // write needs both an OK answer and a PageView.
                if (id != 0 && MessageBox.Show(des, LanguageHelper.GetStringResource("Txt_StringA000252", "更新参数宏"), MessageBoxButton.OKCancel) == MessageBoxResult.OK && PageView != null)
                {
                    var recoveryAdd= RecoveryVariable();
                    if (recoveryAdd!=null)
                    {
                        // The recovery variable is looked up again here, so the write follows the
                        // same FP-15 or A0-08 choice as the list; the boolean result picks the
                        // success or failure message.
                        if (PageView.WriteVarDl(recoveryAdd.Addr.ToString(), id))
                        {
                            MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000248", "写入成功"), LanguageHelper.GetStringResource("Txt_StringA000252", "更新参数宏"));
                        }
                        else
                        {
                            MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000253", "写入失败，请检查设备状态"), LanguageHelper.GetStringResource("Txt_StringA000252", "更新参数宏"));
                        }
                    }
						//显示默认
                    Recovery.SelectedIndex = 0;
                }
                else if (id != 0)
                {
                    // A cancelled entry goes back to the default too, so it can be picked again.
                    Recovery.SelectedIndex = 0;
                }
            }
        }
    }
}
