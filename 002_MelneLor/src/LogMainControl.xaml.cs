/*
 * Drives a log panel that reads a catalog of device log entries, lets the user tick entries, and
 * then opens, saves or exports them. Device reads run on thread-pool tasks that call ReadFileBy51
 * with this control passed as the callback. Each result is handed back to the UI thread through
 * the Dispatcher, where it is parsed into the LogViewModel held as DataContext. The ticked entries
 * live in a static list shared by every instance and mirrored in each entry's IsSelect flag, and
 * UpdateUI enables buttons from that list and the catalog count. Three boolean flags stop the
 * background loops: Cancel sets two, Unloaded sets all three, and each read resets its own flag
 * before starting, while a separate task polls one device variable each second to raise a
 * new-event banner.
 */
using MelneLor.Interop;
using EvbevioLogData.Model;
using ObsaTix.Interface;
using ObsaTix.View;
using MelneLor.LogDataDialog;
using EvbevioLogData.Converter;
using EvbevioLogData.Data;
using EvbevioLogData.ViewModel;
using EvbevioLogData.WriteExcelCSV;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Threading;




namespace MelneLor
{
    /// <summary>
    /// LogMainControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogMainControl : PageView, IProgressCallback
    {
        /// <summary>
        /// Created in the constructor and set as DataContext; most methods below fetch it back with
        /// DataContext as LogViewModel and skip their work when that cast yields null.
        /// </summary>
        private readonly LogViewModel _logViewModel;

        /// <summary>
        /// Viewer window from the last ShowLogDataWnd call; it is closed and replaced each time the
        /// viewer is opened again.
        /// </summary>
        private LogDataWnd _logDataWnd;
        private int _languageID;

        /// <summary>
        /// Stop flags checked by the background loops between files; set to true by
        /// CancelReadLogFile and on unload, and reset to false when the matching read starts.
        /// </summary>
        private bool bReadLogCatalogExit = false;
        private bool bReadLogFileExit = false;
        /// <summary>
        /// Static, so the ticked entries are shared by every LogMainControl instance; CanBeCheck
        /// keeps this list and each entry's IsSelect in step, and the read, save and viewer code
        /// take their entries from it in list order.
        /// </summary>
        private static List<LogCatalogInfo> _selLogCatalogInfos = new List<LogCatalogInfo>();
        public List<LogCatalogInfo> SelLogCatalogInfos
        {
            get { return _selLogCatalogInfos;}
            set
            { _selLogCatalogInfos = value; }
        }

        /// <summary>
        /// Address string passed to the view model's ReadVar on every poll in RefreshNewEventLog.
        /// </summary>
        private string strLogCountAddress = "0x7259";
        /// <summary>
        /// Ends the polling loop started in RefreshNewEventLog; it is checked after each one-second
        /// sleep.
        /// </summary>
        private bool bRefreshNewEventLogExit = false;

        public LogMainControl(IVariableInterop interOp, int intLanguageID)
        {
            InitializeComponent();
            Interop = interOp;
            _languageID = intLanguageID;
            // The resource dictionary is chosen before the view model exists, so text looked up by
            // FindLanguage from then on comes from the selected language file.
            InitLanguage(_languageID);
            // The view model receives this control, and the same instance becomes DataContext for
            // the markup bindings to LogCatalogInfoWrapper.
            _logViewModel = new LogViewModel(this);
            this.DataContext = _logViewModel;
        }

        private void LogMainControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilds the event-type columns first, then sets the idle button state (with an
            // empty catalog only the read-all button is enabled), then starts the new-event poll.
            UpdateDataGridColumn(LogCategory.ColumnCategorys);
            UpdateUI(false); 
            RefreshNewEventLog();
        }

        private void LogMainControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Setting all three flags makes every background loop leave at its next check; the
            // poll loop sees its flag after its current one-second sleep.
            bReadLogCatalogExit = true;
            bReadLogFileExit = true;
            bRefreshNewEventLogExit = true;
        }

