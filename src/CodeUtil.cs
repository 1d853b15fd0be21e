/*
 * Reads code_mst rows for a code type through one parameterized query. select feeds the combos and
 * getCodeMap, while getObject and getName fetch a single code.
 */
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// コードマスタ(code_mst)のユーティリティです
    /// </summary>
    public class CodeUtil
    {
        private const string SQL = "select code, name from code_mst where code_sybt = @code_sybt and (@code is null or code = @code) order by code";

        /// <summary>
        /// コード種別の行(codeがnullなら全コード、コード順)
        /// </summary>
        internal static ArrayList select(string codeSybt, string code)
        {
            Hashtable values = new Hashtable();
            values["code_sybt"] = codeSybt;
            values["code"] = code;
            return DbUtil.selectList(SQL, values);
        }

        /// <summary>
        /// コードの行(なければnull)
        /// </summary>
        public static Hashtable getObject(string codeSybt, string code)
        {
            // A null code is sent as an empty string, so only a row whose code is '' can match.
            // The first row is returned, or null when there is none.
            ArrayList list = select(codeSybt, code ?? "");
            return list.Count > 0 ? (Hashtable)list[0] : null;
        }

        public static string getName(string codeSybt, string code)
        {
            Hashtable row = getObject(codeSybt, code);
            return row == null ? "" : DbUtil.getDbString(row["name"]);
        }

        /// <summary>
        /// コード種別のコード→名称
        /// </summary>
        public static Hashtable getCodeMap(string codeSybt)
        {
            Hashtable map = new Hashtable();
            foreach (Hashtable row in select(codeSybt, null))
                map[row["code"]] = row["name"];
            return map;
        }
    }
}
