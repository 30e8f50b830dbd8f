using EvbevioLogData.Model;
using ObsaTix.View;
using System;
using System.IO;
using System.Linq;

namespace EvbevioLogData.ViewModel
{
    /// <summary>
    /// DataContext of the log panel: the catalog read from the device and the log files read
    /// from it, with the page that reads device variables.
    /// </summary>
    public class LogViewModel
    {
        private readonly PageView _pageView;

        public LogCatalogInfoWrapper LogCatalogInfoWrapper { get; } = new LogCatalogInfoWrapper();
        public LogFileInfo LogFileInfo { get; } = new LogFileInfo();

        public LogViewModel(PageView pageView)
        {
            _pageView = pageView;
        }

        public void AddLogCatalogInfo(LogCatalogInfo logCatalogInfo)
        {
            LogCatalogInfoWrapper.LogCatalogInfos.Add(logCatalogInfo);
            LogCatalogInfoWrapper.Uploader = Environment.UserName;
            LogCatalogInfoWrapper.ReadDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public void UpdateLogFileInfo(LogFileInfo logFileInfo)
        {
            LogFileInfo.BuildFromInfo(logFileInfo);
        }

        /// <summary>
        /// Writes the whole catalog, one tab-separated line per entry: number, file ID, date,
        /// time, sub device and the sixteen LogType texts.
        /// </summary>
        public void SaveLogCatalogData(string strFilePath)
        {
            File.WriteAllLines(strFilePath, LogCatalogInfoWrapper.LogCatalogInfos.Select(info => info.LogCatalogInfoItem).Select(item =>
                string.Join("\t", new object[] { item.ID, item.FileID, item.Date, item.Time, item.SubType }.Concat(item.LogTypes.Skip(1)))));
        }

        public double ReadVar(string strAddress)
        {
            return _pageView.ReadVarDl(strAddress);
        }
    }
}