        /// <summary>
        /// Reads catalog records for file IDs 1 through 5 in order on a thread-pool task, using
        /// request code 20. The loop stops at the first failed read or once the catalog stop flag
        /// is set, and entries read before that point stay in the list.
        /// </summary>
        private void ReadLogCatalog()
        {
            LogViewModel oLogViewModel = this.DataContext as LogViewModel;
            if (oLogViewModel != null)
            {
                // Both lists are cleared first so numbering restarts at 1, because
                // FillLogCatalogDatas numbers each entry as the current count plus one.
                SelLogCatalogInfos.Clear();
                oLogViewModel.LogCatalogInfoWrapper.LogCatalogInfos.Clear();
                bReadLogCatalogExit = false;
                Task task = Task.Run(() => {
                    for (ushort nFileID = 1; nFileID < 6; nFileID++)
                    {
                        if (bReadLogCatalogExit)
                        {
                            break;
                        }
                        List<byte> PrgInfoData = new List<byte>();
                        // ReadFileBy51 fills PrgInfoData by reference and receives this control; a
                        // false result ends the whole loop rather than skipping this ID.
                        if (!ReadFileBy51(20, nFileID, ref PrgInfoData, this))
                        {
                            break;
                        }
                        {
                            // The first four bytes of each catalog record are dropped before
                            // parsing; for example a 40-byte result passes 36 bytes to
                            // FillLogCatalogDatas.
                            byte[] byDatasTemp = PrgInfoData.ToArray().Skip(4).ToArray();
                            // Parsing and adding run on the UI thread, since the DataGrid is bound
                            // to the LogCatalogInfos collection that the fill action changes.
                            Action action = new Action(() => {
                                FillLogCatalogDatas(byDatasTemp, byDatasTemp.Length);
                            });
                            // Send is a higher dispatcher priority than the DataBind used for the
                            // end action, so fill actions still queued are processed before the
                            // progress bar and buttons are reset.
                            Dispatcher.BeginInvoke(DispatcherPriority.Send, action);

                        }
                        
                        Thread.Sleep(33);
                    }
                    // Runs whether the loop finished, failed or was stopped, clearing the progress
                    // text and re-enabling buttons from the new catalog count and selection.
                    Action endaction = new Action(() => {
                        this.UpdateProssBar(0);
                        this.UpdateUI(false);
                    });
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, endaction);
                });
            }
        }

        /// <summary>
        /// Reads the full log data of each ticked entry with request code 21, pushes each parsed
        /// result into the view model on the UI thread, and opens the viewer when the loop ends
        /// without a stop request.
        /// </summary>
        private void ReadLogFile()
        {
            UpdateProssBar(0);
            int nSelItemsCount = SelLogCatalogInfos.Count;
            // More than six selections are refused with a message, and the buttons are returned to
            // idle because the click handler has already locked them; exactly six is allowed.
            if(nSelItemsCount > 6)
            {
                string msgSelFileMax = FindLanguage("Msg_CanbeCheck", "最多可打开六条日志目录！").ToString();
                string msgSelFileMaxCap = FindLanguage("Msg_Tips", "提示").ToString();
                MessageBox.Show(msgSelFileMax, msgSelFileMaxCap, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                UpdateUI(false);
                return;
            }
            LogViewModel oLogViewModel = this.DataContext as LogViewModel;
            if(oLogViewModel != null)
            {
                // Earlier file data is cleared so the viewer receives only the files from this
                // read.
                oLogViewModel.LogFileInfo.Clear();
                // IDs are copied into a new array on the UI thread before the task starts, so the
                // loop works on a fixed set even if the selection list changes while it runs.
                ushort[] Files = new ushort[nSelItemsCount];
                for (int i=0; i<nSelItemsCount; i++)
                {
                    LogCatalogInfo oLogCatalogInfo = SelLogCatalogInfos[i];
                    // The entry's ID, not its FileID, is what ReadFileBy51 receives as the file
                    // number.
                    Files[i] = (ushort)oLogCatalogInfo.LogCatalogInfoItem.ID;
                }
                bReadLogFileExit = false;
                Task task = Task.Run(() => {
                    for(int i=0; i< nSelItemsCount; i++)
                    {
                        if (bReadLogFileExit)
                        {
                            break;
                        }
                        int nFileID = Files[i];
                        List<byte> PrgInfoData = new List<byte>();
                        // Unlike the catalog loop, a failed read only skips this file and the loop
                        // moves on to the next selection.
                        if (ReadFileBy51(21, (ushort)nFileID, ref PrgInfoData, this))
                        {
                            byte[] byDatasTemp = PrgInfoData.ToArray();
                            Action action = new Action(() => {
                                FillLogFileDatas(nFileID, byDatasTemp, byDatasTemp.Length);
                            });
                            Dispatcher.BeginInvoke(DispatcherPriority.Send, action);
                            Thread.Sleep(33);
                        }
                    }
                    Action endaction = new Action(() => {
                        this.UpdateProssBar(0);
                        this.UpdateUI(false);
                        // A stop request during the read suppresses the viewer; after a full run
                        // or one with skipped files, the viewer opens with whatever files were
                        // parsed.
                        if (!bReadLogFileExit)
                        {
                            ShowLogDataWnd();
                        }

                    });
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, endaction);
                });
            }
        }

        /// <summary>
        /// Asks for a folder, reads the ticked entries' log data on one task while merging it into
        /// a single LogFileInfo, and uses a second task that waits for that read and then writes
        /// the files and reports the outcome.
        /// </summary>
        private void ReadAndSaveLogFile()
        {
            UpdateProssBar(0);
            int nSelItemsCount = SelLogCatalogInfos.Count;
            // Same six-entry cap as ReadLogFile; this path never locked the buttons, so no UI
            // reset is needed before returning.
            if (nSelItemsCount > 6)
            {
                string msgSelFileMax = FindLanguage("Msg_CanbeCheck", "最多可打开六条日志目录！").ToString();
                string msgSelFileMaxCap = FindLanguage("Msg_Tips", "提示").ToString();
                MessageBox.Show(msgSelFileMax, msgSelFileMaxCap, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Single accumulator shared with the read task; every parsed file is merged into it
            // through BuildFromInfo before SaveData writes it out.
            LogFileInfo LogFileInfo = new LogFileInfo();
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = FindLanguage("Msg_FileSelect", "请选保存择路径").ToString();
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ushort[] Files = new ushort[nSelItemsCount];
                List<string> fileNames = new List<string>();
                for (int i = 0; i < nSelItemsCount; i++)
                {
                    LogCatalogInfo oLogCatalogInfo = SelLogCatalogInfos[i];
                    Files[i] = (ushort)oLogCatalogInfo.LogCatalogInfoItem.ID;
                    string strFileId = SelLogCatalogInfos[i].LogCatalogInfoItem.FileID.ToString();
                    string strDate = SelLogCatalogInfos[i].LogCatalogInfoItem.Date;
                    string strTime = SelLogCatalogInfos[i].LogCatalogInfoItem.Time.Replace(':', '.');
                    string strSubType = oLogCatalogInfo.LogCatalogInfoItem.SubType;
                    // Each name is SubType, the time with colons turned into dots, and the
                    // localized title followed by FileID, with all spaces removed. For example
                    // SubType "AB 1", time "08:15:30", title "LogData" and FileID 7 give
                    // "AB1_08.15.30_LogData7".
                    string filename = strSubType + "_" + strTime + "_" + FindLanguage("Title_LogData", "日志数据").ToString()+ strFileId;
                    fileNames.Add(filename.Replace(" ", ""));
                }
                bReadLogFileExit = false;
                Task taskReadLogFile = Task.Run(() => {
                    for (int i = 0; i < nSelItemsCount; i++)
                    {
                        if (bReadLogFileExit)
                        {
                            break;
                        }
                        int nFileID = Files[i];
                        List<byte> PrgInfoData = new List<byte>();
                        // A failed read skips this file and adds nothing to the accumulator.
                        if (ReadFileBy51(21, (ushort)nFileID, ref PrgInfoData, this))
                        {
                            byte[] byDatasTemp = PrgInfoData.ToArray();
                            // Parsing runs here on the read task rather than through the
                            // Dispatcher, because the result goes only into the local accumulator
                            // and not into the bound view model.
                            LogFileInfo tempLogFileInfo = MakeLogFileInfo(nFileID, byDatasTemp, byDatasTemp.Length);
                            LogFileInfo.BuildFromInfo(tempLogFileInfo);
                            Thread.Sleep(33);
                        }
                    }
                    Action endaction = new Action(() => {
                        this.UpdateProssBar(0);
                        this.UpdateUI(false);
                    });
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, endaction);
                });
                // The waiting task keeps the UI thread free while the read runs; the result
                // messages are shown from this thread-pool thread.
                Task.Run(() =>
                {
                    // The timeout allows three seconds per file, so 4 files give 12000 ms. WaitAny
                    // returns 0 only when the read task finished within that time and -1 on
                    // timeout, and saving also requires that no stop was requested. With zero
                    // files the timeout is 0 ms.
                    if (Task.WaitAny(new[] { taskReadLogFile }, nSelItemsCount * 3 * 1000) == 0 && !bReadLogFileExit)//等待读取文件
                    {
                        // SaveData receives the chosen folder and the name list built before
                        // reading, which holds one name per selected entry.
                        bool bIsSaveSucess = LogFileInfo.SaveData(fbd.SelectedPath, fileNames);
                        string message = "";
                        if(bIsSaveSucess)
                        {
                            message = FindLanguage("Msg_SaveFileSucces", "文件保存成功！").ToString();
                        }
                        else
                        {
                            message = FindLanguage("Msg_SaveFileFail", "文件保存失败！").ToString();
                        }             

                        string caption = FindLanguage("Msg_Tips", "提示").ToString();
                        MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        // A timeout and a stop request both end here with the open-failure
                        // message, and nothing is written.
                        string msg = FindLanguage("Msg_OpenFileFail", "文件打开失败！").ToString();
                        string caption = FindLanguage("Msg_Tips", "提示").ToString();
                        MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                });
                
            }
        }

        /// <summary>
        /// Stops both read loops at their next check, while the new-event poll keeps running; the
        /// flags stay set until the next read of each kind resets its own.
        /// </summary>
        private void CancelReadLogFile()
        {
            bReadLogCatalogExit = true;
            bReadLogFileExit = true;
        }

        /// <summary>
        /// Parses one catalog record and appends it to the view model; null or short input and
        /// parse failures are dropped and leave the list unchanged.
        /// </summary>
        private void FillLogCatalogDatas(byte[] byLogCatalogDatas, int nLen)
        {
            if (byLogCatalogDatas == null || byLogCatalogDatas.Length < nLen)
            {
                return;
            }
            LogCatalogData tempLogCatalogData = new LogCatalogData(this);
            if (!tempLogCatalogData.BuildData(byLogCatalogDatas, nLen))
            {
                return;
            }
            LogCatalogInfo tempLogCatalogInfo = new LogCatalogInfo(this);
            // Numbering uses the current count plus one, so with three entries already listed the
            // new one gets 4.
            tempLogCatalogInfo.BuildFromData(_logViewModel.LogCatalogInfoWrapper.LogCatalogInfos.Count + 1, tempLogCatalogData);
            if (_logViewModel != null)
            {
                _logViewModel.AddLogCatalogInfo(tempLogCatalogInfo);
            }
        }

        /// <summary>
        /// Called on the UI thread for each file read by ReadLogFile; null or short input returns
        /// before anything reaches the view model.
        /// </summary>
        private void FillLogFileDatas(int nFileID, byte[] byLogFileDatas, int nLen)
        {
            if (byLogFileDatas == null || byLogFileDatas.Length < nLen)
            {
                return;
            }
            LogViewModel oLogViewModel = this.DataContext as LogViewModel;
            if (oLogViewModel != null)
            {
                LogFileInfo tempLogFileInfo = MakeLogFileInfo(nFileID, byLogFileDatas, nLen);
                UpdateLogFileInfo(tempLogFileInfo);
            }
        }
        #region 事件处理
        /// <summary>
        /// Hides the new-event banner and the table border before reloading; the poll keeps its
        /// last reading, so the banner shows again only when the polled value changes again.
        /// </summary>
        private void ReadAllLogButton_Click(object sender, RoutedEventArgs e)
        {
            tbNewEventLog.Visibility = Visibility.Collapsed;
            borderDataGrid.BorderThickness = new Thickness(0, 0, 0, 0);
            // Buttons are locked before the task starts so no second read can begin while one
            // runs; the end action of ReadLogCatalog unlocks them.
            UpdateUI(true);
            ReadLogCatalog();
        }

        private void ReadLogFileButton_Click(object sender, RoutedEventArgs e)
        {
            // Locked here, and unlocked by the end action of ReadLogFile, or at once when
            // ReadLogFile refuses more than six selections.
            UpdateUI(true);
            ReadLogFile();
        }

        private void SaveLogDataButton_Click(object sender, RoutedEventArgs e)
        {
            ReadAndSaveLogFile();
        }

        /// <summary>
        /// Exports the ticked catalog rows; the first catalog entry's SubType is passed to the save
        /// dialog as its filter, and an empty filter is passed when the catalog is empty.
        /// </summary>
        private void SaveCatalogButton_Click(object sender, RoutedEventArgs e)
        {
            string strTypeFilter = "";
            LogViewModel oLogViewModel = this.DataContext as LogViewModel;
            if (oLogViewModel != null && oLogViewModel.LogCatalogInfoWrapper.LogCatalogInfos.Count>0)
            {
                strTypeFilter = oLogViewModel.LogCatalogInfoWrapper.LogCatalogInfos[0].LogCatalogInfoItem.SubType;
            }
            string strSaveFilePath = WriteExcel.OpenSaveLogDirDialog(strTypeFilter);
            // An empty path from the dialog ends the export with nothing written.
            if (strSaveFilePath == "")
            {
                return;
            }

            // The table is built before the format is known, so an empty catalog stops every
            // format, including the list format that does not use the table.
            DataTable exportTable = LogCatalogInfoToDataTable();
            if(exportTable == null)
            {
                return;
            }
            bool bExportOk = false;
            string strExt = System.IO.Path.GetExtension(strSaveFilePath);
            // Extensions are compared case-insensitively. The list format is written by the view
            // model and counted as success, the two Excel formats report the writer's result, and
            // any other extension writes nothing and shows no message.
            if (strExt.ToLower() == ".EvbevioDeviceLogList".ToLower())
            {
                if (oLogViewModel != null)
                {
                    oLogViewModel.SaveLogCatalogData(strSaveFilePath);
                    bExportOk = true;
                }
            }
            else if (strExt.ToLower() == ".xlsx")
            {
                bExportOk = WriteExcel.TabletoExcel07(null, exportTable, strSaveFilePath);
            }
            else if (strExt.ToLower() == ".xls")
            {
                bExportOk = WriteExcel.TabletoExcel(null, exportTable, strSaveFilePath);
            }
            // Only success is reported; a false result from an Excel writer returns without a
            // message.
            if(bExportOk)
            {
                string message = FindLanguage("Msg_SaveFileSucces", "文件保存成功！").ToString();
                string caption = FindLanguage("Msg_Tips", "提示").ToString();
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void CancelReadLogFileButton_Click(object sender, RoutedEventArgs e)
        {
            CancelReadLogFile();
        }
        #endregion
        #region 界面显示逻辑

        /// <summary>
        /// Keeps the first six columns of the markup grid and appends one icon column for each
        /// entry of strColumns after index 0, bound to LogCatalogInfoItem.LogType{i} through
        /// DataColorConverter. For example a list of 17 names removes the fifteen extra markup
        /// columns, adds 16 columns bound to LogType1 to LogType16, and leaves 22 columns.
        /// </summary>
        private void UpdateDataGridColumn(List<string> strColumns)
        {
            while (DataGrid1.Columns.Count>6)
            {
                DataGrid1.Columns.RemoveAt(6);
            }
            // Index 0 of strColumns gets no column; entry i names column i, and FindLanguage falls
            // back to "EventType" plus i when the key is missing.
            for (int i = 1; i < strColumns.Count; i++)
            {
                string strPath = string.Format("LogCatalogInfoItem.LogType{0}", i);
                DataGridTemplateColumn dtc = new DataGridTemplateColumn();
                dtc.Header = FindLanguage(strColumns[i], "EventType" + i);
                dtc.Width = 70;
                //textBlock Bind Style
                DataTemplate template = new DataTemplate();
                // The cell template built here matches the markup icon columns: a 10 by 10 image
                // whose source the converter derives from the LogType string.
                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Image));
                Binding binding = new Binding(strPath);
                binding.Converter = new DataColorConverter();
                factory.SetBinding(Image.SourceProperty, binding);
                factory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                factory.SetValue(HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);
                factory.SetValue(WidthProperty, 10.0);
                factory.SetValue(HeightProperty, 10.0);
                factory.SetValue(Image.StretchProperty, System.Windows.Media.Stretch.Fill);
                factory.SetValue(Image.SnapsToDevicePixelsProperty, true);
                template.VisualTree = factory;
                dtc.CellTemplate = template;
                DataGrid1.Columns.Add(dtc);
            }
        }

        /// <summary>
        /// Sets enabling for three states: reading (only Cancel enabled), idle with a catalog (the
        /// open, save and export buttons follow whether anything is ticked), and idle with no
        /// catalog (only read-all enabled). CanBeCheck calls it after every toggle, so the buttons
        /// track the selection.
        /// </summary>
        private void UpdateUI(bool bIsReading)
        {
            if (bIsReading)
            {
                ReadAllLogButton.IsEnabled = false;
                ReadLogFileButton.IsEnabled = false;
                SaveLogDataButton.IsEnabled = false;
                SaveCatalogButton.IsEnabled = false;
                CancelReadLogFileButton.IsEnabled = true;
                bt_Uncheck.IsEnabled = false;
                bt_SelectAll.IsEnabled = false;
                DataGrid1.IsEnabled = false;
            }
            else
            {
                if(_logViewModel.LogCatalogInfoWrapper.LogCatalogInfos.Count>0)
                {
                    this.IsOnline("");
                    ReadAllLogButton.IsEnabled = true;
                    if(SelLogCatalogInfos.Count > 0)
                    {
                        // 已读一览选中日志类型
                        ReadLogFileButton.IsEnabled = true;
                        SaveLogDataButton.IsEnabled = true;
                        SaveCatalogButton.IsEnabled = true;
                    }
                    else
                    {
                        // 已读一览未选中日志类型
                        ReadLogFileButton.IsEnabled = false;
                        SaveLogDataButton.IsEnabled = false;
                        SaveCatalogButton.IsEnabled = false;
                    }
                    CancelReadLogFileButton.IsEnabled = false;
                    bt_Uncheck.IsEnabled = true;
                    bt_SelectAll.IsEnabled = true;
                    DataGrid1.IsEnabled = true;
                }
                else
                { 
                    // 在线但未读日志
                    this.IsOnline("");
                    ReadAllLogButton.IsEnabled = true;
                    ReadLogFileButton.IsEnabled = false;
                    SaveLogDataButton.IsEnabled = false;
                    SaveCatalogButton.IsEnabled = false;
                    CancelReadLogFileButton.IsEnabled = false;
                    bt_Uncheck.IsEnabled = false;
                    bt_SelectAll.IsEnabled = false;
                    DataGrid1.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Values 1 to 99 show the reading text with a percentage, 100 shows the parsing text, 0
        /// clears the text, and values outside 0 to 100 leave the text as it was; for example 42
        /// shows the reading text followed by " [ 42% ] ". It sets controls directly, so it must
        /// run on the UI thread, as the end actions do through the Dispatcher.
        /// </summary>
        public void UpdateProssBar(int nRate)
        {
            progressBar1.Value = nRate;
            if (nRate<100 && 0<nRate)
            {
                ProgressBarName.Text = FindLanguage("Msg_Data_Reading", "数据读取中...").ToString() + " [ " + nRate.ToString() + "% ] ";
            }
            else if (nRate == 100)
            {
                ProgressBarName.Text = FindLanguage("Msg_Data_Prasing", "数据解析中...").ToString();
            }
            else if (nRate == 0)
            {
                ProgressBarName.Text = "";
            }
        }

        /// <summary>
        /// Forwards one parsed file to the view model; nothing happens if DataContext is not a
        /// LogViewModel.
        /// </summary>
        private void UpdateLogFileInfo(LogFileInfo logFileInfo)
        {
            LogViewModel logViewModel = this.DataContext as LogViewModel;
            if(logViewModel != null)
            {
                logViewModel.UpdateLogFileInfo(logFileInfo);
            }
        }

        /// <summary>
        /// An entry counts as ticked only when it is in the shared list and its IsSelect flag is
        /// also set.
        /// </summary>
        private bool IsCheck(LogCatalogInfo logCatalogInfo)
        {
            bool bIsSelected = false;
            if (SelLogCatalogInfos.Contains(logCatalogInfo) && logCatalogInfo.LogCatalogInfoItem.IsSelect)
            {
                bIsSelected = true;
            }
            return bIsSelected;
        }

        /// <summary>
        /// Toggles one entry: removes it and clears IsSelect if it is listed, otherwise adds it and
        /// sets IsSelect, then refreshes the buttons. Returns false only for null, which happens
        /// when a sender's DataContext is not a LogCatalogInfo.
        /// </summary>
        private bool CanBeCheck(LogCatalogInfo logCatalogInfo)
        {
            if(logCatalogInfo == null)
            {
                return false;
            }
            if(SelLogCatalogInfos.Contains(logCatalogInfo))
            {
                SelLogCatalogInfos.Remove(logCatalogInfo);
                logCatalogInfo.LogCatalogInfoItem.IsSelect = false;
            }
            else
            {
                SelLogCatalogInfos.Add(logCatalogInfo);
                logCatalogInfo.LogCatalogInfoItem.IsSelect = true;
            }
            UpdateUI(false);
            return true;
        }

        private void Checkboxbutton_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                LogCatalogInfo logCatalogInfo = checkBox.DataContext as LogCatalogInfo;
                CanBeCheck(logCatalogInfo);
            }
        }

        /// <summary>
        /// The markup wires this to the small grid above the table that shows the uploader and read
        /// date; a click there toggles every row currently selected in DataGrid1, so rows that were
        /// already ticked become unticked.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A disabled grid means a read is running or no catalog exists, so no toggling
            // happens.
            if (!DataGrid1.IsEnabled)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Released && DataGrid1 != null)
            {
                int nCount = DataGrid1.SelectedItems.Count;
                for (int i = 0; i < nCount; i++)
                {
                    LogCatalogInfo logCatalogInfo = DataGrid1.SelectedItems[i] as LogCatalogInfo;
                    CanBeCheck(logCatalogInfo);
                }
            }
        }
        
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                LogCatalogInfo logCatalogInfo = checkBox.DataContext as LogCatalogInfo;
                CanBeCheck(logCatalogInfo);
            }
        }

        // 查看更多按钮触发事件
        private void PopButton_Click(object sender, RoutedEventArgs e)
        {
            // 由于可挑选的信息太多，改为DataGrid控件，无筛选项
        }

        private void popup_lv_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 由于可挑选的信息太多，改为DataGrid控件，无筛选项
        }

        /// <summary>
        /// Each CanBeCheck call on element 0 removes that element, so every pass shrinks the list
        /// by one until it is empty; the row highlight is cleared afterwards.
        /// </summary>
        private void Button_UnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            while (SelLogCatalogInfos.Count>0)
            {
                CanBeCheck(SelLogCatalogInfos[0]);
            }
            DataGrid1.UnselectAll();
        }

        /// <summary>
        /// Only entries that IsCheck reports as unticked are toggled, so pressing the button twice
        /// does not untick a ticked entry.
        /// </summary>
        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            LogViewModel logViewModel = this.DataContext as LogViewModel;
            if (logViewModel != null)
            {
                foreach (LogCatalogInfo logCatalogInfo in logViewModel.LogCatalogInfoWrapper.LogCatalogInfos)
                {
                    if (!IsCheck(logCatalogInfo))
                    {
                        CanBeCheck(logCatalogInfo);
                    }
                }
            }
            DataGrid1.UnselectAll();
        }
        #endregion
        #region 多语言处理
        /// <summary>
        /// ID 2052 loads zh-CN.xaml and 2057 loads en-US.xaml from the langs folder, resolved
        /// relative to the site of origin. Any other ID leaves the existing resources in place, and
        /// FindLanguage then uses its defaults for keys it cannot find. Assigning Resources swaps
        /// the whole dictionary that the DynamicResource texts and FindLanguage read.
        /// </summary>
        private void InitLanguage(int intLanguageID)
        {
            _languageID = intLanguageID; 
            if (intLanguageID == 2052)
            {
                Resources = new ResourceDictionary() { Source = new Uri("pack://siteOfOrigin:,,,../langs/zh-CN.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (intLanguageID == 2057)
            {
                Resources = new ResourceDictionary() { Source = new Uri("pack://siteOfOrigin:,,,../langs/en-US.xaml", UriKind.RelativeOrAbsolute) };
            }
        }

        /// <summary>
        /// TryFindResource searches this control's resources and upward, returning null instead of
        /// throwing when the key is missing, so callers always get a string: either the found
        /// value's ToString or the supplied default.
        /// </summary>
        private string FindLanguage(string strKey, string strDefault)
        {
            string strValue = strDefault;
            object found =  TryFindResource(strKey);
            if(found != null)
            {
                strValue = found.ToString();
            }
            return strValue;
        }
        #endregion
        #region 写日志文件

        /// <summary>
        /// Builds an export table from ticked catalog entries only, with five fixed columns and
        /// then one per grid column from index 6 on, named by that column's header. Returns null
        /// when there is no view model, no grid or no catalog entries; an empty selection gives a
        /// table with columns and no rows.
        /// </summary>
        private DataTable LogCatalogInfoToDataTable()
        {
            LogViewModel oLogViewModel = this.DataContext as LogViewModel;
            if (oLogViewModel == null || DataGrid1 == null)
            {
                return null;
            }
            if(oLogViewModel.LogCatalogInfoWrapper.LogCatalogInfos.Count<=0)
            {
                return null;
            }
            System.Data.DataTable dataTable = new System.Data.DataTable();
            // nColumnCount is the grid column count; with 22 grid columns the table gets 5 + 16 = 21
            // columns.
            int nColumnCount = DataGrid1.Columns.Count;
            dataTable.Columns.Add(new DataColumn(FindLanguage("LogColumn_No", "序号")));
            dataTable.Columns.Add(new DataColumn(FindLanguage("LogColumn_FileNo", "文件编号")));
            dataTable.Columns.Add(new DataColumn(FindLanguage("LogColumn_Date", "日期")));
            dataTable.Columns.Add(new DataColumn(FindLanguage("LogColumn_Time", "时间")));
            dataTable.Columns.Add(new DataColumn(FindLanguage("LogColumn_SubModel", "子设备")));
            for (int i= 6; i<nColumnCount; i++)
            {
                string strHeader = DataGrid1.Columns[i].Header.ToString();
                dataTable.Columns.Add(new DataColumn(strHeader));
            }
            foreach(LogCatalogInfo itemData in oLogViewModel.LogCatalogInfoWrapper.LogCatalogInfos)
            {
                LogCatalogInfoItem logCatalogInfoItem = itemData.LogCatalogInfoItem;
                if (logCatalogInfoItem.IsSelect)
                {
                    DataRow itemRow = dataTable.NewRow();
                    itemRow[0] = logCatalogInfoItem.ID;
                    itemRow[1] = logCatalogInfoItem.FileID;
                    itemRow[2] = logCatalogInfoItem.Date;
                    itemRow[3] = logCatalogInfoItem.Time;
                    itemRow[4] = logCatalogInfoItem.SubType;
                    // Row indices 5 to nColumnCount - 2 line up with the table columns after the fixed
                    // five, and index i is filled from LogType(i - 4). With 22 grid columns, i
                    // runs from 5 to 20 and covers LogType1 to LogType16; a column past index 20
                    // would be left empty.
                    for (int i = 5; i < (nColumnCount - 1); i++)
                    {
                        if (i == 5)
                        {
                            // Any LogType value other than "-" is written as a check mark, and "-"
                            // is written unchanged.
                            if (logCatalogInfoItem.LogType1 != "-")
                            {
                                itemRow[5] = "√";
                            }
                            else
                            {
                                itemRow[5] = logCatalogInfoItem.LogType1;
                            }
                        } 
                        if (i == 6)
                        { 
                            if (logCatalogInfoItem.LogType2 != "-")
                            { 
                                itemRow[6] = "√";
                            }
                            else
                            {
                                itemRow[6] = logCatalogInfoItem.LogType2;
                            }
                        }
                        
                        if (i == 7)
                        {
                            if (logCatalogInfoItem.LogType3 != "-")
                            {
                                itemRow[7] = "√";
                            }
                            else
                            {
                                itemRow[7] = logCatalogInfoItem.LogType3;
                            }
                        }
                        
                        if (i == 8)
                        {
                            if (logCatalogInfoItem.LogType4 != "-")
                            {
                                itemRow[8] = "√";
                            }
                            else
                            {
                                itemRow[8] = logCatalogInfoItem.LogType4;
                            }
                        }
                        
                        if (i == 9)
                        {
                            if (logCatalogInfoItem.LogType5 != "-")
                            {
                                itemRow[9] = "√";
                            }
                            else
                            {
                                itemRow[9] = logCatalogInfoItem.LogType5;
                            }
                        }
                        
                        if (i == 10)
                        {
                            if (logCatalogInfoItem.LogType6 != "-")
                            {
                                itemRow[10] = "√";
                            }
                            else
                            {
                                itemRow[10] = logCatalogInfoItem.LogType6;
                            }
                        }
                        
                        if (i == 11)
                        {
                            if (logCatalogInfoItem.LogType7 != "-")
                            {
                                itemRow[11] = "√";
                            }
                            else
                            {
                                itemRow[11] = logCatalogInfoItem.LogType7;
                            }
                        }
                        
                        if (i == 12)
                        {
                            if (logCatalogInfoItem.LogType8 != "-")
                            {
                                itemRow[12] = "√";
                            }
                            else
                            {
                                itemRow[12] = logCatalogInfoItem.LogType8;
                            }
                        }
                        
                        if (i == 13)
                        {
                            if (logCatalogInfoItem.LogType9 != "-")
                            {
                                itemRow[13] = "√";
                            }
                            else
                            {
                                itemRow[13] = logCatalogInfoItem.LogType9;
                            }
                        }
                        
                        if (i == 14)
                        {
                            if (logCatalogInfoItem.LogType10 != "-")
                            {
                                itemRow[14] = "√";
                            }
                            else
                            {
                                itemRow[14] = logCatalogInfoItem.LogType10;
                            }
                        }
                        
                        if (i == 15)
                        {
                            if (logCatalogInfoItem.LogType11 != "-")
                            {
                                itemRow[15] = "√";
                            }
                            else
                            {
                                itemRow[15] = logCatalogInfoItem.LogType11;
                            }
                        }
                        
                        if (i == 16)
                        {
                            if (logCatalogInfoItem.LogType12 != "-")
                            {
                                itemRow[16] = "√";
                            }
                            else
                            {
                                itemRow[16] = logCatalogInfoItem.LogType12;
                            }
                        }
                        
                        if (i == 17)
                        {
                            if (logCatalogInfoItem.LogType13 != "-")
                            {
                                itemRow[17] = "√";
                            }
                            else
                            {
                                itemRow[17] = logCatalogInfoItem.LogType13;
                            }
                        }

                        if (i == 18)
                        {
                            if (logCatalogInfoItem.LogType14 != "-")
                            {
                                itemRow[18] = "√";
                            }
                            else
                            {
                                itemRow[18] = logCatalogInfoItem.LogType14;
                            }
                        }
                        
                        if (i == 19)
                        {
                            if (logCatalogInfoItem.LogType15 != "-")
                            {
                                itemRow[19] = "√";
                            }
                            else
                            {
                                itemRow[19] = logCatalogInfoItem.LogType15;
                            }
                        }
                        
                        if (i == 20)
                        {
                            if (logCatalogInfoItem.LogType16 != "-")
                            {
                                itemRow[20] = "√";
                            }
                            else
                            {
                                itemRow[20] = logCatalogInfoItem.LogType16;
                            }
                        }
                    }
                    dataTable.Rows.Add(itemRow);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Replaces any earlier viewer: the old window is closed with any exception ignored, and a
        /// new one is built from the view model and the shared selection list, given the current
        /// language and shown, and the row highlight in the grid is then cleared.
        /// </summary>
        private void ShowLogDataWnd()
        {
            LogViewModel logViewModel = this.DataContext as LogViewModel;
            if (logViewModel != null)
            {
                if (_logDataWnd != null)
                    try
                    {
                        _logDataWnd.Close();
                    }
                    catch { }
                _logDataWnd = new LogDataWnd(this, logViewModel, SelLogCatalogInfos);

                if (_logDataWnd != null)
                {
                    if (!_logDataWnd.IsVisible)
                    {
                        _logDataWnd.InitLanguage(_languageID);
                        _logDataWnd.Show();
                        DataGrid1.UnselectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Parses one file's raw bytes into a LogFileInfo and returns null if the array is null,
        /// shorter than nLen, or rejected by LogFileData.BuildData. FillLogFileDatas calls it on
        /// the UI thread and ReadAndSaveLogFile calls it on the read task.
        /// </summary>
        private LogFileInfo MakeLogFileInfo(int nFileID, byte[] byLogFileDatas, int nLen)
        {
            if (byLogFileDatas == null || byLogFileDatas.Length < nLen)
            {
                return null;
            }
            LogFileInfo tempLogFileInfo = new LogFileInfo();
            LogFileData tempLogFileData = new LogFileData(this);
            if (!tempLogFileData.BuildData(byLogFileDatas, nLen))
            {
                return null;
            }
            tempLogFileInfo.BuildFromData(tempLogFileData);
            return tempLogFileInfo;
        }
        #endregion
        #region 刷新事件记录

        /// <summary>
        /// Polls the log-count variable once a second on a thread-pool task. When a reading above
        /// the threshold differs from the last kept one, it shows the banner and a thin border
        /// around the table on the UI thread.
        /// </summary>
        private void RefreshNewEventLog()
        {
            tbNewEventLog.Visibility = Visibility.Collapsed;
            borderDataGrid.BorderThickness = new Thickness(0, 0, 0, 0);
            bRefreshNewEventLogExit = false;
            Task.Run(()=> {
                // The first reading becomes the baseline, so events already present at load do not
                // raise the banner.
                double nOldVal = _logViewModel.ReadVar(strLogCountAddress);
                while (true)
                {
                    Thread.Sleep(1 * 1000);
                    if(bRefreshNewEventLogExit)
                    {
                        break;
                    }
                    double nNewVal = _logViewModel.ReadVar(strLogCountAddress);
                    // Readings at or below 0.0001 are ignored and do not update the baseline. For
                    // example, with a baseline of 10 a reading of 0 is skipped, and a later 12
                    // shows the banner and becomes the new baseline.
                    if(nNewVal > 0.0001f)
                    {
                        if (nNewVal != nOldVal)
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.DataBind,new Action(() =>
                            {
                                tbNewEventLog.Visibility = Visibility.Visible;
                                borderDataGrid.BorderThickness = new Thickness(0.45, 0.45, 0.45, 0.45);
                            }));
                            // A change only ever shows the banner; it is hidden again by the
                            // read-all button or by the next call to this method.
                            nOldVal = nNewVal;
                        }
                    }
                }
            });
        }
        #endregion
        /// <summary>
        /// True when either read loop has been asked to stop; after a cancel or unload, each flag
        /// stays set until the next read of its kind resets it.
        /// </summary>
        public bool IsStop()
        {
            return (bReadLogCatalogExit || bReadLogFileExit);
        }
    }
}
