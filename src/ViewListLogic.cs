/*
 * Base logic for list screens that fills the grid "grdList" and hands back the chosen row. At
 * startup initCustom calls search(false), which stops at once unless a subclass makes
 * autoInitSearch return true. Any search that goes on runs checkNeed, then setInput, then the
 * setSearchCond hook, then searchGrid. select reads the getKeyFieldId column of the selected row.
 * In select mode it closes the form with that key, and otherwise it opens the getViewForm dialog
 * if there is one.
 */
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 一覧画面ロジックの基底クラスです
    /// </summary>
    public abstract class ViewListLogic : SearchStdLogic
    {
        public ViewListLogic(BaseSearchForm _thisForm)
            : base(_thisForm)
        {
        }

        /// <summary>
        /// 選択モードで行が返す値の列ID
        /// </summary>
        protected abstract string getKeyFieldId();

        /// <summary>
        /// 選択モード以外で行から開くフォーム(nullならなし)
        /// </summary>
        protected virtual BaseForm getViewForm()
        {
            return null;
        }

        protected virtual void setSearchCond()
        { }

        /// <summary>
        /// 起動時に検索するか
        /// </summary>
        protected virtual bool autoInitSearch()
        {
            return false;
        }

        protected override void initCustom()
        {
            search(false);
        }

        /// <summary>
        /// 検索(isUser: 利用者の操作。falseの起動時検索はautoInitSearchがtrueの時だけ)
        /// </summary>
        public void search(bool isUser)
        {
            // A user search (isUser true) skips the autoInitSearch check and goes straight to the
            // input check.
            if (!isUser && !autoInitSearch())
                return;
            if (!checkNeed())
                return;
            setInput();
            // The hook runs after setInput and before the grid query, and the base version does
            // nothing.
            setSearchCond();
            searchGrid("grdList", true, false);
        }

        /// <summary>
        /// 行の選択
        /// </summary>
        public void select()
        {
            string key = getListFieldSelectedValue("grdList", new string[] { getKeyFieldId() });
            // With an empty key the method returns, so it neither closes this form nor opens a
            // view form.
            if (key.Length == 0)
                return;
            if (thisForm.SelectMode)
            {
                beginSelect();
                thisForm.SelectedValue = key;
                // Setting DialogResult on a modally shown form closes it, and the caller reads
                // SelectedValue.
                thisForm.DialogResult = DialogResult.OK;
                return;
            }
            BaseForm viewForm = getViewForm();
            // With the default getViewForm (null), selecting a row outside select mode does
            // nothing.
            if (viewForm != null)
                viewForm.ShowDialog(thisForm);
        }
    }
}
