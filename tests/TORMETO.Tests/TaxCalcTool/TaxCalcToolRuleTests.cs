/*
 * Checks how TaxCalcTool refuses bad arguments and bad input, and checks the Operator rounding
 * helpers it computes with. Process cases go through TaxCalcToolRunner. They use either Run, which
 * writes both inputs and starts the tool, or Start and Write directly when arguments or files must
 * be shaped by hand. In these tests exit code 1 leaves no result file, and exit code 2 comes
 * either with the direct-start refusal or with an [Error] result file.
 */
using System.IO;
using TaxCalcTool;
using Xunit;

namespace TORMETO.Tests.TaxCalc
{
    /// <summary>
    /// The rules the calculation runs rest on: arguments, input file format, rounding.
    /// </summary>
    public class TaxCalcToolRuleTests
    {
        /// <summary>
        /// Conditions used with type 1; Missing_required_condition_is_an_error drops its item 9.
        /// </summary>
        private const string Simple = "1,20140401 2,20150331 3,1 9,0";

        [Fact]
        public void Refusals_exit_1_or_2_without_result()
        {
            using (var runner = new TaxCalcToolRunner())
            {
                // One argument, or a folder that does not exist, exits with 1; no arguments at all
                // exits with 2 and prints the direct-start refusal on standard output.
                Assert.Equal(1, runner.Start("1"));
                Assert.Equal(1, runner.Start("1", Path.Combine(runner.Folder, "missing")));
                Assert.Equal(2, runner.Start());
                Assert.Contains("このプログラムを直接起動することはできません。", runner.Output);
                Assert.Null(runner.Result());
            }
        }

        [Theory]
        [InlineData("abc", "第１引数は数値で指定してください。")]
        [InlineData("6", "第１引数は 0 or 1 or 2 or 3 or 4 or 5 を指定してください。")]
        public void Bad_type_writes_error_file_and_exits_2(string type, string message)
        {
            using (var runner = new TaxCalcToolRunner())
            {
                string result = runner.Run(type, Simple, "7,1080000");
                Assert.Equal(2, runner.ExitCode);
                Assert.StartsWith("[Error] Message = 消費税管理方法の変換に失敗しました。" + message + "：StackTrace = ", result);
                // On failure the input files are left in place, unlike the success path in
                // TaxCalcToolJobTests.
                Assert.True(File.Exists(Path.Combine(runner.Folder, "集計条件.csv")));
            }
        }

        [Fact]
        public void Reading_stops_at_EOF_or_end_of_file()
        {
            using (var runner = new TaxCalcToolRunner())
            {
                // The line after [EOF] is not a valid item, so exit code 0 shows that reading
                // ended at the marker; the money file has no marker and is read to end of file.
                runner.Write("集計条件.csv", Simple + " [EOF] not,a,number");
                runner.Write("税区分別金額.csv", "7,1080000");
                Assert.Equal(0, runner.Start("1", runner.Folder));
                Assert.StartsWith("[申告書(簡易課税)] 1,1000000 2,63000 ", runner.Result());
            }
        }

        /// <summary>
        /// In order the cases are a repeated item 7, an empty line made by the double space in
        /// Write, an item with no comma and an item with an empty amount.
        /// </summary>
        [Theory]
        [InlineData("7,1080000 7,1")]
        [InlineData("7,1080000  8,1")]
        [InlineData("7")]
        [InlineData("7,")]
        public void Bad_input_line_writes_error_file(string moneys)
        {
            using (var runner = new TaxCalcToolRunner())
            {
                string result = runner.Run("1", Simple, moneys);
                Assert.Equal(2, runner.ExitCode);
                Assert.StartsWith("[Error] Message = ", result);
            }
        }

        [Fact]
        public void Missing_required_condition_is_an_error()
        {
            using (var runner = new TaxCalcToolRunner())
            {
                // The same conditions as Simple, but without item 9.
                Assert.StartsWith("[Error] ", runner.Run("1", "1,20140401 2,20150331 3,1", "7,1080000"));
                Assert.Equal(2, runner.ExitCode);
            }
        }

        [Fact]
        public void Rounding_helpers_truncate_or_round_as_named()
        {
            Assert.Equal(1234000m, Operator.RoundDown1k(1234567m));
            Assert.Equal(12300m, Operator.RoundDown100(12345m));
            // Truncates toward zero, so -12,345 becomes -12,300 rather than -12,400.
            Assert.Equal(-12300m, Operator.RoundDown100(-12345m));
            // Halves round upward: 12,500 goes to 13,000 and 12,499 to 12,000.
            Assert.Equal(13000m, Operator.RoundOff1k(12500m));
            Assert.Equal(12000m, Operator.RoundOff1k(12499m));
            Assert.Equal(0.1234m, Operator.RoundDown4Digits(0.123456m));
            Assert.Equal(1m, Operator.RoundDownHelper(1.99m));
            // Null input passes through as null.
            Assert.Null(Operator.RoundDown1k(null));
            // 単価 × 数量 ÷ 率 の小数点以下切捨て
            Assert.Equal(333m, Operator.CalcForDec(1000m, 1m, 3m));
        }
    }
}
