/*
 * Builds the purchase-detail list screen: five filter boxes, a search button and an eight-column
 * grid whose double-click runs the logic's select. No field is marked required, so needFields
 * stays empty.
 */
namespace torrelio
{
    /// <summary>
    /// 仕入明細一覧 画面
    /// </summary>
    public class BASV0460 : BaseSearchForm
    {
        public BASV0460()
            : base("BASV0460", "仕入明細一覧")
        {
            addText("eig_cd", "営業所", false);
            addText("syori_ymd_fr", "処理日", false);
            addText("syori_ymd_to", "～", false);
            addText("dcat_cd", "品大分類", false);
            addText("sir_cd", "仕入先", false);
            addButton("search", "検索");
            // The third parts f2 and n set a two-decimal format and an integer format through
            // settingColType.
            addGrid("grdList", "select", "syori_ymd:処理日", "sir_cd:仕入先", "sir_nm:仕入先名", "hin_cd:品目", "hin_nm:品名",
                "suryo:数量:f2", "tanka:単価:f2", "sir_gaku:仕入金額:n");
            logic = new BASV0460Logic(this);
        }
    }
}
