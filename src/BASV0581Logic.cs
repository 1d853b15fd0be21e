/*
 * Drives a monthly purchase summary screen. initCustom sets panel visibility from code-table
 * settings, presets a target month and labels twelve month columns. doSearch checks input,
 * relabels the columns, stores the chosen summary key and unit as session-local values, then runs
 * the grid search. paint and paintMerge draw consecutive rows with the same supplier code and name
 * as one merged block. showDetail opens a detail list for the selected row over the whole target
 * month, and report sends the same month range and filter fields to the report caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 青果仕入集計表 BASV0581Logicクラスです
    /// </summary>
    public class BASV0581Logic : SearchStdLogic
    {
        /// <summary>
        /// The calling form, cast once in the constructor; passing a form that is not a BASV0581
        /// makes that explicit cast throw InvalidCastException.
        /// </summary>
        protected BASV0581 saveForm = null;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="_thisForm">呼び出し元Form</param>
        public BASV0581Logic(BaseSearchForm _thisForm)
            : base(_thisForm)
        {
            this.saveForm = (BASV0581)_thisForm;
        }

        /// <summary>
        /// 検索の前処理をここに実装します。
        /// </summary>
        protected override void beginSearch()
        {
        }

        /// <summary>
        /// 一覧選択の前処理をここに実装します。
        /// </summary>
        protected override void beginSelect()
        {
        } 

        /// <summary>
        /// フォーム固有の初期化実装
        /// </summary>
        protected override void initCustom()
        {
            createSession();

            // The eig group is shown only when the uri-eig setting is exactly "1", and the office
            // field is preset from the login session value either way.
            setGroupVisible("eig", "1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "uri-eig")));
            setFieldString("eig_cd", getSessionString("login_eig_cd"));

            // 値決め用パネルの表示制御
            setFieldVisible("nk_cond_panel", !"1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "ntyp-v0580")));
            // 品種表示制御
            setFieldVisible("rdo_hdcat", "1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "hdca-v0580")));

            // 数量チェックボックス表示制御
            setFieldVisible("chk_suryo", "1".Equals(CodeUtil.getName(ConstCls.CODESYBT_99, "sury-v0581")));

            // A setting of -2 moves the default two months back; int.TryParse would leave 0 on
            // failure, so the fallback restores -1.
            int offsetYm = -1;
            // Defaults to one month back when the setting is missing or not an integer.
            if (!int.TryParse(CodeUtil.getName("90", "v0581-yms"), out offsetYm))
                offsetYm = -1;
            // Only the first six characters (year and month) of the shifted date are kept as the
            // yyyymm target month.
            string wkAsYm = getAddMonth(getNowDate(), offsetYm).Substring(0, 6);

            // 対象月
            setFieldString("taisyo_ym", wkAsYm);

            // Must follow the taisyo_ym assignment, because the column headers are labelled
            // starting from that month.
            settingColHeaders();

            // 初期表示は「仕入金額」
            setFieldString("chk_sir_gaku", "1");

            // 帳票区分コンボ設定
            bool reportFlg = CodeUtil.getCodeMap(ConstCls.CODESYBT_B9).Count > 0;
            setGroupVisible("report", reportFlg);
            setFieldString("preview_flg", "1");
        }

        /// <summary>
        /// フィールドの状態を設定する
        /// </summary>
        void settingForm(bool isUpdated)
        {
        }

        /// <summary>
        /// カラムヘッダー設定
        /// </summary>
        private void settingColHeaders()
        {
            // With the ten-thousand unit selected, columns get format f1 and a width of 65;
            // otherwise they get format n and a width of 90.
            string fmt = ("1".Equals(getFieldString("rdo_tani_man")) ? "f1" : "n");
            int width = ("1".Equals(getFieldString("rdo_tani_man")) ? 65 : 90);
            BaseGrid grd = (BaseGrid)thisForm.getControl("grdList");
            string wkAsYm = getFieldString("taisyo_ym");
            // Columns kon_01 to kon_12 take consecutive months from taisyo_ym. For example, a
            // start month of 11 gives headers ending in /11, /12 and then /01 of the following
            // year.
            for (int i = 0; i < 12; i++)
            {
                string colId = "kon_" + (1 + i).ToString("00");
                grd.Columns[colId].HeaderText = wkAsYm.Substring(0, 4) + "/" + wkAsYm.Substring(4, 2);
                grd.Columns[colId].Width = width;
                grd.settingColType(colId, fmt);
                // Appending "01" gives getAddMonth a full yyyymmdd date, and the result is cut
                // back to yyyymm for the next header.
                wkAsYm = getAddMonth(wkAsYm + "01", 1).Substring(0, 6);
            }
            // The total column is 10 pixels wider than a month column and uses the same number
            // format.
            grd.Columns["kon_total"].Width = width + 10;
            grd.settingColType("kon_total", fmt);
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        public void doSearch()
        {
            // 入力チェック
            if (!checkNeed())
            {
                // A failed required-field check leaves the grid and its column headers unchanged.
                return; /* 有無条件NGならリターン */
            }

            // 入力確定
            setInput();

            // 選択項目を除いて初期化(選択項目は再作成不要)
            updateScriptCommit("loadOriginal");
            // Headers are rebuilt here because the target month or the unit may have changed since
            // initCustom.
            settingColHeaders();

            // 検索スクリプト引数セット
            string sum_kbn = "";
            // The radio fields are tested in this fixed order and the first one equal to "1" wins;
            // if none is set, sum_kbn is passed as an empty string.
            if ("1".Equals(getFieldString("rdo_hdcat")))
            {
                sum_kbn = "hdcat";
            }
            else if ("1".Equals(getFieldString("rdo_hcat")))
            {
                sum_kbn = "hcat";
            }
            else if ("1".Equals(getFieldString("rdo_hin")))
            {
                sum_kbn = "hin";
            }
            else if ("1".Equals(getFieldString("rdo_sir")))
            {
                sum_kbn = "sir";
            }
            else if ("1".Equals(getFieldString("rdo_tcat")))
            {
                sum_kbn = "tcat";
            }

            // These session-local values are the arguments that the grid search script reads.
            setSessionLocalString("sum_kbn", sum_kbn);
            // 単位
            setSessionLocalString("tani_i", sqlNullValue("1".Equals(getFieldString("rdo_tani_man")) ? "10000.0" : "1.0"));
            // The ten-thousand unit passes a divisor of 10000.0 with one decimal place; otherwise
            // it passes 1.0 with zero decimals, matching the f1 or n column format.
            setSessionLocalString("dp_i", sqlNullValue("1".Equals(getFieldString("rdo_tani_man")) ? "1" : "0"));

            // 検索実行
            searchGrid("grdList", true, false);
        }

        /// <summary>
        /// 呼び出し先フォームを取得します
        /// </summary>
        /// <param name="procId">検索キーのフィールドID</param>
        /// <returns>Formクラス</returns>
        protected override ISearchForm getSearchForm(string procId)
        {
            // 仕入先検索
            if (procId.Equals("sir_cd"))
            {
                // The sir_cd field opens BASV8030 and hin_cd opens BASV8010 as the lookup form.
                return (BaseSearchForm)AssemblyUtil.createInstance("BASV8030");
            }
            if (procId.Equals("hin_cd"))
            {
                return (BaseSearchForm)AssemblyUtil.createInstance("BASV8010");
            }

            // Any other field id has no lookup form.
            return null;
        }

        /// <summary>
        /// コマンド発行時の分岐実装
        /// </summary>
        /// <param name="paramAry">パラメータ配列</param>
        public void dispatch(string[] paramAry)
        {
        }

        /// <summary>
        /// 明細画面の起動
        /// </summary>
        public void showDetail()
        {
            // The key is always read from the sir_cd column of the selected row; an empty result
            // stops without opening anything.
            string rowValue = getListFieldSelectedValue("grdList", new string[] { "sir_cd" });

            // 明細表示なし
            if (string.IsNullOrEmpty(rowValue))
            {
                return;
            }

            // 受け渡し情報の生成
            Hashtable initMap = new Hashtable();
            initMap.Add("eig_cd", getFieldString("eig_cd"));
            initMap.Add("syori_ymd_fr", getFieldString("taisyo_ym") + "01");

            // The end date is the first of the next month minus one day, so the range covers the
            // whole target month; a 30-day month runs from day 01 to day 30.
            string edt = getAddDate(getAddMonth(getFieldString("taisyo_ym") + "01", 1), -1);
            initMap.Add("syori_ymd_to", edt);

            // 品区分
            if ("hdcat".Equals(getSessionString("sum_kbn")))
            {
                // When the session value sum_kbn is hdcat, the value from the sir_cd column is
                // passed as dcat_cd instead of sir_cd.
                initMap.Add("dcat_cd", rowValue);
            }
            // 仕入先
            else
            {
                initMap.Add("sir_cd", rowValue);
            }

            // 品目＋仕入先
            BaseSearchForm listForm = (BaseSearchForm)AssemblyUtil.createInstance("BASV0460");
            // initValues must be set before showModal so the detail form opens with the office,
            // date range and key already filled in.
            listForm.initValues = initMap;
            listForm.SelectMode = false;
            showModal(listForm);
        }

        /// <summary>
        /// Writes the current contents of grdList out through ExportUtil.outputExcel.
        /// </summary>
        public void export()
        {
            ExportUtil.outputExcel((BaseGrid)thisForm.getControl("grdList"));
        }

        /// <summary>
        /// グリッド行再描画
        /// </summary>
        /// <param name="e">ペイントイベントパラメータ</param>
        /// <returns>成功失敗</returns>
        public bool paint(DataGridViewCellPaintingEventArgs e)
        {
            // Walks upward from the painted row while the code:name key matches, to find the first
            // row of its group. For example, if rows 3 to 5 share a key, painting row 5 gives
            // group start 3 and an offset of 2 × RowTemplate.Height. Any exception is reported as
            // false.
            try
            {
                BaseGrid oList = (BaseGrid)thisForm.getControl("grdList");
                DataGridViewRow rowInfo = oList.Rows[e.RowIndex];
                string prevKey = DbUtil.getDbString(rowInfo.Cells["sir_cd"].Value) + ":"
                    + DbUtil.getDbString(rowInfo.Cells["sir_nm"].Value);
                // Holds a row index here; it is turned into a pixel distance only when paintMerge
                // is called.
                int yOffset = e.RowIndex;
                // 対象行の1行前に+して行が同じか比較、同じら確定まで参照
                if (e.RowIndex > 0)
                {
                    for (int i = e.RowIndex - 1; i >= 0; i--)
                    {
                        string nowKey = DbUtil.getDbString(oList.Rows[i].Cells["sir_cd"].Value) + ":"
                            + DbUtil.getDbString(oList.Rows[i].Cells["sir_nm"].Value);
                        if (nowKey.Equals(prevKey))
                        {
                            yOffset = i;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // The pixel offset is the number of rows above the painted row within the group,
                // multiplied by the template row height.
                paintMerge(e, oList, oList.Rows[yOffset], (e.RowIndex - yOffset) * oList.RowTemplate.Height);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 背景をペイントし、背景が変更されているため、テキストもペイントします
        /// </summary>
        private void paintMerge(DataGridViewCellPaintingEventArgs e, BaseGrid oList, DataGridViewRow rowInfo, int yOffset)
        {
            // The rectangle is moved up to the group's first row and then grows by the height of
            // each following row with the same key, so every cell in the group paints the same
            // full block.
            Rectangle rect = e.CellBounds;
            rect.Y -= yOffset;
            string prevKey = DbUtil.getDbString(rowInfo.Cells["sir_cd"].Value) + " "
                    + DbUtil.getDbString(rowInfo.Cells["sir_nm"].Value);

            // 対象行の1行以降に+して行が同じか比較、異なるなら終了
            for (int i = rowInfo.Index + 1; i < oList.RowCount; ++i)
            {
                string nowKey = DbUtil.getDbString(oList.Rows[i].Cells["sir_cd"].Value) + " "
                    + DbUtil.getDbString(oList.Rows[i].Cells["sir_nm"].Value);
                if (nowKey.Equals(prevKey))
                {
                    rect.Height += oList.Rows[i].Height;
                }
                else
                {
                    break;
                }
            }

            // Shifting the block one pixel left and up places its outline on the surrounding grid
            // line.
            rect.X -= 1;
            rect.Y -= 1;

            // Fills with the cell's back colour and outlines in the grid colour; the using blocks
            // dispose the brush and pen.
            using (SolidBrush brush = new SolidBrush(e.CellStyle.BackColor))
            using (Pen pen = new Pen(oList.GridColor))
            {
                e.Graphics.FillRectangle(brush, rect);
                e.Graphics.DrawRectangle(pen, rect);
            }


            TextFormatFlags flags = TextFormatFlags.Default;

            // Horizontal text alignment follows the column's default alignment (right, centre, or
            // default), and the text is always centred vertically.
            if (oList.Columns[e.ColumnIndex].DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight)
            {
                flags = TextFormatFlags.Right;
            }
            else if (oList.Columns[e.ColumnIndex].DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter)
            {
                flags = TextFormatFlags.HorizontalCenter;
            }
            else
            {
                flags = TextFormatFlags.Default;
            }

            // 透明で描画したくないなら下記2行を使用
            Color nowCol = e.CellStyle.ForeColor;
            // The formatted value is drawn across the whole merged rectangle rather than inside
            // the single cell bounds.
            TextRenderer.DrawText(e.Graphics, e.FormattedValue.ToString(), e.CellStyle.Font, rect, nowCol, flags | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// 帳票出力を行なう
        /// </summary>
        public void report()
        {
            // The finally block restores the cursor on every exit, including the early returns
            // before cursorWait is reached.
            try
            {
                string reportKind = ConstCls.CODESYBT_B9;
                string reportId = getFieldString("report_kind");

                // 帳票区分未設定時は何もしない
                Hashtable reportCode = CodeUtil.getObject(reportKind, reportId);

                // A null entry means report_kind has no match in the report code table, so focus
                // moves to that field.
                if (reportCode == null)
                {
                    focusField("report_kind");
                    return;
                }

                // プレビューフラグを取得する
                bool previewFl = "1".Equals(getFieldString("preview_flg"));

                // 処理継続の確認を取る
                if (MessageUtil.showMessage("HMSVCOMN_11") == System.Windows.Forms.DialogResult.Cancel)
                {
                    // Cancelling the confirmation ends before the cursor changes or any parameters
                    // are built.
                    return;
                }

                // カーソルを砂時計にする
                cursorWait(thisForm);

                // 帳票パラメータを作成する
                Hashtable prm = new Hashtable();
                prm.Add("s_id", getSessionString("s_id"));

                string wkAsYm = getFieldString("taisyo_ym");
                // taisyo_ym is split as yyyymm; the date range is built the same way as in
                // showDetail, from day 01 to the last day of the month.
                prm.Add("taisyo_y", wkAsYm.Substring(0, 4));
                prm.Add("taisyo_m", wkAsYm.Substring(4, 2));
                prm.Add("syori_ymd_fr", wkAsYm + "01");
                prm.Add("syori_ymd_to", getAddDate(getAddMonth(wkAsYm + "01", 1), -1));
                prm.Add("eig_cd", getFieldString("eig_cd"));
                prm.Add("sir_cat_cd", getFieldString("sir_cat_cd"));

                // Display names are looked up from code tables so the report can print them next
                // to the codes.
                prm.Add("sir_cat_nm", CodeUtil.getName(ConstCls.CODESYBT_45, getFieldString("sir_cat_cd")));
                // Each from and to pair gets the same field value, so every range in the report
                // covers a single code.
                prm.Add("dcat_cd_fr", getFieldString("hin_dcat_cd"));
                prm.Add("dcat_cd_to", getFieldString("hin_dcat_cd"));
                prm.Add("dcat_nm_fr", CodeUtil.getName(ConstCls.CODESYBT_14, getFieldString("hin_dcat_cd")));
                prm.Add("dcat_nm_to", CodeUtil.getName(ConstCls.CODESYBT_14, getFieldString("hin_dcat_cd")));
                prm.Add("cat_cd_fr", getFieldString("hin_cat_cd"));
                prm.Add("cat_cd_to", getFieldString("hin_cat_cd"));
                prm.Add("cat_nm_fr", CodeUtil.getName(ConstCls.CODESYBT_05, getFieldString("hin_cat_cd")));
                prm.Add("cat_nm_to", CodeUtil.getName(ConstCls.CODESYBT_05, getFieldString("hin_cat_cd")));
                prm.Add("sir_cd_fr", getFieldString("sir_cd"));
                prm.Add("sir_cd_to", getFieldString("sir_cd"));
                prm.Add("hin_cd_fr", getFieldString("hin_cd"));
                prm.Add("hin_cd_to", getFieldString("hin_cd"));

                // 帳票実行処理
                if (!ReportCaller.reportKanriNormal(reportKind, reportId, prm, previewFl))
                {
                    return;
                }
            }
            catch (Exception e)
            {
                // Rethrows to the caller after the finally block resets the cursor.
                throw e;
            }
            finally
            {
                cursorNormal(thisForm);
            }
        }
    }
}
