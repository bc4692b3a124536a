/*
 * Tests framework pieces one by one: constraint checking, a warning exception's message, a
 * RequiresNew transaction, exclusive locks, data area status, IntDate's accounting strings and
 * tab-separated text files. Recorder is a constraint that appends its code to a shared list and
 * reports that code as an error when it has one. LockContext is a BCMethodContext with a fixed
 * LockName and TargetId. Caller points the call context at the fwtest area for a given user; the
 * lock test calls it repeatedly to switch between two users.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.TextFileTools;
using Xunit;

namespace TORMETO.Tests.Framework
{
    public class FrameworkRuleTests
    {
        private sealed class Recorder : IBusinessConstraint
        {
            private readonly string m_Code;
            internal readonly List<string> Calls;

            internal Recorder(List<string> calls, string code)
            {
                Calls = calls;
                m_Code = code;
            }

            public void Check(BCMethodContext methodContext)
            {
                // A passing constraint is recorded as "ok", so the asserted call order includes
                // constraints that do not fail.
                Calls.Add(m_Code ?? "ok");
                if (m_Code != null)
                {
                    // The full error code is MethodCode plus this code; for example, BCTST050 with
                    // 003 gives BCTST050003.
                    methodContext.SetConstraintError(m_Code, "failed " + m_Code);
                }
            }
        }

        private sealed class LockContext : BCMethodContext
        {
            private readonly string m_LockName;

            internal LockContext(string lockName, int id)
            {
                m_LockName = lockName;
                TargetId = id;
            }

            public override string LockName
            {
                get { return m_LockName; }
            }
        }

        /// <summary>
        /// Returns the call context's BPContext after pointing it at fwtest and the given user.
        /// Because later calls go through the call context, calling this again switches the user
        /// for everything that follows.
        /// </summary>
        private static BPContext Caller(string userId)
        {
            FrameworkDatabase.EnsureSchema();
            BPContext context = CallContextAccessor.GetBPContext();
            context.LogOnDataArea = FrameworkDatabase.Area;
            context.LogOnUserId = userId;
            return context;
        }

        [Fact]
        public void ConstraintsRunInOrderAndStopAtTheFirstError()
        {
            var result = new BusinessEntityResult<string>();
            var calls = new List<string>();
            var context = new BCMethodContext(result) { MethodCode = "BCTST050" };
            context.Constraints.Add(new Recorder(calls, null));
            context.Constraints.Add(new Recorder(calls, "003"));
            context.Constraints.Add(new Recorder(calls, "004"));

            // The second recorder sets an error, so the third one never runs, and CheckConstraints
            // returns the same result object it was built with.
            object checkedResult = context.CheckConstraints();

            Assert.Same(result, checkedResult);
            Assert.Equal(new[] { "ok", "003" }, calls);
            Assert.Equal("BCTST050003", result.ErrorCode);
            Assert.Equal("003", result.ErrorCodeInfo.ConstraintCode);
            Assert.Equal(BusinessStatus.Error, result.Status);
            // Called directly on a method context here, the exception constraint's
            // TormetoBCException reaches the test. Through TestItemBC.Check in the next test, the
            // same kind of constraint comes back as an error result instead.
            Assert.Throws<TormetoBCException>(() => { context.CheckConstraint(new ExceptionConstraintNotNull()); });
        }

        [Fact]
        public void WarningExceptionKeepsItsMessageAndRequiresNewCommitsAlone()
        {
            Caller("fwrule");
            string prefix = Guid.NewGuid().ToString("N").Substring(0, 8);
            var bc = new TestItemBC();

            BusinessResult warning = bc.Check(new ExceptionConstraintNotNull("対象がありません。"));
            // The RequiresNew insert commits on its own, while the joined insert is rolled back
            // with the outer call's error result, as the two counts below show.
            BusinessResult pair = bc.CreatePairAndFail(prefix + "new", prefix + "joined");

            Assert.Equal("BCTST040900", warning.ErrorCode);
            Assert.Equal("対象がありません。", warning.ErrorMessage);
            Assert.Equal(BusinessStatus.Error, pair.Status);
            Assert.Equal(1L, Convert.ToInt64(FrameworkDatabase.Scalar("SELECT count(*) FROM fwtest.fw_item WHERE name = @p0", prefix + "new")));
            Assert.Equal(0L, Convert.ToInt64(FrameworkDatabase.Scalar("SELECT count(*) FROM fwtest.fw_item WHERE name = @p0", prefix + "joined")));
        }

        [Fact]
        public void LockIsExclusiveRepeatedLockIsNotReleasedAndUnlockFreesIt()
        {
            // A random lock name keeps lock records left by earlier runs from affecting this test.
            string name = "FwLock" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Caller("userA");
            var first = new LockContext(name, 7);
            var repeated = new LockContext(name, 7);
            Assert.True(first.Lock(null));
            Assert.False(first.IsRepeatedLock);
            // Locking the same name and id again as the same user succeeds but is flagged as
            // repeated. Unlocking that repeated lock leaves the first lock in place, as userB's
            // check below shows.
            Assert.True(repeated.Lock(null));
            Assert.True(repeated.IsRepeatedLock);
            repeated.Unlock();

            Caller("userB");
            var other = new LockContext(name, 7) { MethodCode = "BCTST060" };
            // ConstraintBeginLock on a target held by userA gives code 500 after the method code
            // and reports userA as the holder.
            other.CheckConstraint(new ConstraintBeginLock());
            Assert.Equal("BCTST060500", other.BusinessResult.ErrorCode);
            Assert.Equal("userA", other.ExclusiveLockUser);
            // LockAll with id 0 fails while any id under the name is held by another user, but a
            // different id, 8, can still be locked.
            Assert.False(new LockContext(name, 0).LockAll());
            Assert.True(new LockContext(name, 8).Lock(null));

            // Only the holder can free the lock, so the test switches back to userA before Unlock
            // and then to userB to lock id 7 again.
            Caller("userA");
            first.Unlock();
            Caller("userB");
            Assert.True(new LockContext(name, 7).Lock(null));
        }

        [Fact]
        public void UnusableDataAreaIsRefused()
        {
            Caller("fwrule");
            string name = "fwarea" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The area row is inserted directly with status LockedByCompany to set up an unusable
            // data area.
            FrameworkDatabase.Execute("INSERT INTO public.\"Common_App_DataArea\" (\"Name\", \"Status\") VALUES (@p0, @p1)", name, (int)DataAreaStatus.LockedByCompany);
            var areas = new BCCommonDataArea();

            // The one-argument lookup hides the unusable area, while passing null and false
            // returns it whatever its status.
            Assert.Null(areas.GetByName_Internal(name));
            Assert.NotNull(areas.GetByName_Internal(name, null, false));
            Assert.Equal(BusinessStatus.Error, areas.Lock(name).Status);

            FrameworkDatabase.Execute("UPDATE public.\"Common_App_DataArea\" SET \"Status\" = @p1 WHERE \"Name\" = @p0", name, (int)DataAreaStatus.Normal);
            // Lock succeeds once the area is Normal and, as the next two lookups show, leaves its
            // status Invalid until Unlock restores it.
            Assert.Equal(BusinessStatus.Completed, areas.Lock(name).Status);
            Assert.Null(areas.GetByName_Internal(name, DataAreaStatus.Normal, false));
            Assert.Equal(DataAreaStatus.Invalid, areas.GetByName_Internal(name, DataAreaStatus.Invalid, false).Status);
            areas.Unlock(name);
            Assert.NotNull(areas.GetByName_Internal(name));
        }

        [Fact]
        public void IntDateAccountingStrings()
        {
            Assert.Equal("2019/05/01", new IntDate(20190501).ToAccSeirekiString());
            Assert.Equal("令和元年5月1日", new IntDate(20190501).ToAccWarekiString(true, false));
            Assert.Equal("令和 1年 5月 1日", new IntDate(20190501).ToAccWarekiString(false, true));
            // IntDate.Empty formats to an empty string rather than a date.
            Assert.Equal(string.Empty, IntDate.Empty.ToAccSeirekiString());
        }

        [Fact]
        public void TextFileRoundTripsAndRejectsBadLines()
        {
            string path = Path.GetTempFileName();
            // TrimStartSpace false keeps the leading space of " 科目" when it is read back, because
            // the reader uses the same schema objects.
            var code = new TextItemSchema("Code", TextItemType.String) { TrimStartSpace = false };
            var amount = new TextItemSchema("Amount", TextItemType.Integer);
            using (var writer = new TextFileWriter(path, TextEncodingType.SjisClassic) { Separator = TextFileSeparator.Tab })
            {
                writer.Schemas.Add(code);
                writer.Schemas.Add(amount);
                Assert.True(writer.Open());
                writer.AddItem(code, " 科目");
                writer.AddItem(amount, 12);
                Assert.True(writer.WriteLine());
                writer.AddItem(code, "a\tb");
                writer.AddItem(amount, 1);
                // The second value contains the tab separator, so WriteLine refuses the line and
                // returns false; that line never reaches the file.
                Assert.False(writer.WriteLine());
                writer.Close();
            }
            // Adds two bad lines in code page 932: one with a non-numeric Amount and one with a
            // single column.
            File.AppendAllText(path, "x\tnot-a-number\r\nonly-one-column\r\n", System.Text.Encoding.GetEncoding(932));

            using (var reader = new TextFileReader(path, TextEncodingType.ShiftJIS) { Separator = TextFileSeparator.Tab })
            {
                reader.Schemas.Add(code);
                reader.Schemas.Add(amount);
                Assert.True(reader.Open());
                // The first line read is the written one and validates; the next two are the
                // appended bad lines, which fail validation, and the fourth read hits the end of
                // the file.
                Assert.True(reader.ReadLine());
                Assert.True(reader.ValidateLine());
                Assert.Equal(" 科目", reader.Items[0].Text);
                Assert.Equal("12", reader.Items[1].Text);
                Assert.True(reader.ReadLine());
                Assert.False(reader.ValidateLine());
                Assert.True(reader.ReadLine());
                Assert.False(reader.ValidateLine());
                Assert.False(reader.ReadLine());
            }
            File.Delete(path);
        }
    }
}
