/*
 * Drives a search form: initCustom shows or hides groups and fields from code-table settings and
 * presets a one-month date range, doSearch stores the conditions in the session and fills grdList,
 * and showDetail, export and report act on that grid or those fields. doSearch writes the session
 * key sum_kbn, which showDetail later reads to decide which code it passes on, so a detail opened
 * before any search sees whatever sum_kbn the session already holds.
 */
using System;
using System.Collections;
using torrelio;

namespace torrelio
{
    public class BASV0580Logic : SearchStdLogic
    {
        protected BASV0580 saveForm = null;

        public BASV0580Logic(BaseSearchForm _thisForm)
            : base(_thisForm)
        {
            // The cast throws InvalidCastException if the form passed in is not a BASV0580.
            saveForm = (BASV0580)_thisForm;
        }

        protected override void beginSearch()
        { }

        protected override void beginSelect()
        { }

        protected override void initCustom()
        {
            createSession();
            // Each visibility switch is on only when its code-table entry is exactly "1"; any
            // other value, including empty, gives the opposite state.
            setGroupVisible("eig", "1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "sir-eig")));
            setFieldString("eig_cd", getSessionString("login_eig_cd"));
            setFieldVisible("nk_cond_panel", !"1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "ntyp-v0580")));
            setFieldVisible("rdo_hdcat", "1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "hdca-v0580")));
            setFieldVisible("rdo_hmcat", "1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "hmca-v0580")));
            int ym = -1;
            // TryParse leaves ym at 0 when it fails, so the value is set back to -1 to keep the
            // default month offset when the setting is missing or not an integer.
            if (!int.TryParse(CodeUtil.getName("90", "v0580-yms"), out ym))
                ym = -1;
            // Only the first six characters of the shifted date are kept, and "01" is then
            // appended to make the first day of that month.
            string ymd = getAddMonth(getNowDate(), ym).Substring(0, 6);
            setFieldString("syori_ymd_fr", ymd + "01");
            // The end date is one day before the first of the next month, which is the last day of
            // the start month.
            setFieldString("syori_ymd_to", getAddDate(getAddMonth(ymd + "01", 1), -1));
            // The report group appears only when code kind B8 has entries, the same kind that
            // report() looks reports up in.
            bool reportNormalFound = CodeUtil.getCodeMap("B8").Count > 0;
            setGroupVisible("report", reportNormalFound);
            setFieldString("preview_flg", "1");
        }

        private void settingForm(bool isUpdated)
        {
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        public void doSearch()
        {
            if (!checkNeed())
                return;

            setInput();
            // Empty bounds are replaced only in the session, with "00000000" and "99999999", so
            // the search is open at that end while the on-screen fields stay blank.
            if (string.IsNullOrEmpty(getSessionString("syori_ymd_fr")))
                setSessionLocalString("syori_ymd_fr", "00000000");
            if (string.IsNullOrEmpty(getSessionString("syori_ymd_to")))
                setSessionLocalString("syori_ymd_to", "99999999");
            updateScriptCommit("loadOriginal");

            // The radio buttons are tested in this order and the first one set to "1" wins; if
            // none is set, sum_kbn is stored as an empty string.
            string sum_kbn = "";
            if ("1".Equals(getFieldString("rdo_hdcat")))
                sum_kbn = "hdcat";
            else if ("1".Equals(getFieldString("rdo_hmcat")))
                sum_kbn = "hmcat";
            else if ("1".Equals(getFieldString("rdo_hcat")))
                sum_kbn = "hcat";
            else if ("1".Equals(getFieldString("rdo_hin")))
                sum_kbn = "hin";
            else if ("1".Equals(getFieldString("rdo_sir")))
                sum_kbn = "sir";
            else if ("1".Equals(getFieldString("rdo_tcat")))
                sum_kbn = "tcat";
            setSessionLocalString("sum_kbn", sum_kbn);

            searchGrid("grdList", true, false);
        }

        protected override ISearchForm getSearchForm(string procId)
        {
            // Picks the lookup form for a field id, and returns null for any other id.
            if ("sir_cd".Equals(procId))
            {
                return (BaseSearchForm)AssemblyUtil.createInstance("BASV8030");
            }
            else if ("hin_cd".Equals(procId))
            {
                return (BaseSearchForm)AssemblyUtil.createInstance("BASV8010");
            }
            return null;
        }

        public void dispatch(string[] paramAry)
        { }

        public void showDetail()
        {
            // Takes the sir_cd column of the selected row; with no selection or an empty value,
            // nothing opens.
            string code = getListFieldSelectedValue("grdList", new string[] { "sir_cd" });
            if (string.IsNullOrEmpty(code))
                return;
            Hashtable initValue = new Hashtable();
            initValue.Add("eig_cd", getFieldString("eig_cd"));
            initValue.Add("syori_ymd_fr", getFieldString("syori_ymd_fr"));
            initValue.Add("syori_ymd_to", getFieldString("syori_ymd_to"));
            // For hmcat only the first two characters are passed as dcat_cd, so a code shorter
            // than two characters throws ArgumentOutOfRangeException.
            if ("hdcat".Equals(getSessionString("sum_kbn")))
                initValue.Add("dcat_cd", code);
            else if ("hmcat".Equals(getSessionString("sum_kbn")))
                initValue.Add("dcat_cd", code.Substring(0, 2));
            else
                initValue.Add("sir_cd", code);
            // The detail form receives the filters through initValues and opens modally with
            // SelectMode off.
            BaseSearchForm thisSearchForm = (BaseSearchForm)AssemblyUtil.createInstance("BASV0460");
            thisSearchForm.initValues = initValue;
            thisSearchForm.SelectMode = false;
            showModal(thisSearchForm);
        }

        public void export()
        {
            ExportUtil.outputExcel((BaseGrid)thisForm.getControl("grdList"));
        }

        public void report()
        {
            try
            {
                string reportKind = "B8";
                string reportId = getFieldString("report_kind");
                Hashtable reportData = CodeUtil.getObject(reportKind, reportId);
                // An unknown report id moves focus back to the report kind field and stops before
                // any confirmation.
                if (reportData == null)
                {
                    focusField("report_kind");
                    return;
                }

                bool preview = "1".Equals(getFieldString("preview_flg"));
                // A Cancel answer returns here, and the finally block still runs cursorNormal.
                if (MessageUtil.showMessage("HMSVCOMN_11") == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                cursorWait(thisForm);

                Hashtable reportParameter = new Hashtable();
                reportParameter.Add("s_id", getSessionString("s_id"));
                reportParameter.Add("syori_ymd_fr", getFieldString("syori_ymd_fr"));
                reportParameter.Add("syori_ymd_to", getFieldString("syori_ymd_to"));
                reportParameter.Add("eig_cd", getFieldString("eig_cd"));
                reportParameter.Add("sir_cat_cd", getFieldString("sir_cat_cd"));
                reportParameter.Add("sir_cat_nm", CodeUtil.getName(ConstCls.CODESYBT_45, getFieldString("sir_cat_cd")));
                // Each range takes the same single field for both its from and to bounds, so it
                // narrows to one code or stays empty.
                reportParameter.Add("dcat_cd_fr", getFieldString("hin_dcat_cd"));
                reportParameter.Add("dcat_cd_to", getFieldString("hin_dcat_cd"));
                reportParameter.Add("dcat_nm_fr", CodeUtil.getName(ConstCls.CODESYBT_14, getFieldString("hin_dcat_cd")));
                reportParameter.Add("dcat_nm_to", CodeUtil.getName(ConstCls.CODESYBT_14, getFieldString("hin_dcat_cd")));
                reportParameter.Add("cat_cd_fr", getFieldString("hin_cat_cd"));
                reportParameter.Add("cat_cd_to", getFieldString("hin_cat_cd"));
                reportParameter.Add("cat_nm_fr", CodeUtil.getName(ConstCls.CODESYBT_05, getFieldString("hin_cat_cd")));
                reportParameter.Add("cat_nm_to", CodeUtil.getName(ConstCls.CODESYBT_05, getFieldString("hin_cat_cd")));
                reportParameter.Add("sir_cd_fr", getFieldString("sir_cd"));
                reportParameter.Add("sir_cd_to", getFieldString("sir_cd"));
                reportParameter.Add("hin_cd_fr", getFieldString("hin_cd"));
                reportParameter.Add("hin_cd_to", getFieldString("hin_cd"));

                if (!ReportCaller.reportKanriNormal(reportKind, reportId, reportParameter, preview))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the cursor is
                // always reset.
                cursorNormal(thisForm);
            }
        }
    }
}
