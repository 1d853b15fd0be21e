/*
 * Tests for screen BASV0582, a list of sir_yoyaku rows with one column per date in the search
 * period. The constructor adds four rows dated relative to today, so the default 30-day period
 * always covers them. The headers helper collects the header texts of the per-date "yotei_"
 * columns in grid order. The tests check the startup search, the per-date value layout with merged
 * cells, a narrower search and the supplier lookup.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio
{
    public class BASV0582Tests : TestBase
    {
        private static string day(int days)
        {
            // Formats today plus days as yyyyMMdd, so day(-20) is twenty days ago.
            return DateTime.Today.AddDays(days).ToString("yyyyMMdd");
        }

        /// <summary>
        /// 3日の予約: H01はS01から2日とS02から1日、H02はS01から1日
        /// </summary>
        public BASV0582Tests()
        {
            exec("insert into sir_yoyaku values ('H01', 'S01', '" + day(-20) + "', 10, 2, 100), ('H01', 'S01', '" + day(-10) + "', 20, 0, 100),"
                + " ('H01', 'S02', '" + day(-5) + "', 30, 0, 110), ('H02', 'S01', '" + day(-20) + "', 40, 5, 200)");
        }

        private static ArrayList headers(Form form)
        {
            ArrayList list = new ArrayList();
            foreach (DataGridViewColumn column in grid(form).Columns)
            {
                // Only date columns are named with this prefix, followed by the yyyyMMdd date, as
                // the later tests show.
                if (column.Name.StartsWith("yotei_"))
                    list.Add(column.HeaderText);
            }
            return list;
        }

        [Fact]
        public void OpensWithLast30DaysAndSearchesAtOnce()
        {
            Form form = open("BASV0582");
            Assert.Equal(day(-30), ((BaseForm)form).getControl("syori_ymd_fr").Text);
            Assert.Equal(day(0), ((BaseForm)form).getControl("syori_ymd_to").Text);
            // zan_su matches the fourth value minus the fifth: 10−2 = 8, 20−0 = 20, 30−0 = 30 and
            // 40−5 = 35.
            Assert.Equal(new ArrayList { "H01|S01|8.00", "H01|S01|20.00", "H01|S02|30.00", "H02|S01|35.00" }, rows(form, "hin_cd", "sir_cd", "zan_su"));
            // Four rows use only three distinct dates, because H01/S01 and H02/S01 share day(-20),
            // so three MM/dd headers are expected.
            Assert.Equal(new ArrayList { day(-20).Substring(4, 2) + "/" + day(-20).Substring(6), day(-10).Substring(4, 2) + "/" + day(-10).Substring(6),
                day(-5).Substring(4, 2) + "/" + day(-5).Substring(6) }, headers(form));
            // 日数の設定が数値でなくても30日前から
            Assert.Equal(day(-30), openWithSetting("BASV0582", "v0552-ymds", "x").getControl("syori_ymd_fr").Text);
        }

        [Fact]
        public void ScheduledValuesFillEachItemsDatesDrawnMerged()
        {
            Form form = open("BASV0582");
            click(form, "dispatch,yotei_value");
            // After the click, every row of an item shows all that item's dated values. H01's
            // three rows each show 10, 20 and 30, while H02 has only 40 at day(-20).
            Assert.Equal(new ArrayList { "H01|10|20|30", "H01|10|20|30", "H01|10|20|30", "H02|40||" },
                rows(form, "hin_cd", "yotei_" + day(-20), "yotei_" + day(-10), "yotei_" + day(-5)));
            // Equal values in adjacent rows of one item draw merged, such as row 0 and row 1 at
            // day(-10) (both 20) and hin_nm on H01 rows 1–2. sir_cd stays ruled although rows 0
            // and 1 both hold S01, so not every column merges.
            Assert.True(merged(form, "yotei_" + day(-10), 0));
            Assert.True(merged(form, "hin_nm", 1));
            Assert.False(merged(form, "hin_nm", 2));
            Assert.False(merged(form, "sir_cd", 0));
        }

        [Fact]
        public void SearchOverAnotherPeriodReplacesTheDateColumns()
        {
            Form form = open("BASV0582");
            set(form, "syori_ymd_fr", day(-12));
            click(form, "search");
            // From day(-12) only day(-10) (H01/S01) and day(-5) (H01/S02) remain, giving two date
            // columns and two rows.
            Assert.Equal(new ArrayList { day(-10).Substring(4, 2) + "/" + day(-10).Substring(6), day(-5).Substring(4, 2) + "/" + day(-5).Substring(6) }, headers(form));
            Assert.Equal(2, grid(form).Rows.Count);
        }

        [Fact]
        public void SupplierLookupWritesBackTheChosenCode()
        {
            Form form = open("BASV0582");
            // Row 1 of the supplier lookup is S02, the second of the two fixture suppliers.
            modal(() => click(form, "sir_cd_lookup"), list => choose(list, 1, "select"));
            Assert.Equal("S02", ((BaseForm)form).getControl("sir_cd").Text);
        }
    }
}
