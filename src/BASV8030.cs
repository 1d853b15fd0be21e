/*
 * Builds the supplier search screen: a supplier-name box, search and select buttons, and a
 * code/name grid whose double-click also runs select.
 */
namespace torrelio
{
    /// <summary>
    /// 仕入先検索 画面
    /// </summary>
    public class BASV8030 : BaseSearchForm
    {
        public BASV8030()
            : base("BASV8030", "仕入先検索")
        {
            addText("sir_nm", "仕入先名", false);
            addButton("search", "検索");
            addButton("select", "選択");
            addGrid("grdList", "select", "sir_cd:コード", "sir_nm:仕入先名");
            logic = new BASV8030Logic(this);
        }
    }
}
