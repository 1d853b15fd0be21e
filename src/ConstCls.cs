/*
 * Code-type strings matched against code_mst.code_sybt when screens pass them to addCombo.
 */
namespace torrelio
{
    /// <summary>
    /// 定数クラスです(コード種別)
    /// </summary>
    public class ConstCls
    {
        public const string CODESYBT_99 = "99";
        public const string CODESYBT_B9 = "B9";
        public const string CODESYBT_45 = "45";
        public const string CODESYBT_14 = "14";
        public const string CODESYBT_05 = "05";
    }
}
