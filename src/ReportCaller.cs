/*
 * Runs a report. The code_mst row for reportKind and reportId supplies the report name, and
 * section reportId of Scripts/<reportKind>.sql runs with parameter. Empty results show HMSVCOMN_02
 * and return false; otherwise the rows go to ReportEngine.print.
 */
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// 帳票の呼び出しです
    /// </summary>
    public class ReportCaller
    {
        /// <summary>
        /// 帳票(code_mstの帳票種別・ID)のScripts/種別.sqlのID区分をパラメータで実行し、帳票エンジンへ渡します
        /// </summary>
        /// <returns>出力したか(データなしはfalse)</returns>
        public static bool reportKanriNormal(string reportKind, string reportId, Hashtable parameter, bool preview)
        {
            // If no code row exists, report is null, and report["name"] throws only after the
            // query has run.
            Hashtable report = CodeUtil.getObject(reportKind, reportId);
            ArrayList rows = DbUtil.selectList(DbUtil.getScript(reportKind, reportId), parameter);
            if (rows.Count == 0)
            {
                MessageUtil.showMessage("HMSVCOMN_02");
                return false;
            }
            ReportEngine.print(DbUtil.getDbString(report["name"]), parameter, rows, preview);
            return true;
        }
    }
}
