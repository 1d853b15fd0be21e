/*
 * Builds the item search screen: a name box, search and select buttons, and a code/name grid whose
 * double-click also runs select.
 */
namespace torrelio
{
    /// <summary>
    /// 品目検索 画面
    /// </summary>
    public class BASV8010 : BaseSearchForm
    {
        public BASV8010()
            : base("BASV8010", "品目検索")
        {
            addText("hin_nm", "品名", false);
            addButton("search", "検索");
            addButton("select", "選択");
            addGrid("grdList", "select", "hin_cd:コード", "hin_nm:品名");
            logic = new BASV8010Logic(this);
        }
    }
}
