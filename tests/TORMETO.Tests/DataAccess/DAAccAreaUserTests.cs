/*
 * Creates a clean acc001_da_test schema in PostgreSQL under a master session and loads the common
 * and accounting schema scripts into it. It then seeds one Bu row and two area users, and reopens
 * the session on that data area so the data access object under test writes there. The test
 * inserts an AccAreaUser row and checks two failures. Repeating its Id raises
 * DuplicateKeyConstraintException carrying the primary key's name. An unknown BuId raises
 * ReferenceConstraintException carrying the foreign key's name.
 */
using System;
using System.IO;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.DataAccess
{
    /// <summary>
    /// 会計系スキーマを PostgreSQL に作り、データアクセスの制約違反が制約名つきの例外になることを確かめます。
    /// </summary>
    public class DAAccAreaUserTests : IDisposable
    {
        /// <summary>
        /// The data area name is also the schema name, and the constructor drops it with CASCADE
        /// each time, so rows left by an earlier test are discarded.
        /// </summary>
        private const string DataArea = "acc001_da_test";

        private readonly BPContext m_Context;

        public DAAccAreaUserTests()
        {
            // Clearing first means GetBPContext does not hand back a context left on the call
            // context by another test.
            CallContextAccessor.ClearBPContext();
            m_Context = CallContextAccessor.GetBPContext();
            m_Context.OpenMasterSession();
            // search_path sends the unqualified table names in both scripts and the inserts into
            // the test schema. It is a per-session setting, so the seeding must finish before this
            // session is closed.
            Execute("DROP SCHEMA IF EXISTS \"" + DataArea + "\" CASCADE; CREATE SCHEMA \"" + DataArea + "\"; SET search_path TO \"" + DataArea + "\"");
            // 共通のテーブルもデータ領域のスキーマに作り、ほかのテストの public スキーマに触れない。
            string schemaFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema");
            Execute(File.ReadAllText(Path.Combine(schemaFolder, "00_common.sql")));
            Execute(File.ReadAllText(Path.Combine(schemaFolder, "01_acc.sql")));
            // Bu 1 is the only valid BuId, so the later insert with BuId 99 has nothing to
            // reference.
            Execute("INSERT INTO \"Bu\" (\"Id\", \"Code\") VALUES (1, '001')");
            Execute("INSERT INTO \"Common_App_AreaUser\" (\"Id\", \"UserId\") VALUES (1, 'u1'), (2, 'u2')");
            m_Context.CloseSession();
            // LogOnDataArea must be set before OpenSession so the new session is opened for the
            // test data area rather than as the master session.
            m_Context.LogOnDataArea = DataArea;
            m_Context.OpenSession();
        }

        public void Dispose()
        {
            m_Context.CloseSession();
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void InsertWrapper_DuplicateAndMissingReference_SurfaceWithConstraintNames()
        {
            DAAccAreaUser da = DAFactory.Instance.CreateDAAccAreaUser();
            da.InsertWrapper(new BEAccAreaUser { Id = 1, BuId = 1 }, DateTime.Now);

            DuplicateKeyConstraintException duplicate = Assert.Throws<DuplicateKeyConstraintException>(
                () => da.InsertWrapper(new BEAccAreaUser { Id = 1, BuId = 1 }, DateTime.Now));
            Assert.Equal("PK_AccAreaUser", duplicate.Constraint);

            ReferenceConstraintException reference = Assert.Throws<ReferenceConstraintException>(
                () => da.InsertWrapper(new BEAccAreaUser { Id = 2, BuId = 99 }, DateTime.Now));
            Assert.Equal("FK_AccAreaUser_BuId", reference.Constraint);
        }

        private void Execute(string sql)
        {
            using (var command = m_Context.CreateCommand(sql))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
