/*
 * Screen base class that adds the ISearchForm state. The logic applies initValues on Load, and
 * lookup sets SelectMode and reads SelectedValue after an OK dialog result.
 */
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// 各画面の基底フォームです
    /// </summary>
    public class BaseSearchForm : BaseForm, ISearchForm
    {
        /// <summary>
        /// 起動時に項目へ設定する値
        /// </summary>
        public Hashtable initValues { get; set; }
        /// <summary>
        /// 選択モード(一覧の行を選ぶとキー値を返して閉じる)
        /// </summary>
        public bool SelectMode { get; set; }
        public string SelectedValue { get; set; }

        public BaseSearchForm(string id, string title)
            : base(id, title)
        {
        }
    }
}
