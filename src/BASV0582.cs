/*
 * Builds the purchase reservation inquiry screen with date, supplier and fiscal-year filters and a
 * list grid. A CellPainting hook passes hin_cd, hin_nm and any column accepted by the logic's
 * isSyoteiColumn to logic.paint.
 */
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 仕入予約照会 画面
    /// </summary>
    public class BASV0582 : BaseSearchForm
    {
        public BASV0582()
            : base("BASV0582", "仕入予約照会")
        {
            addText("syori_ymd_fr", "所定日", false);
            addText("syori_ymd_to", "～", false);
            addText("sir_cd", "仕入先", false);
            addLookup("sir_cd");
            group("nendo");
            addText("nendo_y", "年度", false);
            group(null);
            addButton("search", "検索");
            // execute splits this command on commas, so a click calls the logic's public dispatch
            // method with the array {"dispatch", "yotei_value"}, or with true if its parameter is
            // bool. The button's control id is the whole string.
            addButton("dispatch,yotei_value", "予定値取得");
            addButton("export", "Excel");
            BaseGrid grid = addGrid("grdList", "select", "hin_cd:品目", "hin_nm:品名", "sir_cd:仕入先", "sir_nm:仕入先名",
                "tanka:単価:n", "nyuko_su:入庫数:n", "zan_su:残数:n");
            // 品目と予定日のセルは同じ品目の行をまとめて描画します
            grid.CellPainting += delegate (object sender, DataGridViewCellPaintingEventArgs e)
            {
                string colId = e.ColumnIndex < 0 ? "" : grid.Columns[e.ColumnIndex].Name;
                if (e.RowIndex >= 0 && (colId == "hin_cd" || colId == "hin_nm" || ((BASV0582Logic)logic).isSyoteiColumn(colId)))
                    e.Handled = ((BASV0582Logic)logic).paint(e);
            };
            logic = new BASV0582Logic(this);
        }
    }
}
