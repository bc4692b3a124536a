/*
 * Pins down, one fact per test, the value rules that controls depend on: IntDate arithmetic, era
 * names and years, invariant-digit formatting, IntTime, byte lengths, the StringFilter lists,
 * rounding, QueuedHashtable eviction and a ProfileSettings round trip. Only the profile test
 * touches the disk, and it uses its own temporary file.
 */
using System;
using System.Globalization;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using Xunit;

namespace TORMETO.Tests.Controls
{
    /// <summary>
    /// 002: the rules the controls rest on (dates, eras, byte lengths, character filters, row buffer, profile store).
    /// </summary>
    public class ControlRuleTests
    {
        [Fact]
        public void IntDateArithmeticFollowsTheCalendar()
        {
            // 2024 is a leap year. Two days after 02-28 is 03-01, a year after 02-29 clamps to
            // 2025-02-28, and a month after 01-31 clamps to 02-29.
            IntDate date = new IntDate(2024, 2, 28);
            Assert.Equal(new IntDate(20240301), date.AddDays(2));
            Assert.Equal(new IntDate(20250228), new IntDate(2024, 2, 29).AddYears(1));
            Assert.Equal(new IntDate(20240229), new IntDate(2024, 1, 31).AddMonths(1));
            Assert.True(IntDate.Validate(20240229));
            // 2023 has no February 29, so the packed yyyyMMdd value fails. Empty compares below a
            // real date and formats as an empty string.
            Assert.False(IntDate.Validate(20230229));
            Assert.True(new IntDate(20240101) < date && IntDate.Compare(date, IntDate.Empty) > 0);
            Assert.Equal(string.Empty, IntDate.Empty.ToString("yyyy/MM/dd", null));
        }

        [Fact]
        public void ErasChangeOnTheirFirstDay()
        {
            WarekiDateInfo info = WarekiDateInfo.Instance;
            // The era changes on 2019-05-01: 04-30 is 平成 year 31 and 05-01 is 令和 year 1.
            Assert.Equal("平成", info.GetName(new DateTime(2019, 4, 30)));
            Assert.Equal("令和", info.GetName(new DateTime(2019, 5, 1)));
            Assert.Equal(31, new JapaneseCalendar().GetYearEx(new DateTime(2019, 4, 30)));
            Assert.Equal(1, new JapaneseCalendar().GetYearEx(new DateTime(2019, 5, 1)));
            Assert.Equal("令和", info.GetName('r'));
            // An unknown era letter gives an empty string rather than an exception. A date with no
            // era, such as 1800, gives index -1.
            Assert.Equal(string.Empty, info.GetName('X'));
            Assert.Equal(3, info.GetIndex("平成"));
            Assert.Equal(-1, info.GetIndex(new DateTime(1800, 1, 1)));
            // "g y" prints the era name and the unpadded era year, so 2024 is 令和 6.
            Assert.Equal("令和 6", new IntDate(2024, 4, 1).ToString("g y", IntDate.JapaneseFormatProvider));
        }

        [Fact]
        public void DatesFormatWithInvariantDigits()
        {
            DateTime time = new DateTime(2024, 4, 1, 9, 5, 7);
            Assert.Equal("2024/04/01 09:05:07", time.ToSeirekiString("yyyy/MM/dd HH:mm:ss"));
            // "yy" pads the era year to two digits, so 令和 6 prints as "06".
            Assert.Equal("06", time.ToWarekiString("yy"));
        }

        [Fact]
        public void IntTimePacksHoursAndMinutes()
        {
            // The expected values read 1250500 as 125 hours, 05 minutes and two trailing digits,
            // so hours run past 24.
            IntTime time = 1250500;
            Assert.Equal(125, time.Hour);
            Assert.Equal(5, time.Minute);
            Assert.Equal("125:05", time.ToString("{0}:{1,2:D2}"));
            Assert.True((IntTime)93000 < time);
        }

        [Fact]
        public void ByteLengthCountsFullWidthAsTwo()
        {
            // Half-width characters count 1 and full-width ones count 2, so "aｱあ" is 1+1+2. A
            // surrogate pair counts 2, not 4.
            Assert.Equal(4, StringTool.GetStringLength("aｱあ"));
            Assert.Equal(2, StringTool.GetStringLength("\U00020BB7"));
            // Here the cut does not split a character: 5 bytes of "あいう" would end inside 'う', so
            // "あい" (4 bytes) comes back.
            Assert.Equal("あい", StringTool.GetStartSubString("あいう", 5));
            Assert.Equal("いう", StringTool.GetSubString("あいう", 2, 4));
            Assert.True(StringTool.IsSurrogatePair("\U00020BB7"));
            Assert.False(StringTool.IsSurrogatePair("\uD842"));
        }

