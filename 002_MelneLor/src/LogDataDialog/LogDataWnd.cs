using EvbevioLogData.Model;
using EvbevioLogData.ViewModel;
using ObsaTix.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MelneLor.LogDataDialog
{
    /// <summary>
    /// Viewer of the log files read last: one tab per file, headed by its catalog entry, holding
    /// the file's samples in a grid.
    /// </summary>
    public class LogDataWnd : Window
    {
        public LogDataWnd(PageView owner, LogViewModel logViewModel, List<LogCatalogInfo> logCatalogInfos)
        {
            Owner = Window.GetWindow(owner);
            Width = 900;
            Height = 600;
            TabControl tabControl = new TabControl();
            foreach (LogFileBody body in logViewModel.LogFileInfo.LogFileBodys)
            {
                LogCatalogInfoItem item = logCatalogInfos.Select(info => info.LogCatalogInfoItem).FirstOrDefault(i => i.FileID == body.FileID);
                string strHeader = item == null ? body.FileID.ToString() : item.SubType + " " + item.Date + " " + item.Time;
                DataGrid dataGrid = new DataGrid { IsReadOnly = true, ItemsSource = body.ToDataTable().DefaultView };
                tabControl.Items.Add(new TabItem { Header = strHeader, Content = dataGrid });
            }
            Content = tabControl;
        }

        /// <summary>
        /// Same language files as LogMainControl: 2052 Chinese, 2057 English; the title comes from
        /// Title_LogData.
        /// </summary>
        public void InitLanguage(int intLanguageID)
        {
            if (intLanguageID == 2052)
            {
                Resources = new ResourceDictionary() { Source = new Uri("pack://siteOfOrigin:,,,../langs/zh-CN.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (intLanguageID == 2057)
            {
                Resources = new ResourceDictionary() { Source = new Uri("pack://siteOfOrigin:,,,../langs/en-US.xaml", UriKind.RelativeOrAbsolute) };
            }
            Title = (TryFindResource("Title_LogData") ?? "").ToString();
        }
    }
}
