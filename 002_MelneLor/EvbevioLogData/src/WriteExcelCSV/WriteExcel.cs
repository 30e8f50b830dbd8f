using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Data;
using System.IO;

namespace EvbevioLogData.WriteExcelCSV
{
    /// <summary>
    /// Exports the catalog table: the save dialog and the two Excel writers (xls, and xlsx for the
    /// 2007 format).
    /// </summary>
    public static class WriteExcel
    {
        /// <summary>
        /// Asks where to export, offering the catalog list and both Excel formats, with the sub
        /// device as the proposed name; returns "" when the user cancels.
        /// </summary>
        public static string OpenSaveLogDirDialog(string strTypeFilter)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = strTypeFilter;
            dialog.Filter = "Log list (*.EvbevioDeviceLogList)|*.EvbevioDeviceLogList|Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls";
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }

        public static bool TabletoExcel(string strSheetName, DataTable dataTable, string strFilePath)
        {
            return Write(new HSSFWorkbook(), strSheetName, dataTable, strFilePath);
        }

        public static bool TabletoExcel07(string strSheetName, DataTable dataTable, string strFilePath)
        {
            return Write(new XSSFWorkbook(), strSheetName, dataTable, strFilePath);
        }

        private static bool Write(IWorkbook workbook, string strSheetName, DataTable dataTable, string strFilePath)
        {
            ISheet sheet = workbook.CreateSheet(strSheetName ?? "Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                header.CreateCell(i).SetCellValue(dataTable.Columns[i].ColumnName);
            }
            for (int nRow = 0; nRow < dataTable.Rows.Count; nRow++)
            {
                IRow row = sheet.CreateRow(nRow + 1);
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    row.CreateCell(i).SetCellValue(dataTable.Rows[nRow][i].ToString());
                }
            }
            try
            {
                using (FileStream stream = new FileStream(strFilePath, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }
    }
}
