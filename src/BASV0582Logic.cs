/*
 * Runs a purchase schedule inquiry grid with columns added at run time. setSearchCond compares the
 * date range with the last one used. When the range changes, createYoteiFields removes the columns
 * it added before, calls the getYoteiFields script and adds one read-only yotei_ column per
 * returned date. The dispatch command yotei_value runs searchYoteiValue, which fills those columns
 * from getYoteiValue rows matched on a "column-hin_cd" key. initCustom reads decimal settings,
 * sets the default date range and starts a search, and paint and paintMerge merge rows that share
 * the same hin_cd.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// (仕入予約照会) BASV0582Logicクラスです
    /// </summary>
    public class BASV0582Logic : ViewListLogic
    {
        /// <summary>
        /// Rows returned by getYoteiFields; null until the first build. The next rebuild uses it to
        /// remove the columns created from it.
        /// </summary>
        private ArrayList yoteiList = null;
        /// <summary>
        /// Names of the dynamic columns added by the last createYoteiFields call; searchYoteiValue
        /// fills only these and isSyoteiColumn tests membership against them.
        /// </summary>
        private ArrayList yoteiArray = null;

        /// <summary>
        /// The range the dynamic columns were last built for; both start empty, so the first call
        /// builds columns unless both date fields are empty as well.
        /// </summary>
        private string nowStt = "";
        private string nowEnd = "";

        // 単価小数点桁数
        private bool tankaSettingFlg = false;
        /// <summary>
        /// Digit counts read from code-table settings; int.TryParse sets them to 0 when a setting
        /// is missing or not numeric.
        /// </summary>
        private int tankaDecSize = 0;
        private int kingakuDecSize = 0;
        private int suryoDecSize = 0;

        /// <summary>
        /// (仕入予約照会) コンストラクタです
        /// </summary>
        /// <param name="_thisForm">呼び出し元Form</param>
        public BASV0582Logic(BaseSearchForm _thisForm)
            : base(_thisForm)
        {
        }

        /// <summary>
        /// 検索起動フォームの取得
        /// </summary>
        /// <returns>検索起動フォーム</returns>
        protected override BaseForm getViewForm()
        {
            return null;
        }

        /// <summary>
        /// 検索結果 主キー列取得
        /// </summary>
        /// <returns>検索結果 主キー列ID</returns>
        protected override string getKeyFieldId()
        {
            // The hin_cd column identifies each result row and is also the key used for merging
            // and for matching schedule values.
            return "hin_cd";
        }

        /// <summary>
        /// 検索条件セット
        /// </summary>
        protected override void setSearchCond()
        {
            string stt = getFieldString("syori_ymd_fr");
            string end = getFieldString("syori_ymd_to");
            // Columns are rebuilt only when either date has changed; an unchanged range skips the
            // getYoteiFields script entirely.
            if (!stt.Equals(nowStt) || !end.Equals(nowEnd))
            {
                nowStt = stt;
                nowEnd = end;
                // Must run after nowStt and nowEnd are updated, because createYoteiFields passes
                // those fields to the script.
                createYoteiFields();
            }
        }

        protected override bool autoInitSearch()
        {
            return true;
        }


        /// <summary>
        /// フォーム固有の初期化実装
        /// </summary>
        protected override void initCustom()
        {
            // 小数桁数取得
            settingTanka();
            // A missing or non-numeric setting leaves suryoDecSize at 0, so the quantity columns
            // keep their default format.
            int.TryParse(CodeUtil.getName(ConstCls.CODESYBT_99, "sir-su-dec"), out suryoDecSize);

            setGroupVisible("nendo", false);

            string nowDate = getNowDate();
            // The start date is this many days before today; a setting of -7 gives a range from
            // seven days ago to today.
            int periodAdd = -30;
            string v0552Date = CodeUtil.getName("90", "v0552-ymds");
            if (string.IsNullOrEmpty(v0552Date) == false)
            {
                // A non-numeric setting keeps the -30 default.
                if (!int.TryParse(v0552Date, out periodAdd))
                    periodAdd = -30;
            }
            setFieldString("syori_ymd_fr", getAddDate(nowDate, periodAdd));
            setFieldString("syori_ymd_to", nowDate);

            // Only a value of 2 produces a format (f2); any other positive size leaves the
            // quantity columns unchanged.
            if (suryoDecSize > 0)
            {
                string fmt = "";
                if (suryoDecSize == 2)
                {
                    fmt = "f2";
                }

                if (string.IsNullOrEmpty(fmt) == false)
                {
                    // 数量に対して小数桁設定
                    string[] aryObj = { "nyuko_su", "zan_su" };
                    BaseGrid grd = (BaseGrid)thisForm.getControl("grdList");
                    foreach (string obj in aryObj)
                    {
                        grd.settingColType(obj, fmt);
                    }
                }
            }

            // 検索
            search(false);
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
                // Only the sir_cd field has a lookup form; every other field returns null.
                return (ISearchForm)AssemblyUtil.createInstance("BASV8030");
            }

            return null;
        }

        /// <summary>
        /// コマンド発行時の分岐実装
        /// </summary>
        /// <param name="paramAry">パラメータ配列</param>
        public void dispatch(string[] paramAry)
        {
            // The second element carries the command name, and only yotei_value is acted on.
            if ("yotei_value".Equals(paramAry[1]))
            {
                searchYoteiValue();
            }
        }

        /// <summary>
        /// Writes the current grid contents out through ExportUtil.outputExcel.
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
            // Same merge logic as the code:name grouping used elsewhere, but keyed on hin_cd
            // alone; a null hin_cd makes ToString throw, and the catch turns that into false.
            try
            {
                BaseGrid oList = (BaseGrid)thisForm.getControl("grdList");
                DataGridViewRow rowInfo = oList.Rows[e.RowIndex];
                string prevKey = rowInfo.Cells["hin_cd"].Value.ToString();
                int yOffset = e.RowIndex;
                // 対象行の1行前に+して行が同じか比較、同じら確定まで参照
                if (e.RowIndex > 0)
                {
                    for (int i = e.RowIndex - 1; i >= 0; i--)
                    {
                        string nowKey = oList.Rows[i].Cells["hin_cd"].Value.ToString();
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
            // Moves the rectangle up to the group's first row, then extends it downward while the
            // following rows share the same hin_cd.
            Rectangle rect = e.CellBounds;
            rect.Y -= yOffset;
            string prevKey = rowInfo.Cells["hin_cd"].Value.ToString();

            // 対象行の1行以降に+して行が同じか比較、異なるなら終了
            for (int i = rowInfo.Index + 1; i < oList.RowCount; ++i)
            {
                string nowKey = oList.Rows[i].Cells["hin_cd"].Value.ToString();
                if (nowKey.Equals(prevKey))
                {
                    rect.Height += oList.Rows[i].Height;
                }
                else
                {
                    break;
                }
            }
            
            rect.X -= 1;
            rect.Y -= 1;

            using (SolidBrush brush = new SolidBrush(e.CellStyle.BackColor))
            using (Pen pen = new Pen(oList.GridColor))
            {
                e.Graphics.FillRectangle(brush, rect);
                e.Graphics.DrawRectangle(pen, rect);
            }

            TextFormatFlags flags = TextFormatFlags.Default;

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
            TextRenderer.DrawText(e.Graphics, e.FormattedValue.ToString(), e.CellStyle.Font, rect, nowCol, flags | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// GRIDフィールド生成
        /// </summary>
        private void createYoteiFields()
        {
            BaseGrid oList = (BaseGrid)thisForm.getControl("grdList");
            // Reset on every rebuild, so it lists only the columns added by this call.
            yoteiArray = new ArrayList();

            // 現在のフィールドを削除
            if (yoteiList != null)
            {
                // Removes columns by rebuilding their names from the previous list's syotei_ymd
                // values.
                foreach (Hashtable current in yoteiList)
                {
                    string codeHdrId = current["syotei_ymd"].ToString();
                    oList.Columns.Remove("yotei_" + codeHdrId);
                }
                yoteiList = null;
            }

            // 追加フィールド情報の取得
            setSessionLocalString("syori_ymd_fr", nowStt);
            setSessionLocalString("syori_ymd_to", nowEnd);
            yoteiList = selectScriptList("getYoteiFields");

            // 動的フィールド生成
            foreach (Hashtable current in yoteiList)
            {
                string codeHdrId = current["syotei_ymd"].ToString();
                string nameText = current["syotei_ymd_nm"].ToString();

                BaseGridTextBoxColumn addCol = new BaseGridTextBoxColumn();
                addCol.LockBackColor = oList.LockBackColor;
                addCol.Name = "yotei_" + codeHdrId;
                addCol.HeaderText = nameText;
                addCol.Width = 60;
                addCol.ReadOnly = true;
                addCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                addCol.Resizable = DataGridViewTriState.NotSet;
                // Quantities show two decimals when suryoDecSize is 2; otherwise the format "0"
                // rounds them to whole numbers.
                if (suryoDecSize == 2)
                {
                    addCol.DefaultCellStyle.Format = "f2";
                }
                else
                {
                    addCol.DefaultCellStyle.Format = "0";
                }
            
                oList.Columns.Add(addCol);
                yoteiArray.Add("yotei_" + codeHdrId);
            }
        }

        /// <summary>
        /// 予定値取得
        /// </summary>
        private void searchYoteiValue()
        {
            // Before any columns have been built there is nothing to fill.
            if (yoteiList == null)
            {
                return;
            }

            BaseGrid oList = (BaseGrid)thisForm.getControl("grdList");
            string key = "";
            Hashtable valMap = new Hashtable();

            // 予定数量取得
            ArrayList yoteiValues = selectScriptList("getYoteiValue");
            foreach (Hashtable current in yoteiValues)
            {
                // Hashtable.Add throws if the script returns the same key twice; only keys of the
                // form colId + "-" + hin_cd are ever looked up below.
                valMap.Add(getNullString(current["key"]), new string[2] {
                    getNullString(current["hin_cd"]), 
                    getNullString(current["val_suryo"])
                });
            }
            // 表示データ数量反映
            foreach (DataGridViewRow gridRow in oList.Rows)
            {
                foreach (string colId in yoteiArray)
                {
                    key = colId + "-" + getNullString(gridRow.Cells["hin_cd"].Value);
                    if (valMap.ContainsKey(key))
                    {
                        String[] val = (string[])valMap[key];
                        // Writes the quantity string (the second array element) into the matching
                        // dynamic column of that row.
                        gridRow.Cells[colId].Value = val[1];
                    }                    
                }
            }
        }

        /// <summary>
        /// Returns true only for columns added by the most recent createYoteiFields call, and false
        /// before any build.
        /// </summary>
        public bool isSyoteiColumn(string colId)
        {
            if (yoteiArray == null)
            {
                return false;
            }
            return yoteiArray.Contains(colId);
        }

        /// <summary>
        /// 単価桁数取得
        /// </summary>
        private void settingTanka()
        {
            // The flag is set before parsing, so the setting is read once per logic instance even
            // if it fails to parse.
            if (tankaSettingFlg)
            {
                return;
            }
            tankaSettingFlg = true;
            int.TryParse(CodeUtil.getName(ConstCls.CODESYBT_99, "sir-tn-dec"), out tankaDecSize);

            // As with quantities, only a digit count of 2 applies the f2 format to the tanka
            // column.
            if (tankaDecSize > 0)
            {
                string fmt = "";
                if (tankaDecSize == 2)
                {
                    fmt = "f2";
                }

                if (string.IsNullOrEmpty(fmt) == false)
                {
                    // 単価に対して小数桁設定
                    string[] aryObj = { "tanka" };
                    BaseGrid grd = (BaseGrid)thisForm.getControl("grdList");
                    foreach (string obj in aryObj)
                    {
                        grd.settingColType(obj, fmt);
                    }
                }
            }
        }
    }
}
