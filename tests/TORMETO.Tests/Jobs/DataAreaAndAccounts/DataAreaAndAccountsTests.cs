/*
 * Drives the data-area, company, user, Kmk, Hojo, Bu and Hs components from BCFactory and
 * BCCommonFactory. Most tests first call JobDataArea.LogOn for "j1j2_bc" as UserId. They wrap each
 * call that must succeed in JobDataArea.Ok to take its result, and call the rest directly to
 * assert an error status and message. Refusal tests then read the data back to show nothing was
 * stored. A second user is brought in by switching LogOn, or in LockAs by setting BPContext
 * directly.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.DataAreaAndAccounts
{
    /// <summary>
    /// データ領域・会社・利用者と科目マスターを、BCFactory の業務コンポーネントを通して PostgreSQL で確かめます。
    /// </summary>
    public class DataAreaAndAccountsTests
    {
        /// <summary>
        /// Tests that log on share this area, so each test that creates a Kmk picks its own code
        /// (136–145, 318), because a code already stored is refused.
        /// </summary>
        private const string DataArea = "j1j2_bc";
        private const string UserId = "j1j2user";
        private const string OtherUserId = "j1j2other";

        [Fact]
        public void NewDataArea_HoldsCompanyInitialDataAndAreaUsers()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCComp bcComp = BCFactory.Instance.CreateBCComp();
            // A new area already holds company "001" closing on 2027-03-31, initial Kmk such as
            // "111" and "191", and five tax classes.
            BEComp comp = JobDataArea.Ok(bcComp.Get()).Target;
            Assert.Equal("001", comp.Code);
            Assert.Equal(new IntDate(2027, 3, 31), comp.EndDate);
            List<BEKmk> kmks = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target;
            Assert.Contains(kmks, kmk => kmk.Code == "111" && kmk.Name == "現金");
            Assert.Contains(kmks, kmk => kmk.Code == "191" && kmk.KmkAttributeLinkNumber == 11150100);
            Assert.Equal(5, JobDataArea.Ok(BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition())).Target.Count);

            // 責任者 (ProgramLevel 0) は仕訳変更・削除権、承認権レベル 9、仕訳締切権をすべて持つ。
            JobDataArea.AddSystemUser("j1j2chief");
            // Creating a ProgramLevel 0 user with these rights set explicitly is expected to fail.
            // The message names the [責任者] setting and the alter-right setting.
            BusinessEntityResult<BEAreaUser> inCharge = BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser
            {
                UserId = "j1j2chief", NameCache = "j1j2chief", ProgramLevel = 0, AlterRight = AlterRight.Kitei, ApprovalRight = ApprovalLevel.Level9, JournalLockRight = true
            });
            Assert.Equal(BusinessStatus.Error, inCharge.Status);
            Assert.Contains("[責任者] に設定されています", inCharge.ErrorMessage);
            Assert.Contains("仕訳変更・削除権の設定", inCharge.ErrorMessage);
            // AddOtherUser creates the second area user only when it is missing, so several tests
            // can call it.
            AddOtherUser();
            List<BEAreaUser> users = JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition())).Target;
            Assert.Contains(users, user => user.UserId == UserId);

            // 領域ユーザーの名前・認証はシステムユーザーと同じでなければ修正できない。
            BEAreaUser other = users.Find(user => user.UserId == OtherUserId);
            // A NameCache that differs from the system user is refused. Once it is put back, an
            // unrelated field such as JournalLockRight is saved.
            other.NameCache = "別の名前";
            BusinessEntityResult<BEAreaUser> mismatch = BCFactory.Instance.CreateBCAreaUser().Modify(other);
            Assert.Equal(BusinessStatus.Error, mismatch.Status);
            Assert.Contains("領域ユーザーとシステムユーザーの設定が異なります。", mismatch.ErrorMessage);
            other.NameCache = OtherUserId;
            other.JournalLockRight = true;
            JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Modify(other));
            Assert.True(JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition())).Target.Find(user => user.UserId == OtherUserId).JournalLockRight);
        }

        [Fact]
        public void Kmk_CreateFindModifyErase_DuplicateCodeRefused()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCKmk bc = BCFactory.Instance.CreateBCKmk();
            // Create returns the stored entity with its Id, which Find and Erase use later. The
            // second create with code 136 gets an error whose exact message names the code.
            BEKmk kmk = JobDataArea.Ok(bc.Create(NewKmk("136", "定期預金"))).Target;
            BusinessEntityResult<BEKmk> duplicate = bc.Create(NewKmk("136", "別の預金"));
            Assert.Equal(BusinessStatus.Error, duplicate.Status);
            Assert.Equal("勘定科目のコード[136]はすでに登録されています。", duplicate.ErrorMessage);

            kmk.Name = "定期性預金";
            JobDataArea.Ok(bc.Modify(kmk));
            BEKmk found = JobDataArea.Ok(bc.Find(new BEKmkCondition { Id = kmk.Id })).Target[0];
            Assert.Equal("定期性預金", found.Name);

            // After Erase, Find by Id returns an empty list rather than an error.
            JobDataArea.Ok(bc.Erase(found));
            Assert.Empty(JobDataArea.Ok(bc.Find(new BEKmkCondition { Id = kmk.Id })).Target);
        }

        [Fact]
        public void Kmk_EraseWhileHojoRefersToIt_IsRefused()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCKmk bc = BCFactory.Instance.CreateBCKmk();
            BEKmk kmk = JobDataArea.Ok(bc.Create(NewKmk("137", "別段預金"))).Target;
            // The Hojo under the new Kmk blocks the erase, and the Find afterwards shows the Hojo
            // is still there.
            JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = kmk.Id, Code = "001", ExtendedCode = "001", Name = "東西銀行", DrTaxClassId = 1, CrTaxClassId = 1 }, false));

            BusinessResult erase = bc.Erase(JobDataArea.Ok(bc.Find(new BEKmkCondition { Id = kmk.Id })).Target[0]);
            Assert.Equal(BusinessStatus.Error, erase.Status);
            Assert.Contains("補助科目で使用されているため削除できません", erase.ErrorMessage);
            Assert.Single(JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { KmkId = kmk.Id })).Target);
        }

        [Fact]
        public void Hojo_ContainsCRKmk_FindsTheHojoOfACreditAccount()
        {
            JobDataArea.LogOn(DataArea, UserId);
            BEKmk payable = NewKmk("318", "未払金");
            // With DrCrMode.Cr and a Hojo under the Kmk, ContainsCRKmk_Internal is expected to
            // report true.
            payable.DrCrMode = DrCrMode.Cr;
            payable = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Create(payable)).Target;
            JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = payable.Id, Code = "001", ExtendedCode = "001", Name = "東西商事", DrTaxClassId = 1, CrTaxClassId = 1 }, false));

            Assert.True(JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().ContainsCRKmk_Internal()).BusinessValue);
        }

        [Fact]
        public void Kmk_ModifyWithStaleUpdateTime_OrLockedByAnotherUser_IsRefused()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCKmk bc = BCFactory.Instance.CreateBCKmk();
            BEKmk kmk = JobDataArea.Ok(bc.Create(NewKmk("138", "通知預金"))).Target;
            // The serializer clone keeps the update time read at create, so its Modify after the
            // real one is refused as stale.
            BEKmk stale = (BEKmk)kmk.CloneBySerializer();
            // 更新日時の比較は 50 ミリ秒までの差を同じとみなす (ConstraintUpdate.UpdateDiffTime)。
            System.Threading.Thread.Sleep(100);
            kmk.Name = "通知性預金";
            JobDataArea.Ok(bc.Modify(kmk));
            stale.Name = "古い名前";
            BusinessEntityResult<BEKmk> staleResult = bc.Modify(stale);
            Assert.Equal(BusinessStatus.Error, staleResult.Status);
            Assert.Contains("ほかの利用者によって更新されています", staleResult.ErrorMessage);

            // ほかの利用者が読み込み時にロックした科目は修正できない。
            AddOtherUser();
            JobDataArea.LogOn(DataArea, OtherUserId);
            // Get with true as its last argument locks the Kmk for OtherUserId. The Find below
            // reads without a lock, and UserId's Modify is then refused with the in-use message.
            BusinessEntityWithLockResult<BEKmk> locked = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Get(kmk.Id, 1, true));
            JobDataArea.LogOn(DataArea, UserId);
            BEKmk current = JobDataArea.Ok(bc.Find(new BEKmkCondition { Id = kmk.Id })).Target[0];
            current.Name = "ロック中";
            BusinessEntityResult<BEKmk> lockResult = bc.Modify(current);
            Assert.Equal(BusinessStatus.Error, lockResult.Status);
            Assert.Contains("さんが使用中です", lockResult.ErrorMessage);

            // The unlock is done as OtherUserId, the holder, before UserId saves the same entity
            // again.
            JobDataArea.LogOn(DataArea, OtherUserId);
            JobDataArea.Ok(BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(locked.ExclusiveRecord));
            JobDataArea.LogOn(DataArea, UserId);
            JobDataArea.Ok(bc.Modify(current));
        }

        [Fact]
        public void Hojo_ChangeCode_StoresTheNewCode()
        {
            JobDataArea.LogOn(DataArea, UserId);
            BEKmk kmk = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Create(NewKmk("143", "コード変更の預金"))).Target;
            IBCHojo bc = BCFactory.Instance.CreateBCHojo();
            BEHojo hojo = JobDataArea.Ok(bc.Create(new BEHojo { KmkId = kmk.Id, Code = "002", ExtendedCode = "002", Name = "南北銀行", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target;

            BEHojo found = JobDataArea.Ok(bc.Find(new BEHojoCondition { Id = hojo.Id })).Target[0];
            found.Code = "003";
            found.ExtendedCode = "003";
            // The code change goes through ChangeCode, and GetSimple reads "003" back.
            JobDataArea.Ok(bc.ChangeCode(found));
            Assert.Equal("003", JobDataArea.Ok(bc.GetSimple(hojo.Id)).Target.Code);
        }

        [Fact]
        public void Kmk_ModifyTaxCategory_OfAnAccountLockedByGet_IsStored()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCKmk bc = BCFactory.Instance.CreateBCKmk();
            BEKmk kmk = JobDataArea.Ok(bc.Create(NewKmk("144", "消費税分類の預金"))).Target;
            // The lock taken by Get belongs to the same user who calls ModifyTaxCategory, so the
            // call goes through. The lock is released only after the save.
            BusinessEntityWithLockResult<BEKmk> locked = JobDataArea.Ok(bc.Get(kmk.Id, 1, true));
            locked.Target.TaxCategory = TaxCategory.ForeignTaxable;

            JobDataArea.Ok(bc.ModifyTaxCategory(new List<BEKmk> { locked.Target }));
            BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(locked.ExclusiveRecord);
            Assert.Equal(TaxCategory.ForeignTaxable, JobDataArea.Ok(bc.Find(new BEKmkCondition { Id = kmk.Id })).Target[0].TaxCategory);
        }

        [Fact]
        public void AccDataArea_ModifyNameAndKana_OfTheLockedArea_RenamesTheCompany()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            // Lock and Unlock on the common data area each run inside a master session opened and
            // closed around them, while the Modify runs outside it. The unlock sits in finally, so
            // a failed Modify does not leave the area locked.
            context.OpenMasterSession();
            JobDataArea.Ok(areas.Lock(DataArea));
            context.CloseSession();
            try
            {
                JobDataArea.Ok(BCFactory.Instance.CreateBCAccDataArea().Modify(DataArea, "改名した会社", "ｶｲﾒｲ"));
            }
            finally
            {
                context.OpenMasterSession();
                areas.Unlock(DataArea);
                context.CloseSession();
            }
            // The new area name must also appear as the company name.
            Assert.Equal("改名した会社", JobDataArea.Ok(BCFactory.Instance.CreateBCComp().Get()).Target.Name);
        }

        [Fact]
        public void BPXComp_Modify_WithAGapInTheMonthRanges_IsRefusedAndNothingIsStored()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBPXComp bp = BCFactory.Instance.CreateBPXComp();
            BEXComp xComp = JobDataArea.Ok(bp.Get(false)).Target;
            // Moving the second range to start on 2026-06-01 leaves May uncovered. After the
            // refusal the stored start is still 2026-05-01, so nothing was written.
            xComp.MonthRanges[1].FromDate = new IntDate(2026, 6, 1);

            Assert.Equal(BusinessStatus.Error, bp.Modify(xComp).Status);
            Assert.Equal(new IntDate(2026, 5, 1), JobDataArea.Ok(BCFactory.Instance.CreateBCMonthRange().Find(new BEMonthRangeCondition())).Target[1].FromDate);
        }

        [Fact]
        public void Bu_BatchCreate_WithACodeShorterThanTheCompanyCodeLength_IsRefused()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCBu bc = BCFactory.Instance.CreateBCBu();
            // 会社の部門コード桁数は 3。数字の 2 桁のコードは一件の作成と同じく一括作成でも登録できない
            BEBuResultList results = bc.BatchCreate(new List<BEBu>
            {
                new BEBu { Code = "41", ExtendedCode = "41", Name = "桁不足の部門", Kana = "ﾌﾞﾓﾝ", Deletable = true },
                new BEBu { Code = "412", ExtendedCode = "412", Name = "一括の部門", Kana = "ﾌﾞﾓﾝ", Deletable = true },
            }, true);

            // BatchCreate gives each entity its own result in input order. The short code "41"
            // fails, yet "412" is still stored.
            Assert.Equal(BusinessStatus.Error, results.Target[0].Status);
            JobDataArea.Ok(results.Target[1]);
            List<BEBu> bus = JobDataArea.Ok(bc.Find(new BEBuCondition())).Target;
            Assert.DoesNotContain(bus, bu => bu.Code == "41");
            Assert.Contains(bus, bu => bu.Code == "412");
        }

        [Fact]
        public void Hs_Create_WithACodeAlreadyUsed_IsRefused()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCHs bc = BCFactory.Instance.CreateBCHs();
            // A second Hs with code "01" is refused even with another PartnerCode, and only one Hs
            // remains.
            JobDataArea.Ok(bc.Create(new BEHs { Code = "01", Name = "北海道支店", PartnerCode = "P01" }));

            BusinessEntityResult<BEHs> duplicate = bc.Create(new BEHs { Code = "01", Name = "重複", PartnerCode = "P09" });
            Assert.Equal("本社支社情報のコード[01]はすでに登録されています。", duplicate.ErrorMessage);
            Assert.Single(JobDataArea.Ok(bc.Find(new BEHsCondition())).Target);
        }

        [Fact]
        public void ApprovalCaption_OfANewDataArea_IsFound()
        {
            JobDataArea.LogOn(DataArea, UserId);
            BEApprovalCaption caption = JobDataArea.Ok(BCFactory.Instance.CreateBCApprovalCaption().Get(false)).Target;

            // A new area already holds the caption row with Id 1.
            Assert.Equal(1, caption.Id);
        }

        [Fact]
        public void Maintenance_BatchEraseKmk_ErasesOnlyUnusedDeletableAccounts()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCKmk bc = BCFactory.Instance.CreateBCKmk();
            BEKmk unused = JobDataArea.Ok(bc.Create(NewKmk("139", "未使用の預金"))).Target;
            BEKmk withHojo = JobDataArea.Ok(bc.Create(NewKmk("140", "補助のある預金"))).Target;
            JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = withHojo.Id, Code = "001", ExtendedCode = "001", Name = "南北銀行", DrTaxClassId = 1, CrTaxClassId = 1 }, false));

            // BatchEraseKmk removes the unused Kmk 139. It keeps 140 because a Hojo uses it, and
            // keeps "111" from the initial data.
            JobDataArea.Ok(BCFactory.Instance.CreateBCMaintenance().BatchEraseKmk());
            List<BEKmk> kmks = JobDataArea.Ok(bc.Find(new BEKmkCondition())).Target;
            Assert.DoesNotContain(kmks, kmk => kmk.Id == unused.Id);
            Assert.Contains(kmks, kmk => kmk.Id == withHojo.Id);
            Assert.Contains(kmks, kmk => kmk.Code == "111");
        }

        [Fact]
        public void Maintenance_BatchModifyTaxClass_FromATaxClassToTheSameOne_Succeeds()
        {
            JobDataArea.LogOn(DataArea, UserId);
            IBCKmk bc = BCFactory.Instance.CreateBCKmk();
            BEKmk kmk = JobDataArea.Ok(bc.Create(NewKmk("145", "税区分を一括変更する預金"))).Target;

            // 変更前と変更後に同じ税区分を選んでも、一括変更は操作ログまで済んで正常に終わる
            JobDataArea.Ok(BCFactory.Instance.CreateBCMaintenance().BatchModifyTaxClass_Kmk(new BEKmkBatchModifyTaxClassCondition { IdList = new List<int> { kmk.Id }, ModifyInfo = new TaxClassModifyInfo { BeforeTaxClassId = 1, AfterTaxClassId = 1 } }));
            // Before and after are both tax class 1, so DrTaxClassId reads 1 afterwards.
            Assert.Equal(1, JobDataArea.Ok(bc.Find(new BEKmkCondition { Id = kmk.Id })).Target[0].DrTaxClassId);
        }

        [Fact]
        public void AnnualUpdate_ToADataAreaThatIsNotUsable_IsRefused()
        {
            // 作成しただけ（会社の設定と作成の完了の前）の領域は使用できない状態のまま。
            const string unusable = "j1j2_unusable";
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                // The area is created only if GetByName_Internal finds none under any status, so
                // repeated runs reuse it. The master session closes in finally.
                if (areas.GetByName_Internal(unusable, DataAreaStatus.All, false) == null)
                {
                    BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = unusable, AreaType = ApplicationInfo.Type.ToString() } };
                    setup.SetDefaultCatalogFileNames(ApplicationInfo.Type);
                    JobDataArea.Ok(areas.Create(setup));
                }
            }
            finally
            {
                context.CloseSession();
            }

            // IsSameCarryingOverMode refuses an area that was created but never finished, and its
            // message names that area.
            BusinessBoolResult result = BCFactory.Instance.CreateBCAnnualUpdate().IsSameCarryingOverMode(unusable, TaxAccountMode.Exclude);
            Assert.Equal(BusinessStatus.Error, result.Status);
            Assert.Equal("更新先領域[j1j2_unusable]は使用できない状態です。試用期間が過ぎているか、使用不可になっています。", result.ErrorMessage);
        }

        [Fact]
        public void RecordLock_OfAnotherUser_RefusesOnlyInItsOwnDataArea()
        {
            IBCExclusiveRecord bc = BCCommonFactory.Instance.CreateBCExclusiveRecord();
            // The GUID makes the record name unique, so no other test locks the same record.
            BEExclusiveRecord record = new BEExclusiveRecord("J1J2Scope" + System.Guid.NewGuid().ToString("N"), 1);
            BIExclusiveRecordResult held = LockAs(bc, record, "j1j2_scope_a", OtherUserId);
            Assert.True(held.IsLocked);
            // UserId is refused in scope_a, where OtherUserId holds the record, but gets it in
            // scope_b, so locks are checked per data area. Both locks are then released through
            // their LockedRecord.
            Assert.False(LockAs(bc, record, "j1j2_scope_a", UserId).IsLocked);
            BIExclusiveRecordResult elsewhere = LockAs(bc, record, "j1j2_scope_b", UserId);
            Assert.True(elsewhere.IsLocked);
            bc.Unlock(elsewhere.LockedRecord);
            bc.Unlock(held.LockedRecord);
        }

        private static BIExclusiveRecordResult LockAs(IBCExclusiveRecord bc, BEExclusiveRecord record, string dataArea, string userId)
        {
            // Clearing first gives a fresh BPContext, so only the area and user set here apply to
            // Lock, without a LogOn.
            CallContextAccessor.ClearBPContext();
            BPContext context = CallContextAccessor.GetBPContext();
            context.LogOnDataArea = dataArea;
            context.LogOnUserId = userId;
            return bc.Lock(record);
        }

        private static void AddOtherUser()
        {
            // AddSystemUser runs on every call. The area user is added, with ProgramLevel 1 and no
            // approval right, only when Find does not list it yet.
            JobDataArea.AddSystemUser(OtherUserId);
            IBCAreaUser bc = BCFactory.Instance.CreateBCAreaUser();
            if (!JobDataArea.Ok(bc.Find(new BEAreaUserCondition())).Target.Exists(user => user.UserId == OtherUserId))
            {
                JobDataArea.Ok(bc.Create(new BEAreaUser { UserId = OtherUserId, NameCache = OtherUserId, ShortNameCache = OtherUserId, ProgramLevel = 1, AlterRight = AlterRight.Kitei, ApprovalRight = ApprovalLevel.NoApproval }));
            }
        }

        private static BEKmk NewKmk(string code, string name)
        {
            // Code and ExtendedCode take the same value. Deletable true lets BatchEraseKmk remove
            // the Kmk while nothing uses it.
            return new BEKmk { Code = code, ExtendedCode = code, Name = name, FormalName = name, Kana = name, KmkAttributeLinkNumber = 11110010, DrCrMode = DrCrMode.Dr, Pattern = 1, DrTaxClassId = 1, CrTaxClassId = 1, Deletable = true };
        }
    }
}