        [Fact]
        public void UserIdDenyListFollowsTheCertifyType()
        {
            // Original denies '\\'. OS allows it but denies '*'. Once ControlEnabled is false,
            // none of the characters tried is denied.
            StringFilter filter = new StringFilter { UserIdLimited = ApplicationCertifyType.Original };
            Assert.True(filter.ContainsUserIdDenyChar('\\'));
            filter.UserIdLimited = ApplicationCertifyType.OS;
            Assert.False(filter.ContainsUserIdDenyChar('\\'));
            Assert.True(filter.ContainsUserIdDenyChar('*'));
            filter.ControlEnabled = false;
            Assert.False(filter.ContainsUserIdDenyChar('*'));
            filter.UserIdLimited = null;
            Assert.False(filter.ContainsUserIdDenyChar('/'));
        }

        [Fact]
        public void CharacterFlagsFilterInput()
        {
            StringFilter numbers = new StringFilter { AllowTextFlags = AllowTextFlags.Number };
            Assert.Equal("123", numbers.GetAllowText("1a2あ3"));
            StringFilter zengin = new StringFilter { AllowTextFlags = AllowTextFlags.EDI };
            // EDI accepts half-width 'ｱ' but not small 'ｧ' or lowercase letters. Zenginkyo type A
            // accepts upper-case letters, digits and "-(.)" but not half-width kana.
            Assert.True(zengin.IsAllowChar('ｱ'));
            Assert.False(zengin.IsAllowChar('ｧ'));
            Assert.False(zengin.IsAllowChar('a'));
            Assert.True(ZenginkyoTool.ConsistsEntirelyZenginkyoChar("ABC-123 (.)", ZenginkyoItemType.A));
            Assert.False(ZenginkyoTool.ConsistsEntirelyZenginkyoChar("ｶﾌﾞｼｷ", ZenginkyoItemType.A));
        }

        [Fact]
        public void EdiFilterRejectsCharactersOutsideTheZenginSet()
        {
            StringFilter filter = new StringFilter { FilterTextFlags = AllowTextFlags.EDI };
            Assert.True(filter.IsAllowChar('ｱ'));
            Assert.False(filter.IsAllowChar('a'));
            Assert.False(filter.IsAllowChar('あ'));
        }

        [Fact]
        public void TableRoundOffKeepsLargeAmounts()
        {
            Assert.Equal(13f, TableTool.RoundOff(12.56f));
            // 250000.5 is exact in a float, so the half survives and rounds up.
            Assert.Equal(250001f, TableTool.RoundOff(250000.5f));
        }

        [Fact]
        public void TableRoundOffRoundsNegativeAmountsLikePositiveOnes()
        {
            // Negatives round by magnitude, matching the positive case.
            Assert.Equal(-13f, TableTool.RoundOff(-12.56f));
            Assert.Equal(-12f, TableTool.RoundOff(-12.44f));
        }

        [Fact]
        public void RowBufferDropsTheOldestRow()
        {
            // Writing key 1 again keeps its place in the queue, so adding 3 evicts 1. Shrinking
            // Capacity to 1 then keeps only the newest key, 3.
            QueuedHashtable<int, string> rows = new QueuedHashtable<int, string>(2);
            rows[1] = "a";
            rows[2] = "b";
            rows[1] = "a2";
            rows[3] = "c";
            Assert.False(rows.ContainsKey(1));
            Assert.Equal("b", rows[2]);
            rows.Capacity = 1;
            Assert.Equal(1, rows.Count);
            Assert.True(rows.ContainsKey(3));
        }

        [Fact]
        public void MoneyRoundsHalfAwayFromZero()
        {
            // -2.45 rounds away from zero to -2.5.
            Assert.Equal(-2.5m, Tool.RoundOff(-2.45m, 1));
            Assert.Equal(2.4m, Tool.RoundDown(2.49m, 1));
            Assert.Equal(2.5m, Tool.RoundUp(2.41m, 1));
        }

        [Fact]
        public void ProfileEntriesSurviveSaveAndReload()
        {
            // The GUID in the name keeps runs apart, and finally deletes the file even when an
            // assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "tormeto-profile-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (ProfileSettings settings = new ProfileSettings(path))
                {
                    settings.Sections["Help"].Entries["Size"].SetSize(new System.Drawing.Size(350, 480));
                    settings.Sections["Controls"].Entries["Lines"].SetInt(5);
                }
                // A second instance reads what the first stored before it was disposed. A missing
                // entry gives the supplied default, and GetString gives null.
                using (ProfileSettings settings = new ProfileSettings(path))
                {
                    Assert.Equal(new System.Drawing.Size(350, 480), settings.Sections["Help"].Entries["Size"].GetSize());
                    Assert.Equal(5, settings.Sections["Controls"].Entries["Lines"].GetInt(3));
                    Assert.True(settings.Sections["Controls"].Entries["Missing"].GetBool(true));
                    Assert.Null(settings.Sections["None"].Entries["Missing"].GetString());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
