/*
 * Binds BASV8010 to ViewListLogic with hin_cd as the key column, matching the grid's hin_cd
 * column, and true from autoInitSearch.
 */
namespace torrelio
{
    /// <summary>
    /// 品目検索 BASV8010Logicクラスです(選択した行のhin_cdを返します)
    /// </summary>
    public class BASV8010Logic : ViewListLogic
    {
        public BASV8010Logic(BaseSearchForm _thisForm)
            : base(_thisForm)
        {
        }

        protected override string getKeyFieldId()
        {
            return "hin_cd";
        }

        protected override bool autoInitSearch()
        {
            return true;
        }
    }
}
