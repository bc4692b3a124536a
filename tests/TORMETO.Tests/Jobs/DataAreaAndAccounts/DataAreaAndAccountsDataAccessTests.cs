/*
 * Creates a fresh data area and runs account-master data access against it inside a transaction
 * that each test rolls back. The constructor runs the common schema script on the master session,
 * completely erases any data area already bearing the name, and creates it with the default
 * catalog files. It then logs on, opens a session and begins a transaction; Dispose rolls that
 * transaction back and clears the call context. Tests call the DA classes directly, so constraint
 * violations surface as typed exceptions that carry the constraint name.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.DataAreaAndAccounts
{
    /// <summary>
    /// データ領域の作成 (BCCommonDataArea.Create と Schema\Acc20.sql、Schema\Acc20.InitialData.sql) が初期データを入れ、
    /// 科目マスターのデータアクセスが一意・参照の制約を制約名で返すことを、PostgreSQL で確かめます。
    /// </summary>
    [Collection("DataAreaAndAccounts")]
    public class DataAreaAndAccountsDataAccessTests : IDisposable
    {
        private const string DataArea = "j1j2_da_test";

        /// <summary>
        /// The constructor, Execute and Dispose share this context; its transaction holds every
        /// write a test makes.
        /// </summary>
        private readonly BPContext m_Context;

        public DataAreaAndAccountsDataAccessTests()
        {
            CallContextAccessor.ClearBPContext();
            m_Context = CallContextAccessor.GetBPContext();
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            m_Context.OpenMasterSession();
            try
            {
                // The script is read from the Schema folder under the test run's base directory.
                using (var command = m_Context.CreateCommand(System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "00_common.sql"))))
                {
                    command.ExecuteNonQuery();
                }
                // Looks across every status, so an area left behind in any state is erased before
                // Create runs.
                if (areas.GetByName_Internal(DataArea, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(DataArea);
                }
                BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = DataArea } };
                setup.SetDefaultCatalogFileNames(ApplicationType.Acc20);
                // Creation is accepted on any status other than Error.
                Assert.NotEqual(BusinessStatus.Error, areas.Create(setup).Status);
            }
            finally
            {
                m_Context.CloseSession();
            }
            // The log-on data area is switched only after the master session has been closed.
            m_Context.LogOnDataArea = DataArea;
            m_Context.OpenSession();
            m_Context.BeginTransaction();
        }

        public void Dispose()
        {
            // Rolling back discards every insert and delete the test made in the data area.
            m_Context.RollbackTransaction();
            m_Context.CloseSession();
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void NewDataArea_HasInitialCompanyAccountsAndTaxClasses()
        {
            BEComp comp = DAFactory.Instance.CreateDAComp().Select(false, false)[0];
            Assert.Equal(1, comp.DefaultKmkAttributePattern);
            List<BEKmk> kmks = DAFactory.Instance.CreateDAKmk().SelectJoinKmk(new BEKmkCondition());
            Assert.Contains(kmks, kmk => kmk.Code == "111" && kmk.Name == "現金" && kmk.DrCrMode == DrCrMode.Dr);
            Assert.Equal(10m, DAFactory.Instance.CreateDATaxClass().Select(new BETaxClassCondition { Code = "B5" })[0].Rate);
        }

        [Fact]
        public void Kmk_DuplicateCodeAndEraseOfReferencedKmk_SurfaceWithConstraintNames()
        {
            DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
            BEKmk kmk = daKmk.Insert(new BEKmk { Code = "135", ExtendedCode = "135", Name = "当座預金", KmkAttributeLinkNumber = 11110010, DrTaxClassId = 1, CrTaxClassId = 1 });
            DAFactory.Instance.CreateDAHojo().Insert(new BEHojo { KmkId = kmk.Id, Code = "001", ExtendedCode = "001", Name = "東西銀行" }, false);
            Assert.Equal(1, daKmk.SelectJoinKmk(new BEKmkCondition { Id = kmk.Id })[0].HojoCount);

            // In PostgreSQL a failed statement aborts the whole transaction. The savepoint lets
            // the test roll back only the failed insert and keep using the transaction for the
            // delete below.
            Execute("SAVEPOINT s");
            Assert.Equal("UK_Kmk_Code_IncomeType", Assert.Throws<DuplicateKeyConstraintException>(
                () => daKmk.Insert(new BEKmk { Code = "135", ExtendedCode = "x", Name = "重複" })).Constraint);
            Execute("ROLLBACK TO SAVEPOINT s");
            // The account still has the sub-account inserted above, so deleting it violates the
            // foreign key.
            Assert.Equal("FK_Hojo_KmkId", Assert.Throws<ReferenceConstraintException>(() => daKmk.Delete(kmk)).Constraint);
        }

        [Fact]
        public void Hojo_SharedUnion_RemovedWithItsLastHojo()
        {
            DAHojo daHojo = DAFactory.Instance.CreateDAHojo();
            BEHojo first = daHojo.Insert(new BEHojo { KmkId = 2, Code = "001", ExtendedCode = "001", Name = "東西銀行" }, false);
            // The second sub-account, under another account, reuses the first one's union id, so
            // both belong to one common entry.
            BEHojo second = daHojo.Insert(new BEHojo { KmkId = 3, Code = "001", ExtendedCode = "001", Name = "東西銀行", HojoUnionId = first.HojoUnionId }, true);
            Assert.Equal(2, daHojo.SelectCommonHojo(first.HojoUnionId, false).Count);

            // After the first is deleted, the second still uses the union, so one common entry
            // remains; deleting the second removes it.
            daHojo.Delete(first, false);
            Assert.Equal(1, daHojo.SelectCommonHojoCount());
            daHojo.Delete(second, false);
            Assert.Equal(0, daHojo.SelectCommonHojoCount());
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
