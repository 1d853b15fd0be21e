/*
 * Base class for screen logic. It holds the form and a session table whose entries become @name
 * parameters of the sections in Scripts/<form Name>.sql. A typical action copies fields with
 * setInput, runs a section with selectScriptList or searchGrid, and shows the rows in a grid. The
 * form's Load event first applies initValues and then calls initCustom. Subclasses override the
 * hooks and getSearchForm, and the form's execute calls their public methods by name.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 検索画面ロジックの基底クラスです(項目・セッション・日付・スクリプト・一覧・コード検索)
    /// </summary>
    public abstract class SearchStdLogic
    {
        /// <summary>
        /// The form that created this logic. All field access goes through it.
        /// </summary>
        protected BaseSearchForm thisForm = null;
        /// <summary>
        /// セッション値(ログイン値、setInputで写した項目値、ローカル値)。スクリプトの@名前に設定されます
        /// </summary>
        private Hashtable session = new Hashtable();

        public SearchStdLogic(BaseSearchForm _thisForm)
        {
            thisForm = _thisForm;
            // ログインの代わりにApp.configの値を使います
            session["login_eig_cd"] = DbUtil.getSetting("login_eig_cd");
            // Load runs after all constructors, so subclass fields are ready. initValues are
            // written before initCustom so that it sees them, and each key and value must be a
            // string.
            thisForm.Load += delegate
            {
                if (thisForm.initValues != null)
                {
                    foreach (DictionaryEntry entry in thisForm.initValues)
                        setFieldString((string)entry.Key, (string)entry.Value);
                }
                initCustom();
            };
        }

        protected virtual void initCustom()
        { }

        protected virtual void beginSearch()
        { }

        protected virtual void beginSelect()
        { }

        /// <summary>
        /// 項目のコード検索に使うフォーム(なければnull)
        /// </summary>
        protected virtual ISearchForm getSearchForm(string procId)
        {
            return null;
        }

        /// <summary>
        /// コード検索: 選択されたコードを項目に設定します
        /// </summary>
        public void lookup(string fieldId)
        {
            // The default getSearchForm returns null, so lookup buttons do nothing unless a
            // subclass supplies a form.
            ISearchForm searchForm = getSearchForm(fieldId);
            if (searchForm == null)
                return;
            searchForm.SelectMode = true;
            // Only an OK result writes SelectedValue into the field; any other result leaves the
            // field unchanged.
            if (searchForm.ShowDialog(thisForm) == DialogResult.OK)
                setFieldString(fieldId, searchForm.SelectedValue);
        }

        protected DialogResult showModal(BaseSearchForm form)
        {
            return form.ShowDialog(thisForm);
        }

        protected void cursorWait(Form form)
        {
            form.Cursor = Cursors.WaitCursor;
        }

        protected void cursorNormal(Form form)
        {
            form.Cursor = Cursors.Default;
        }

        // 項目

        protected string getFieldString(string id)
        {
            return thisForm.getFieldString(id);
        }

        protected void setFieldString(string id, string value)
        {
            thisForm.setFieldString(id, value);
        }

        protected void setFieldVisible(string id, bool visible)
        {
            thisForm.setVisible(id, visible);
        }

        protected void setGroupVisible(string id, bool visible)
        {
            // Group panels are registered under their group id, so the same setVisible call hides
            // a whole group.
            thisForm.setVisible(id, visible);
        }

        protected void focusField(string id)
        {
            thisForm.getControl(id).Select();
        }

        /// <summary>
        /// 必須項目の入力チェック(未入力ならメッセージを表示してフォーカスを移します)
        /// </summary>
        protected bool checkNeed()
        {
            foreach (string id in thisForm.needFields)
            {
                // Input that is only whitespace counts as empty. Only the first empty field is
                // reported and focused.
                if (getFieldString(id).Trim().Length == 0)
                {
                    MessageUtil.showMessage("HMSVCOMN_01");
                    focusField(id);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 入力確定: 全項目の値をセッションへ写します
        /// </summary>
        protected void setInput()
        {
            // Overwrites session entries with the current strings, with checks and radios stored
            // as "1" or "0". Call this before running scripts so they see the current input.
            foreach (string id in thisForm.fieldIds)
                session[id] = getFieldString(id);
        }

        // セッション

        protected void createSession()
        {
            // Stores a fresh 32-digit hex id as s_id on each call.
            session["s_id"] = Guid.NewGuid().ToString("N");
        }

        protected string getSessionString(string key)
        {
            // A missing key, null or DBNull gives "".
            return getNullString(session[key]);
        }

        protected void setSessionLocalString(string key, string value)
        {
            session[key] = value;
        }

        /// <summary>
        /// 空文字をSQLのNULLにします
        /// </summary>
        protected string sqlNullValue(string value)
        {
            // selectList binds null as SQL NULL, so an empty value passed through this and stored
            // with setSessionLocalString reaches scripts as NULL, not as an empty string.
            return string.IsNullOrEmpty(value) ? null : value;
        }

        protected string getNullString(object value)
        {
            return DbUtil.getDbString(value);
        }

        // 日付(yyyyMMdd)

        protected string getNowDate()
        {
            return DateTime.Today.ToString("yyyyMMdd");
        }

        protected string getAddDate(string ymd, int days)
        {
            // ymd must be exactly eight digits in yyyyMMdd form; otherwise ParseExact throws
            // FormatException.
            return DateTime.ParseExact(ymd, "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(days).ToString("yyyyMMdd");
        }

        protected string getAddMonth(string ymd, int months)
        {
            // AddMonths clamps to the last day of the month, so the 31st plus one month into a
            // 30-day month gives the 30th.
            return DateTime.ParseExact(ymd, "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(months).ToString("yyyyMMdd");
        }

        // スクリプト(Scripts/画面ID.sql の区分)

        protected void updateScriptCommit(string section)
        {
            // Runs the section through selectList, which commits its transaction. Any rows
            // returned are discarded.
            selectScriptList(section);
        }

        protected ArrayList selectScriptList(string section)
        {
            // The whole session, including login_eig_cd and the values copied by setInput, is
            // offered as parameters.
            return DbUtil.selectList(DbUtil.getScript(thisForm.Name, section), session);
        }

        /// <summary>
        /// 一覧と同じ名前の区分を実行し、列名ごとに一覧の行へ設定します
        /// </summary>
        protected void searchGrid(string gridId, bool clear, bool noDataMessage)
        {
            beginSearch();
            BaseGrid grid = (BaseGrid)thisForm.getControl(gridId);
            // The query runs before the grid is cleared, so a failing script leaves the old rows
            // in place.
            ArrayList list = selectScriptList(gridId);
            if (clear)
                grid.Rows.Clear();
            foreach (Hashtable row in list)
            {
                DataGridViewRow gridRow = grid.Rows[grid.Rows.Add()];
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    // Result columns are matched to grid columns by name. Unmatched result columns
                    // are ignored, and grid columns missing from the row stay empty.
                    if (row.ContainsKey(column.Name))
                        gridRow.Cells[column.Name].Value = row[column.Name];
                }
            }
            // The message shows only when there are zero rows, after any clearing.
            if (noDataMessage && list.Count == 0)
                MessageUtil.showMessage("HMSVCOMN_02");
        }

        /// <summary>
        /// 一覧の選択行の値(カンマ区切り、未選択なら空)
        /// </summary>
        protected string getListFieldSelectedValue(string gridId, string[] columns)
        {
            DataGridViewRow row = ((BaseGrid)thisForm.getControl(gridId)).CurrentRow;
            // There is no current row when, for example, the grid is empty.
            if (row == null)
                return "";
            ArrayList values = new ArrayList();
            foreach (string column in columns)
                values.Add(getNullString(row.Cells[column].Value));
            // For example, columns hin_cd and sir_cd give the two cell values joined with a comma.
            // Empty and DBNull cells contribute "".
            return string.Join(",", values.ToArray());
        }
    }
}
