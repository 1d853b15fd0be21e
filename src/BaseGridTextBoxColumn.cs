/*
 * Column type used by addGrid. LockBackColor has no storage of its own; it reads and writes the
 * column's default cell background color.
 */
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 一覧の文字列カラムです
    /// </summary>
    public class BaseGridTextBoxColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// 入力不可セルの背景色
        /// </summary>
        public Color LockBackColor
        {
            get { return DefaultCellStyle.BackColor; }
            set { DefaultCellStyle.BackColor = value; }
        }
    }
}
