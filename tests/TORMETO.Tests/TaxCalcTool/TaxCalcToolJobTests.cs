/*
 * Runs TaxCalcTool once for each calculation type through TaxCalcToolRunner and checks fixed
 * figures in the result text, which the runner flattens so that every line ends in a space. RunOk
 * is the shared success path. It requires exit code 0, both input files gone afterwards and a
 * result ending in the [EOF] marker, then returns the text for the per-type assertions. Conditions
 * and amounts are written as space-separated lines of item number and value.
 */
using System.IO;
using Xunit;

namespace TORMETO.Tests.TaxCalc
{
    /// <summary>
    /// One run per calculation type (0-5) through TaxCalcTool.exe.
    /// </summary>
    public class TaxCalcToolJobTests
    {
        /// <summary>
        /// Two general-taxation condition sets that differ only in items 3 and 4.
        /// </summary>
        private const string General2014 = "1,2 2,0 3,20140401 4,20150331 5,1 11,0 12,0 16,0";
        private const string General2020 = "1,2 2,0 3,20200401 4,20210331 5,1 11,0 12,0 16,0";

        private static string RunOk(string type, string conditions, string moneys)
        {
            using (var runner = new TaxCalcToolRunner())
            {
                string result = runner.Run(type, conditions, moneys);
                Assert.Equal(0, runner.ExitCode);
                // A successful run is expected to remove both inputs; the error tests check that
                // the inputs stay.
                Assert.False(File.Exists(Path.Combine(runner.Folder, "集計条件.csv")));
                Assert.False(File.Exists(Path.Combine(runner.Folder, "税区分別金額.csv")));
                Assert.EndsWith("[EOF] ", result);
                return result;
            }
        }

        [Fact]
        public void Type0_一般課税_computes_tax_and_credit()
        {
            // B4 1,080,000 (6.3%), Q4 540,000 under 一括比例配分
            string r = RunOk("0", General2014, "8,1080000 28,540000");
            // 1,080,000 / 1.08 gives the base 1,000,000, and 6.3% of that is 63,000. The 540,000
            // likewise gives 500,000, whose 6.3% is 31,500 in item 4.
            Assert.StartsWith("[申告書(一般課税)] 1,1000000 2,63000 4,31500 ", r);
            Assert.Contains(" 20,8500 ", r);
            Assert.Contains(" [付表２] ", r);
        }

        [Fact]
        public void Type1_簡易課税_applies_deemed_purchase_rate()
        {
            string r = RunOk("1", "1,20140401 2,20150331 3,1 9,0", "7,1080000");
            // The whole text is pinned: 56,700 is 90% of 63,000, and item 9 is the 6,300 left
            // over.
            Assert.Equal("[申告書(簡易課税)] 1,1000000 2,63000 4,56700 7,56700 9,6300 11,6300 15,1000000 18,6300 20,1700 22,1700 26,8000 27,1000000 32,1000000 33,100 38,0 41,1000000 44,63000 46,6300 47,0 [付表５] 1,63000 4,63000 5,56700 [EOF] ", r);
        }

        [Fact]
        public void Type2_簡易課税H27_applies_deemed_purchase_rate()
        {
            string r = RunOk("2", "1,20150401 2,20160331 3,1 9,0", "7,1080000");
            Assert.StartsWith("[申告書(簡易課税)] 1,1000000 2,63000 4,56700 7,56700 9,6300 ", r);
            Assert.Contains(" [付表５] 1,63000 4,63000 5,56700 [EOF]", r);
        }

        [Fact]
        public void Type3_一般課税H27_adds_reverse_charge_and_別表()
        {
            // A0 515,000 makes the ratio 66%, so ｺ4 100,000 joins the tax base.
            string r = RunOk("3", "1,2 2,0 3,20150401 4,20160331 5,1 11,0 12,0 16,0", "1,515000 8,1080000 28,540000 73,100000");
            // 1,000,000 plus the 100,000 of ｺ4 gives 1,100,000, and 6.3% of that is 69,300.
            Assert.StartsWith("[申告書(一般課税)] 1,1100000 2,69300 ", r);
            Assert.Contains(" [別表] 1,1100000 2,1000000 3,100000 ", r);
            Assert.Contains(" [付表２] ", r);
        }

        [Fact]
        public void Type4_一般課税R1_adds_reverse_charge_and_old_rate_schedules()
        {
            // B5 1,100,000 (10%), B4 1,080,000 (8% old), ｺ5 100,000 at a 66% ratio.
            string r = RunOk("4", General2020, "1,515000 8,1080000 79,1100000 91,550000 121,100000");
            // 1,080,000 / 1.08 and 1,100,000 / 1.1 each give 1,000,000, so with the 100,000 the
            // base is 2,100,000. The tax of 148,800 is 63,000 + 78,000 + 7,800, the last being
            // 100,000 at 7.8%.
            Assert.StartsWith("[申告書(一般課税)] 1,2100000 2,148800 ", r);
            foreach (string section in new[] { "[課税標準額等の内訳書]", "[付表２-(１)]", "[付表２-(２)]", "[付表１-(１)] 1,1000000 3,1100000 4,2100000 ", "[付表１-(２)]" })
            {
                Assert.Contains(section, r);
            }
        }

        [Fact]
        public void Type5_簡易課税R1_applies_deemed_purchase_rate_at_10_percent()
        {
            string r = RunOk("5", "1,20200401 2,20210331 3,1 9,0", "81,1100000");
            // 1,100,000 / 1.1 gives 1,000,000, and 7.8% of that is 78,000; 70,200 is 90% of
            // 78,000, leaving 7,800, and only the -(１) schedules may appear.
            Assert.StartsWith("[申告書(簡易課税)] 1,1000000 2,78000 4,70200 7,70200 9,7800 11,7800 15,1000000 18,7800 20,2200 ", r);
            Assert.Contains(" [付表４-(１)] ", r);
            Assert.Contains(" [付表５-(１)] ", r);
            Assert.DoesNotContain("-(２)]", r);
        }
    }
}
