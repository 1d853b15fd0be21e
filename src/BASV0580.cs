/*
 * Builds the purchase summary screen. The group calls wrap the office box, the summary radios and
 * the report controls in bordered panels. Radios are exclusive within their container, so only one
 * summary key in the sum panel can be selected, starting with rdo_sir. Buttons and grid
 * double-clicks send their command names to the logic through execute.
 */
namespace torrelio
{
    /// <summary>
    /// 仕入集計表 画面
    /// </summary>
    public class BASV0580 : BaseSearchForm
    {
        public BASV0580()
            : base("BASV0580", "仕入集計表")
        {
            group("eig");
            addText("eig_cd", "営業所", false);
            group(null);
            addText("syori_ymd_fr", "処理日", false);
            addText("syori_ymd_to", "～", false);
            // The values are "", "1" and "0". The first one, "", starts checked, so getFieldString
            // returns an empty string until the user picks another.
            addChoice("nk_cond_panel", "値決め", ":全て", "1:値決め済", "0:未値決め");
            group("sum");
            addRadio("rdo_hdcat", "品大分類", false);
            addRadio("rdo_hmcat", "品中分類", false);
            addRadio("rdo_hcat", "品区分", false);
            addRadio("rdo_hin", "品目", false);
            addRadio("rdo_sir", "仕入先", true);
            addRadio("rdo_tcat", "仕入先分類", false);
            group(null);
            addCombo("sir_cat_cd", "仕入先分類", ConstCls.CODESYBT_45);
            addCombo("hin_dcat_cd", "品大分類", ConstCls.CODESYBT_14);
            addCombo("hin_cat_cd", "品区分", ConstCls.CODESYBT_05);
            addText("sir_cd", "仕入先", false);
            // Adds a sir_cd_lookup button that calls logic.lookup("sir_cd"), which writes the
            // picked code into sir_cd.
            addLookup("sir_cd");
            addText("hin_cd", "品目", false);
            addLookup("hin_cd");
            addButton("doSearch", "検索");
            addButton("showDetail", "明細");
            addButton("export", "Excel");
            group("report");
            // The combo is filled at construction from code_mst rows whose code type is B8.
            addCombo("report_kind", "帳票", "B8");
            addCheck("preview_flg", "プレビュー");
            addButton("report", "印刷");
            group(null);
            addGrid("grdList", "showDetail", "sir_cd:コード", "sir_nm:名称", "suryo:数量:f2", "sir_gaku:仕入金額:n");
            logic = new BASV0580Logic(this);
        }
    }
}
