/*
 * Writes a grid to a new .xlsx file named after its form and returns the path. getOutputPath picks
 * the folder and a timestamped file name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;

namespace torrelio
{
    /// <summary>
    /// 一覧のExcel出力です
    /// </summary>
    public class ExportUtil
    {
        /// <summary>
        /// 出力ファイル名(App.configのexport_dir、なければマイドキュメントに 名前_日時)
        /// </summary>
        public static string getOutputPath(string name, string extension)
        {
            string dir = DbUtil.getSetting("export_dir");
            if (dir.Length == 0)
                dir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // Creates the folder if it does not exist. The millisecond timestamp gives repeated
            // exports distinct names unless two fall in the same millisecond.
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + extension);
        }

        /// <summary>
        /// 表示中のカラムの見出しと表示値を.xlsxに出力します
        /// </summary>
        public static string outputExcel(BaseGrid grid)
        {
            string path = getOutputPath(grid.FindForm().Name, ".xlsx");
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.Worksheets.Add(grid.FindForm().Name);
                int col = 0;
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    // Hidden columns are skipped and col advances only for shown ones, so the
                    // sheet has no blank columns.
                    if (!column.Visible)
                        continue;
                    sheet.Cell(1, ++col).SetValue(column.HeaderText);
                    foreach (DataGridViewRow row in grid.Rows)
                        sheet.Cell(row.Index + 2, col).SetValue(DbUtil.getDbString(row.Cells[column.Index].FormattedValue));
                }
                book.SaveAs(path);
            }
            return path;
        }
    }
}
