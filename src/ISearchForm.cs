/*
 * Lets SearchStdLogic.lookup open any screen as a picker: it sets SelectMode, shows the form
 * modally and reads SelectedValue on OK.
 */
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 検索フォームのインターフェースです(コード検索で表示し、選択されたコードを返す)
    /// </summary>
    public interface ISearchForm
    {
        Hashtable initValues { get; set; }
        bool SelectMode { get; set; }
        string SelectedValue { get; set; }
        DialogResult ShowDialog(IWin32Window owner);
    }
}
