/*
 * Calls TestItemBC.Create three times as user fwuser in the fwtest data area, with fail set to 0,
 * 1 and 2, then reads the database directly to see what each call left. The successful call's row
 * is kept, and one operation log row carries its summary with the item name filled in. The
 * error-result call and the throwing call leave neither a row nor a log entry. The thrown
 * exception comes back as an Error result with BCTST010900, whose last three digits are the
 * constraint code.
 */
using System;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.Framework
{
    public class FrameworkJobTests
    {
        private static long Count(string sql, params object[] values)
        {
            // count(*) comes back boxed as a PostgreSQL bigint; converting to long lets the
            // asserts compare it with plain integer literals.
            return Convert.ToInt64(FrameworkDatabase.Scalar(sql, values));
        }

        [Fact]
        public void BusinessComponentCallCommitsRollsBackConvertsAndLogs()
        {
            FrameworkDatabase.EnsureSchema();
            // fw_item and the operation log keep their rows across runs, and fw_item's name is its
            // primary key, so a random eight-character prefix keeps each run's names and summaries
            // distinct.
            string prefix = Guid.NewGuid().ToString("N").Substring(0, 8);
            BPContext context = CallContextAccessor.GetBPContext();
            context.LogOnDataArea = FrameworkDatabase.Area;
            context.LogOnUserId = "fwuser";
            ITestItemBC bc = new TestItemBC();

            BusinessResult ok = bc.Create(prefix + "ok", 0);
            BusinessResult error = bc.Create(prefix + "err", 1);
            BusinessResult thrown = bc.Create(prefix + "ex", 2);

            Assert.Equal(BusinessStatus.Completed, ok.Status);
            Assert.Equal(1, Count("SELECT count(*) FROM fwtest.fw_item WHERE name = @p0", prefix + "ok"));
            Assert.Equal(BusinessStatus.Error, error.Status);
            Assert.Equal(0, Count("SELECT count(*) FROM fwtest.fw_item WHERE name = @p0", prefix + "err"));
            Assert.Equal(BusinessStatus.Error, thrown.Status);
            Assert.Equal("BCTST010900", thrown.ErrorCode);
            Assert.Equal("900", thrown.ErrorCodeInfo.ConstraintCode);
            Assert.Equal(0, Count("SELECT count(*) FROM fwtest.fw_item WHERE name = @p0", prefix + "ex"));
            Assert.Equal(1, Count("SELECT count(*) FROM public.\"Common_OperationLog\" WHERE \"Summary\" = @p0 AND \"UserId\" = 'fwuser'", "テスト品目[" + prefix + "ok]を作成"));
            // The LIKE pattern prefix + "e%" matches both the err and ex summaries, so one count
            // covers both failed calls.
            Assert.Equal(0, Count("SELECT count(*) FROM public.\"Common_OperationLog\" WHERE \"Summary\" LIKE @p0", "テスト品目[" + prefix + "e%"));
            // Checks that the context is not left in a connection after the three business
            // component calls return.
            Assert.False(context.IsInConnection);
        }
    }
}
