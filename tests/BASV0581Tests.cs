/*
 * Tests for screen BASV0581, a twelve-month grid that starts at taisyo_ym and has two rows per
 * supplier, one for amount and one for quantity. The search helper fixes the target month to
 * 202411, ticks chk_suryo and turns on one unit radio: yen (rdo_tani_en) or ten-thousand yen
 * (rdo_tani_man). The tests cover the default month and column headers, the figures in both units,
 * merged supplier cells, the detail modal and the empty-month message.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio
{
    public class BASV0581Tests : TestBase
    {
        /// <summary>
        /// With target 202411, kon_04 is 2025/02, which is the month of the fixture's 400-yen S02
        /// purchase.
        /// </summary>
        private static readonly string[] COLUMNS = { "sir_cd", "sir_nm", "kbn_nm", "kon_01", "kon_04", "kon_12", "kon_total" };

        private Form search(string unit)
        {
            Form form = open("BASV0581");
            set(form, "taisyo_ym", "202411");
            set(form, "chk_suryo", "1");
            set(form, unit, "1");
            click(form, "doSearch");
            return form;
        }

        [Fact]
        public void OpensWithLastMonthAndHeadsTwelveMonthsFromTarget()
        {
            Form form = open("BASV0581");
            string last = DateTime.Today.AddMonths(-1).ToString("yyyyMM");
            Assert.Equal(last, ((BaseForm)form).getControl("taisyo_ym").Text);
            // Before any search, the first month header already shows last month as yyyy/MM.
            Assert.Equal(last.Substring(0, 4) + "/" + last.Substring(4), grid(form).Columns["kon_01"].HeaderText);
            form = search("rdo_tani_en");
            Assert.Equal("2024/11", grid(form).Columns["kon_01"].HeaderText);
            // Twelve months counted from 2024/11 end at 2025/10.
            Assert.Equal("2025/10", grid(form).Columns["kon_12"].HeaderText);
        }

        [Fact]
        public void SearchGivesAmountAndQuantityRowsPerMonth()
        {
            // For S02: 450 in 2024/11 plus 400 in 2025/02 gives a total of 850, and quantity 3+4
            // gives 7. S01's figures leave out the branch '02' row.
            Assert.Equal(new ArrayList { "S01|青果A|仕入金額|16,345|||16,345", "S01|青果A|数量|15|||15",
                "S02|青果B|仕入金額|450|400||850", "S02|青果B|数量|3|4||7" }, rows(search("rdo_tani_en"), COLUMNS));
        }

        [Fact]
        public void TenThousandYenDividesAndRoundsAmountsToOnePlace()
        {
            // The total is rounded from its own sum, not from the rounded months. For S02,
            // 450→0.045→0.0 and 400→0.0, yet 850→0.085→0.1. Quantities are not divided but still
            // get one decimal.
            Assert.Equal(new ArrayList { "S01|青果A|仕入金額|1.6|||1.6", "S01|青果A|数量|15.0|||15.0",
                "S02|青果B|仕入金額|0.0|0.0||0.1", "S02|青果B|数量|3.0|4.0||7.0" }, rows(search("rdo_tani_man"), COLUMNS));
        }

        [Fact]
        public void SupplierCellsAreDrawnMergedOverTheirRows()
        {
            Form form = search("rdo_tani_en");
            // Rows 0 and 1 are both S01, so the border between them is absent. Rows 1 and 2 change
            // supplier, and kbn_nm differs on every row.
            Assert.True(merged(form, "sir_nm", 0));
            Assert.False(merged(form, "sir_nm", 1));
            Assert.False(merged(form, "kbn_nm", 0));
        }

        [Fact]
        public void DetailListsTheTargetMonthsPurchases()
        {
            Form form = search("rdo_tani_en");
            ArrayList detail = null;
            // Row 2 is S02's amount row. Only its 2024/11 purchase is expected, not the 2025/02
            // one.
            modal(() => choose(form, 2, "showDetail"), list => { detail = rows(list, "syori_ymd", "sir_cd", "hin_cd"); list.Close(); });
            Assert.Equal(new ArrayList { "20241120|S02|H03" }, detail);
        }

        [Fact]
        public void EmptyTargetMonthShowsMessageAndDoesNotSearch()
        {
            Form form = search("rdo_tani_en");
            set(form, "taisyo_ym", "");
            set(form, "chk_suryo", "0");
            // The only modal is a message titled HMSVCOMN_01, answered with OK. The grid keeps the
            // four rows from the earlier search.
            ArrayList seen = modal(() => click(form, "doSearch"), answer(DialogResult.OK));
            Assert.Equal("HMSVCOMN_01", ((Form)seen[0]).Text);
            Assert.Equal(4, grid(form).Rows.Count);
        }
    }
}
