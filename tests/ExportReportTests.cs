/*
 * Tests for Excel export and report output on all three screens. The search helper opens a screen,
 * sets one field, clicks doSearch and then sets report_kind to "01" for later report clicks.
 * Output files are located by newest in the folder that ExportUtil.getOutputPath points to. The
 * preview helper confirms the first modal and then reads the text from the report window that
 * ReportEngine shows.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Xunit;

namespace torrelio
{
    public class ExportReportTests : TestBase
    {
        private static string newest(string pattern)
        {
            // The folder comes from an output path built with an empty name. Files are ordered by
            // last write time, and the result is null when none match.
            return Directory.GetFiles(Path.GetDirectoryName(ExportUtil.getOutputPath("", "")), pattern).OrderBy(File.GetLastWriteTime).LastOrDefault();
        }

        private Form search(string id, string field, string value)
        {
            Form form = open(id);
            set(form, field, value);
            click(form, "doSearch");
            set(form, "report_kind", "01");
            return form;
        }

        private static string preview(Form form)
        {
            string text = null;
            // The first handler answers the confirmation with OK. The second reads the preview
            // window's only control, the read-only text box, and closes the window.
            modal(() => click(form, "report"), answer(DialogResult.OK), window => { text = window.Controls[0].Text; window.Close(); });
            return text;
        }

        [Fact]
        public void ExcelHoldsEachScreensHeadersAndShownValues()
        {
            // This row is dated today, so BASV0582's default 30-day search returns something to
            // export.
            exec("insert into sir_yoyaku values ('H01', 'S01', to_char(current_date, 'YYYYMMDD'), 10, 2, 100)");
            foreach (Form form in new Form[] { search("BASV0580", "syori_ymd_fr", "20241101"), search("BASV0581", "taisyo_ym", "202411"), open("BASV0582") })
            {
                click(form, "export");
                // Only visible columns are compared, in grid order.
                string[] columns = grid(form).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).ToArray();
                ArrayList expected = rows(form, columns);
                // The expected sheet is one header row followed by each grid row's displayed
                // values, compared cell by cell over the same number of columns.
                expected.Insert(0, string.Join("|", columns.Select(c => grid(form).Columns[c].HeaderText)));
                using (XLWorkbook book = new XLWorkbook(newest(form.Name + "_*.xlsx")))
                {
                    IXLWorksheet sheet = book.Worksheet(1);
                    Assert.Equal(expected, new ArrayList(sheet.RowsUsed().Select(r => string.Join("|", Enumerable.Range(1, columns.Length).Select(c => r.Cell(c).GetString()))).ToArray()));
                }
                // This requires at least one data row beyond the header, so an empty export cannot
                // pass.
                Assert.True(expected.Count > 1);
            }
        }

        [Fact]
        public void Report0580AsksThenPreviewsOrPrintsTheRows()
        {
            Form form = search("BASV0580", "syori_ymd_fr", "20241101");
            set(form, "syori_ymd_to", "20241130");
            click(form, "doSearch");
            string before = newest("*.txt");
            // Cancel at the confirmation means only one modal appears, so the second handler never
            // runs and no new .txt file is written.
            Assert.Equal("HMSVCOMN_11", ((Form)modal(() => click(form, "report"), answer(DialogResult.Cancel), answer(DialogResult.OK)).Cast<Form>().Single()).Text);
            Assert.Equal(before, newest("*.txt"));
            string text = preview(form);
            // ReportEngine sorts each row's keys by name (sir_cd, sir_gaku, sir_nm, suryo). Values
            // are raw, such as 16345 rather than 16,345, and each one ends with a tab.
            Assert.Contains("S01\t16345\t青果A\t15\t\r\nS02\t450\t青果B\t3\t\r\n", text);
            set(form, "preview_flg", "0");
            // With preview off, only the confirmation modal appears, and the file written holds
            // the same text the preview showed.
            Assert.Single(modal(() => click(form, "report"), answer(DialogResult.OK), answer(DialogResult.OK)));
            Assert.Equal(text, File.ReadAllText(newest("*.txt")));
            set(form, "report_kind", "");
            // An empty report_kind stops before any modal and puts focus on the report_kind field.
            Assert.Empty(modal(() => click(form, "report"), answer(DialogResult.OK)));
            Assert.Same(((BaseForm)form).getControl("report_kind"), form.ActiveControl);
        }

        [Fact]
        public void Report0581PreviewsRowsBySupplierAndMonth()
        {
            // Rows are split by supplier and month, so S02 appears for both 202411 and 202502. The
            // month value sorts last by key name.
            Assert.Contains("S01\t16345\t青果A\t15\t202411\t\r\nS02\t450\t青果B\t3\t202411\t\r\nS02\t400\t青果B\t4\t202502\t\r\n",
                preview(search("BASV0581", "taisyo_ym", "202411")));
        }
    }
}
