/*
 * Binds BASV0460 to ViewListLogic by overriding two of its hooks: hin_cd is the key column and
 * autoInitSearch returns true.
 */
namespace torrelio
{
    /// <summary>
    /// 仕入明細一覧 BASV0460Logicクラスです(起動時の条件で一覧を表示します)
    /// </summary>
    public class BASV0460Logic : ViewListLogic
    {
        public BASV0460Logic(BaseSearchForm _thisForm)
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
