using EvbevioLogData.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace EvbevioLogData.Model
{
    /// <summary>
    /// The samples of one log file: one row per sample time, one column per channel.
    /// </summary>
    public class LogFileBody
    {
        public int FileID { get; set; }
        public int ChannelCount { get; set; }
        public List<short[]> Rows { get; set; }

        public DataTable ToDataTable()
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("No");
            for (int i = 1; i <= ChannelCount; i++)
            {
                dataTable.Columns.Add("CH" + i);
            }
            for (int nRow = 0; nRow < Rows.Count; nRow++)
            {
                dataTable.Rows.Add(new object[] { nRow + 1 }.Concat(Rows[nRow].Cast<object>()).ToArray());
            }
            return dataTable;
        }
    }

    /// <summary>
    /// The log files read so far, in read order.
    /// </summary>
    public class LogFileInfo
    {
        public List<LogFileBody> LogFileBodys { get; } = new List<LogFileBody>();

        public void BuildFromData(LogFileData logFileData)
        {
            LogFileBodys.Add(new LogFileBody { FileID = logFileData.FileID, ChannelCount = logFileData.ChannelCount, Rows = logFileData.Rows });
        }

        public void BuildFromInfo(LogFileInfo logFileInfo)
        {
            if (logFileInfo != null)
            {
                LogFileBodys.AddRange(logFileInfo.LogFileBodys);
            }
        }

        public void Clear()
        {
            LogFileBodys.Clear();
        }

        /// <summary>
        /// Writes body i as the CSV file strPath/fileNames[i].csv; false when there is nothing to
        /// write, a name is missing or a file cannot be written.
        /// </summary>
        public bool SaveData(string strPath, List<string> fileNames)
        {
            if (LogFileBodys.Count == 0 || fileNames.Count < LogFileBodys.Count)
            {
                return false;
            }
            try
            {
                for (int i = 0; i < LogFileBodys.Count; i++)
                {
                    DataTable dataTable = LogFileBodys[i].ToDataTable();
                    IEnumerable<string> lines = dataTable.Rows.Cast<DataRow>().Select(row => string.Join(",", row.ItemArray));
                    File.WriteAllLines(Path.Combine(strPath, fileNames[i] + ".csv"), new[] { string.Join(",", dataTable.Columns.Cast<DataColumn>()) }.Concat(lines));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }
    }
}
