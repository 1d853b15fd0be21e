/*
 * Builds the produce purchase summary screen. It extends the BASV0580 layout with a unit choice,
 * amount and quantity checks, and a grid of twelve kon_ columns plus a total. A CellPainting
 * handler lets the logic draw the code and name cells of each row group itself.
 */
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 青果仕入集計表 画面
    /// </summary>
    public class BASV0581 : BaseSearchForm
    {
        public BASV0581()
            : base("BASV0581", "青果仕入集計表")
        {
            group("eig");
            addText("eig_cd", "営業所", false);
            group(null);
            addText("taisyo_ym", "対象月", true);
            addChoice("nk_cond_panel", "値決め", ":全て", "1:値決め済", "0:未値決め");
            group("sum");
            addRadio("rdo_hdcat", "品大分類", false);
            addRadio("rdo_hcat", "品区分", false);
            addRadio("rdo_hin", "品目", false);
            addRadio("rdo_sir", "仕入先", true);
            addRadio("rdo_tcat", "仕入先分類", false);
            // A separate panel keeps the two unit radios exclusive among themselves, independent
            // of the sum radios.
            group("tani");
            addRadio("rdo_tani_en", "円", true);
            addRadio("rdo_tani_man", "万円", false);
            group(null);
            addCheck("chk_sir_gaku", "仕入金額");
            addCheck("chk_suryo", "数量");
            addCombo("sir_cat_cd", "仕入先分類", ConstCls.CODESYBT_45);
            addCombo("hin_dcat_cd", "品大分類", ConstCls.CODESYBT_14);
            addCombo("hin_cat_cd", "品区分", ConstCls.CODESYBT_05);
            addText("sir_cd", "仕入先", false);
            addLookup("sir_cd");
            addText("hin_cd", "品目", false);
            addLookup("hin_cd");
            addButton("doSearch", "検索");
            addButton("showDetail", "明細");
            addButton("export", "Excel");
            group("report");
            addCombo("report_kind", "帳票", ConstCls.CODESYBT_B9);
            addCheck("preview_flg", "プレビュー");
            addButton("report", "印刷");
            group(null);
            // Each kon_ spec ends in a colon, which gives the column an empty header. With no
            // third part, no number format is set.
            BaseGrid grid = addGrid("grdList", "showDetail", "sir_cd:コード", "sir_nm:名称", "kbn_nm:区分",
                "kon_01:", "kon_02:", "kon_03:", "kon_04:", "kon_05:", "kon_06:", "kon_07:", "kon_08:", "kon_09:",
                "kon_10:", "kon_11:", "kon_12:", "kon_total:合計");
            // コードと名称のセルは同じグループの行をまとめて描画します
            grid.CellPainting += delegate (object sender, DataGridViewCellPaintingEventArgs e)
            {
                // Cells outside the data area report an index of -1. A column index of -1 maps to
                // "", so Columns is never indexed with it.
                string colId = e.ColumnIndex < 0 ? "" : grid.Columns[e.ColumnIndex].Name;
                if (e.RowIndex >= 0 && (colId == "sir_cd" || colId == "sir_nm"))
                    e.Handled = ((BASV0581Logic)logic).paint(e);
            };
            logic = new BASV0581Logic(this);
        }
    }
}
