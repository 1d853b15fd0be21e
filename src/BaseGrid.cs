/*
 * Read-only list grid with whole-row selection. addGrid copies LockBackColor into each column and
 * calls settingColType for columns given a format.
 */
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 一覧グリッドです(参照のみ、新規行なし)
    /// </summary>
    public class BaseGrid : DataGridView
    {
        public Color LockBackColor { get; set; }

        public BaseGrid()
        {
            LockBackColor = Color.WhiteSmoke;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// 数値カラムの書式を設定します(n: 整数、f1/f2: 小数1/2桁、いずれも桁区切り)
        /// </summary>
        public void settingColType(string colId, string fmt)
        {
            // An f-prefixed code keeps its digits, so f2 gives N2; anything else, such as n, gives
            // N0. Under cultures that separate thousands with a comma, 1234.25 shows as 1,234.25
            // with N2 and 1,234 with N0.
            Columns[colId].DefaultCellStyle.Format = fmt.StartsWith("f") ? "N" + fmt.Substring(1) : "N0";
            Columns[colId].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }
    }
}
