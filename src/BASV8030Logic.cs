/*
 * Binds BASV8030 to ViewListLogic with sir_cd as the key column, matching the grid's sir_cd
 * column, and true from autoInitSearch.
 */
namespace torrelio
{
    /// <summary>
    /// 仕入先検索 BASV8030Logicクラスです(選択した行のsir_cdを返します)
    /// </summary>
    public class BASV8030Logic : ViewListLogic
    {
        public BASV8030Logic(BaseSearchForm _thisForm)
            : base(_thisForm)
        {
        }

        protected override string getKeyFieldId()
        {
            return "sir_cd";
        }

        protected override bool autoInitSearch()
        {
            return true;
        }
    }
}
