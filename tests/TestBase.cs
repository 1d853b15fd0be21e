/*
 * Shared base for the screen tests. Its constructor resets the purchase tables to a fixed fixture
 * before each test, and every screen it opens is disposed afterwards. A screen is created from its
 * ID with AssemblyUtil, shown, and given a round of message processing. Helpers then set fields,
 * click buttons, read the grid's formatted values and select rows. modal runs an action while a
 * WinForms timer polls for newly opened modal forms and passes each one, in order, to the next
 * handler. merged draws the grid and checks one border pixel. Parallel test runs are turned off
 * for the assembly.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torrelio
{
    /// <summary>
    /// 画面をProgram.Mainと同じく画面IDから開き、ボタン・モーダル画面を利用者のように操作します
    /// </summary>
    public class TestBase : IDisposable
    {
        /// <summary>
        /// Holds each form created through open, including those opened by openWithSetting, so
        /// Dispose can close it. Forms that modal handlers see are not added.
        /// </summary>
        private ArrayList opened = new ArrayList();

        /// <summary>
        /// 仕入先2件・品目3件・仕入(2024/11に3件、2025/02に1件、別営業所に1件)
        /// </summary>
        public TestBase()
        {
            // Deletes and reinserts the data so each test starts the same. From code_mst only
            // types 14, 15, 05 and 45 are removed, so other rows, including type-90 settings, are
            // kept.
            exec("delete from sir_trn; delete from sir_yoyaku; delete from sir_mst; delete from hin_mst;"
                + " delete from code_mst where code_sybt in ('14', '15', '05', '45');"
                + " insert into sir_mst values ('S01', '青果A', 'T1'), ('S02', '青果B', 'T2');"
                + " insert into hin_mst values ('H01', 'りんご', 'D1', 'D101', 'C1'), ('H02', 'みかん', 'D1', 'D102', 'C1'), ('H03', 'キャベツ', 'D2', 'D201', 'C2');"
                + " insert into code_mst values ('15', 'D101', '果実A'), ('15', 'D102', '果実B'), ('15', 'D201', '葉物');"
                + " insert into sir_trn (eig_cd, syori_ymd, sir_cd, hin_cd, suryo, tanka, sir_gaku) values"
                + " ('01', '20241105', 'S01', 'H01', 10, 1234.5, 12345), ('01', '20241110', 'S01', 'H02', 5, 800, 4000),"
                + " ('01', '20241120', 'S02', 'H03', 3, 150, 450), ('01', '20250215', 'S02', 'H01', 4, 100, 400),"
                + " ('02', '20241105', 'S01', 'H01', 99, 1, 99)");
        }

        public static ArrayList exec(string sql)
        {
            // Runs any SQL text through selectList with no parameters and returns its rows.
            return DbUtil.selectList(sql, new Hashtable());
        }

        public BaseSearchForm open(string id)
        {
            // The cast means an ID whose class is not a BaseSearchForm throws
            // InvalidCastException.
            BaseSearchForm form = (BaseSearchForm)AssemblyUtil.createInstance(id);
            opened.Add(form);
            form.Show();
            // Processes queued messages so the screen's startup work has run before the test reads
            // its controls.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// 設定コード(種別90)を一時的に変えて画面を開きます
        /// </summary>
        public BaseSearchForm openWithSetting(string id, string code, string value)
        {
            Hashtable values = new Hashtable();
            values["code"] = code;
            values["name"] = value;
            const string SQL = "update code_mst set name = @name where code_sybt = '90' and code = @code";
            // The old name is read before the update and written back in finally, even if open
            // throws. The changed setting therefore lasts only while the screen opens.
            string saved = CodeUtil.getName("90", code);
            DbUtil.selectList(SQL, values);
            try
            {
                return open(id);
            }
            finally
            {
                values["name"] = saved;
                DbUtil.selectList(SQL, values);
            }
        }

        public void Dispose()
        {
            foreach (Form form in opened)
                form.Dispose();
        }

        public static void set(Form form, string id, string value)
        {
            ((BaseForm)form).setFieldString(id, value);
        }

        public static void click(Form form, string command)
        {
            ((Button)((BaseForm)form).getControl(command)).PerformClick();
        }

        public static BaseGrid grid(Form form)
        {
            return (BaseGrid)((BaseForm)form).getControl("grdList");
        }

        /// <summary>
        /// 一覧の行をセルの表示値で("|"区切り)
        /// </summary>
        public static ArrayList rows(Form form, params string[] columns)
        {
            ArrayList list = new ArrayList();
            foreach (DataGridViewRow row in grid(form).Rows)
            {
                ArrayList values = new ArrayList();
                foreach (string column in columns)
                    values.Add(DbUtil.getDbString(row.Cells[column].FormattedValue));
                list.Add(string.Join("|", values.ToArray()));
            }
            return list;
        }

        /// <summary>
        /// 一覧の行を選んで(クリックして)から command を実行します
        /// </summary>
        public static void choose(Form form, int rowIndex, string command)
        {
            // Setting CurrentCell to the row's first cell makes it the selected row before the
            // command button is clicked.
            grid(form).CurrentCell = grid(form).Rows[rowIndex].Cells[0];
            click(form, command);
        }

        /// <summary>
        /// action の間に開いたモーダル画面を、開いた順に handlers で操作します(handlerが閉じます)
        /// </summary>
        public static ArrayList modal(Action action, params Action<Form>[] handlers)
        {
            ArrayList seen = new ArrayList();
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the message loop
            // of a ShowDialog that blocks action.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // Takes a copy of OpenForms because a handler that closes a form changes that
                // collection.
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    // Each modal is handled once, in the order it is found. Once every handler has
                    // been used, further modals are left alone, so each handler must close its
                    // form or answer it.
                    if (form.Modal && form.Visible && !seen.Contains(form) && seen.Count < handlers.Length)
                    {
                        seen.Add(form);
                        handlers[seen.Count - 1](form);
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopping in finally keeps the timer from outliving a failing action. The
                // returned count tells how many modals were handled.
                timer.Stop();
            }
            return seen;
        }

        public static Action<Form> answer(DialogResult result)
        {
            // Setting DialogResult on a modal form closes it with that result.
            return form => form.DialogResult = result;
        }

        /// <summary>
        /// 一覧を描画して、行の下端の罫線がcolumnのセルで消えている(次の行とまとめて描かれた)か
        /// </summary>
        public static bool merged(Form form, string column, int rowIndex)
        {
            BaseGrid list = grid(form);
            using (Bitmap bitmap = new Bitmap(list.Width, list.Height))
            {
                list.DrawToBitmap(bitmap, new Rectangle(0, 0, list.Width, list.Height));
                Rectangle cell = list.GetCellDisplayRectangle(list.Columns[column].Index, rowIndex, false);
                // The check samples the bottom pixel row, 4 px left of the cell's right edge. If
                // that pixel has the grid-line color, the border was drawn and the result is
                // false. A merged cell painted over its border gives true.
                return bitmap.GetPixel(cell.Right - 4, cell.Bottom - 1).ToArgb() != list.GridColor.ToArgb();
            }
        }
    }
}
