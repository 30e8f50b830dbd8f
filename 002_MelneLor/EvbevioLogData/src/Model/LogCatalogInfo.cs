/*
 * Turns parsed catalog records into rows of the grid. LogCatalogInfo.BuildFromData copies one
 * LogCatalogData into its item, formatting the date and time and expanding the event flags into
 * marks. LogCatalogInfoItem then exposes these marks as fixed properties for binding.
 * LogCatalogInfoWrapper holds the collection the grid shows. Only IsSelect, Uploader and ReadDate
 * raise change notifications, so the other fields are not announced if they change after the grid
 * has bound them.
 */
using EvbevioLogData.Data;
using GarneLio.ViewModel;
using MelneLor.Interop;
using System.Collections.ObjectModel;

namespace EvbevioLogData.Model
{
    /// <summary>
    /// One row of the catalog grid: its list number, the device's file ID, date and time, sub
    /// device, and one LogType text per event type: "√" when it occurred, "-" when not.
    /// </summary>
    public class LogCatalogInfoItem : ViewModelBase
    {
        private bool _isSelect;

        public int ID { get; set; }
        public int FileID { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string SubType { get; set; }
        public bool IsSelect
        {
            get { return _isSelect; }
            set { _isSelect = value; OnPropertyChanged(nameof(IsSelect)); }
        }

        /// <summary>
        /// There are 17 slots and slot 0 is left unused, so LogTypes[i] lines up with LogType{i}
        /// and with LogCategory.ColumnCategorys[i]. SaveLogCatalogData skips slot 0 for the same
        /// reason.
        /// </summary>
        public string[] LogTypes { get; } = new string[17];

        /// <summary>
        /// Binding paths need named properties, so each of these only reads its array slot and
        /// raises no notification.
        /// </summary>
        public string LogType1 { get { return LogTypes[1]; } }
        public string LogType2 { get { return LogTypes[2]; } }
        public string LogType3 { get { return LogTypes[3]; } }
        public string LogType4 { get { return LogTypes[4]; } }
        public string LogType5 { get { return LogTypes[5]; } }
        public string LogType6 { get { return LogTypes[6]; } }
        public string LogType7 { get { return LogTypes[7]; } }
        public string LogType8 { get { return LogTypes[8]; } }
        public string LogType9 { get { return LogTypes[9]; } }
        public string LogType10 { get { return LogTypes[10]; } }
        public string LogType11 { get { return LogTypes[11]; } }
        public string LogType12 { get { return LogTypes[12]; } }
        public string LogType13 { get { return LogTypes[13]; } }
        public string LogType14 { get { return LogTypes[14]; } }
        public string LogType15 { get { return LogTypes[15]; } }
        public string LogType16 { get { return LogTypes[16]; } }
    }

    public class LogCatalogInfo
    {
        public LogCatalogInfoItem LogCatalogInfoItem { get; } = new LogCatalogInfoItem();

        public LogCatalogInfo(IProgressCallback callback)
        {
        }

        public void BuildFromData(int nNo, LogCatalogData logCatalogData)
        {
            // ID is the list number the caller passes in, kept apart from the FileID the device
            // sends.
            LogCatalogInfoItem.ID = nNo;
            LogCatalogInfoItem.FileID = logCatalogData.FileID;
            LogCatalogInfoItem.Date = logCatalogData.DateTime.ToString("yyyy-MM-dd");
            LogCatalogInfoItem.Time = logCatalogData.DateTime.ToString("HH:mm:ss");
            LogCatalogInfoItem.SubType = logCatalogData.SubType;
            for (int i = 1; i <= 16; i++)
            {
                // Bit i-1 decides type i. For example, EventFlags 0x0005 has bits 0 and 2 set, so
                // LogType1 and LogType3 get "√" and the other fourteen get "-".
                LogCatalogInfoItem.LogTypes[i] = (logCatalogData.EventFlags & (1 << (i - 1))) != 0 ? "√" : "-";
            }
        }
    }

    /// <summary>
    /// The catalog bound to the grid, with who read it and when.
    /// </summary>
    public class LogCatalogInfoWrapper : ViewModelBase
    {
        /// <summary>
        /// These record who read the catalog and when; LogViewModel sets both on every
        /// AddLogCatalogInfo.
        /// </summary>
        private string _uploader;
        private string _readDate;

        public ObservableCollection<LogCatalogInfo> LogCatalogInfos { get; } = new ObservableCollection<LogCatalogInfo>();
        public string Uploader
        {
            get { return _uploader; }
            set { _uploader = value; OnPropertyChanged(nameof(Uploader)); }
        }
        public string ReadDate
        {
            get { return _readDate; }
            set { _readDate = value; OnPropertyChanged(nameof(ReadDate)); }
        }
    }
}
