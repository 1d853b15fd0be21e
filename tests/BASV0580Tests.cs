/*
 * xUnit tests that open screen BASV0580 by its ID and drive it through TestBase: they set fields,
 * click buttons and compare the grid's displayed values with totals worked out from the TestBase
 * fixture. The search helper fixes the period to November 2024, turns on the radio named by level
 * (supplier or major category), then clicks doSearch. Other tests cover the default period and
 * branch, the detail modal and both code lookups.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio
{
    public class BASV0580Tests : TestBase
    {
        private Form search(string level)
        {
            Form form = open("BASV0580");
            set(form, "syori_ymd_fr", "20241101");
            set(form, "syori_ymd_to", "20241130");
            set(form, level, "1");
            click(form, "doSearch");
            return form;
        }

        [Fact]
        public void OpensWithPreviousMonthAndLoginBranch()
        {
            Form form = open("BASV0580");
            // Example: if today is 2025-03-15, first is 20250201 and the expected end date is
            // first+1 month−1 day, which is 20250228.
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            Assert.Equal(first.ToString("yyyyMMdd"), ((BaseForm)form).getControl("syori_ymd_fr").Text);
            Assert.Equal(first.AddMonths(1).AddDays(-1).ToString("yyyyMMdd"), ((BaseForm)form).getControl("syori_ymd_to").Text);
            Assert.Equal("01", ((BaseForm)form).getControl("eig_cd").Text);
            Assert.True(((BaseForm)form).getControl("report").Visible);
            // 月数の設定がなくても前月
            Assert.Equal(first.ToString("yyyyMMdd"), openWithSetting("BASV0580", "v0580-yms", "").getControl("syori_ymd_fr").Text);
        }

        [Fact]
        public void SearchSumsBySupplierAndByMajorCategory()
        {
            // S01 = 12345+4000 = 16,345 with quantity 10+5 = 15. The 2025/02 row falls outside the
            // period, and the branch '02' row (99) is not counted.
            Assert.Equal(new ArrayList { "S01|青果A|15.00|16,345", "S02|青果B|3.00|450" },
                rows(search("rdo_sir"), "sir_cd", "sir_nm", "suryo", "sir_gaku"));
            // Grouped by each item's category code: H01→D101 (12,345, 10), H02→D102 (4,000, 5) and
            // H03→D201 (450, 3).
            Assert.Equal(new ArrayList { "D101|果実A|10.00|12,345", "D102|果実B|5.00|4,000", "D201|葉物|3.00|450" },
                rows(search("rdo_hmcat"), "sir_cd", "sir_nm", "suryo", "sir_gaku"));
        }

        [Fact]
        public void DetailListsTheRowsPurchases()
        {
            Form form = search("rdo_sir");
            ArrayList detail = null;
            // Row 1 is S02. The handler captures the detail list and closes it, and only S02's
            // November purchase of H03 is expected, not its February 2025 one.
            modal(() => choose(form, 1, "showDetail"), list => { detail = rows(list, "syori_ymd", "sir_cd", "hin_cd", "suryo", "sir_gaku"); list.Close(); });
            Assert.Equal(new ArrayList { "20241120|S02|H03|3.00|450" }, detail);
        }

        [Fact]
        public void LookupsWriteBackTheChosenCode()
        {
            Form form = open("BASV0580");
            foreach (string[] lookup in new string[][] { new[] { "sir_cd", "BASV8030", "S02" }, new[] { "hin_cd", "BASV8010", "H03" } })
            {
                // The handler picks the last row of the lookup list (S02 of two suppliers, H03 of
                // three items). The first modal seen must be the expected lookup screen, and its
                // code must be written back to the field.
                ArrayList seen = modal(() => click(form, lookup[0] + "_lookup"), list => choose(list, grid(list).Rows.Count - 1, "select"));
                Assert.Equal(lookup[1], ((Form)seen[0]).Name);
                Assert.Equal(lookup[2], ((BaseForm)form).getControl(lookup[0]).Text);
            }
        }
    }
}
