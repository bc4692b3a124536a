/*
 * Serves as the shared base for journal method contexts. It turns database constraint names into
 * warning objects: code "010" for unique constraints and "007" for foreign keys. It lists the
 * account, sub-account and tax-class ids on journal lines that are not yet in the cached
 * dictionaries. It sets per-line account and department lock types from the master locks, loads
 * one journal by header id into Source, and checks an area user's approval right against the
 * header's approvers. Master locks, company settings and the common department are fetched lazily
 * on first use, and CheckMasterLockHelper runs the account lock check before the department lock
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent.Event;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳のメソッドコンテキストの基底クラス
    /// </summary>
    internal abstract class BCJournalMethodContextJournalBase : BCJournalMethodContextBase<BEJournal>, IMasterLockMethodContext
    {
        /// <summary>
        /// 一意制約に基づく警告を取得
        /// </summary>
        /// <param name="constraintName">制約名</param>
        /// <param name="journalHeaderId">仕訳ヘッダーＩＤ</param>
        /// <returns>一意制約に基づく警告を返す</returns>
        protected static ConstraintUnique GetConstraintUnique(string constraintName, int journalHeaderId)
        {
            // Stays null when the name matches no case below, so callers must handle a null result
            // for unknown constraints.
            ConstraintUnique constraintUnique = null;

            // Constraint names are compared with ordinary case-sensitive string equality, so each
            // case must match the reported name character for character.
            switch (constraintName)
            {
                // Both line-level unique constraints produce the same generic duplicate message
                // and ignore journalHeaderId.
                case ("UK_JounalData_JournalHeaderId_DrCrMode_LineNumber"):
                    constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("仕訳データ"));
                    break;
                case ("UK_JournalRem_JournalHeaderId_LineNumber"):
                    constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("仕訳摘要"));
                    break;
                case ("UK_JounalAllocation_JournalHeaderId"):
                    // A positive header id is put into the message: for 15, GetUniqueIdMessage1
                    // receives "15". Zero or a negative id falls back to the generic message
                    // without an id.
                    if (0 < journalHeaderId)
                    {
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage1("仕訳配賦の仕訳ヘッダー", journalHeaderId.ToString()));
                    }
                    else
                    {
                        // Same message builder as the line-level cases, so the text does not say
                        // which header collided.
                        string refTable = ErrorMessageConstraint.GetUniqueIdMessage2("仕訳配賦の仕訳ヘッダー");
                        constraintUnique = new ConstraintUnique("010", refTable);
                    }
                    break;
            }

            return constraintUnique;
        }

        /// <summary>
        /// 参照先制約に基づく警告を取得
        /// </summary>
        /// <param name="constraintName">制約名</param>
        /// <returns>参照先制約に基づく警告を返す</returns>
        protected static ConstraintReferenceTo GetConstraintRefTo(string constraintName)
        {
            // Stays null when the name matches no case below.
            ConstraintReferenceTo constraintReference = null;

            // Each foreign key maps to a pair of the referring table and the referenced master,
            // and every case uses warning code "007".
            switch (constraintName)
            {
                case ("FK_JournalHeader_InputUserBuId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "入力部門"));
                    break;
                case ("FK_JournalHeader_InputAreaUserId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "入力ユーザー"));
                    break;
                case ("FK_JournalHeader_DeleteUserBuId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "削除部門"));
                    break;
                case ("FK_JournalHeader_DeleteAreaUserId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "削除ユーザー"));
                    break;
                case ("FK_JournalHeader_ApprovalAreaUserId1"):
                    constraintReference = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                        "仕訳ヘッダー", "承認ユーザー１"));
                    break;
                case ("FK_JournalHeader_ApprovalAreaUserId2"):
                    constraintReference = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                        "仕訳ヘッダー", "承認ユーザー２"));
                    break;
                case ("FK_JournalHeader_ApprovalAreaUserId3"):
                    constraintReference = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                        "仕訳ヘッダー", "承認ユーザー３"));
                    break;
                case ("FK_JournalHeader_ApprovalAreaUserId4"):
                    constraintReference = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                        "仕訳ヘッダー", "承認ユーザー４"));
                    break;
                case ("FK_JournalHeader_HsId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "本社支社情報"));
                    break;
                // Covers the reference from a header to the header it replaces.
                case ("FK_JournalHeader_OldId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "修正前伝票"));
                    break;
                case ("FK_JournalData_JournalHeaderId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "仕訳ヘッダー"));
                    break;
                case ("FK_JournalData_BuId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "部門"));
                    break;
                case ("FK_JournalData_KmkId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "勘定科目"));
                    break;
                case ("FK_JournalData_HojoId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "補助科目"));
                    break;
                case ("FK_JournalData_TaxClassId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分"));
                    break;
                case ("FK_JournalData_TaxKmkId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分対応消費税科目"));
                    break;
                // The Match columns reuse the same master labels as their non-Match counterparts,
                // so the message does not say which side of the line failed.
                case ("FK_JournalData_MatchBuId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "部門"));
                    break;
                case ("FK_JournalData_MatchKmkId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "勘定科目"));
                    break;
                case ("FK_JournalData_MatchHojoId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "補助科目"));
                    break;
                case ("FK_JournalData_MatchTaxClassId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分"));
                    break;
                case ("FK_JournalData_MatchTaxKmkId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分対応消費税科目"));
                    break;
                case ("FK_JournalRem_JournalHeaderId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳摘要", "仕訳ヘッダー"));
                    break;
                case ("FK_JournalRem_LabelId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳摘要", "フセン"));
                    break;
                case ("FK_JournalAllocation_JournalHeaderId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "仕訳ヘッダー"));
                    break;
                case ("FK_JournalAllocation_AllocationId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦基準"));
                    break;
                case ("FK_JournalAllocation_BuId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦元部門"));
                    break;
                case ("FK_JournalAllocation_KmkId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦元科目"));
                    break;
                case ("FK_JournalAllocation_HojoId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦元補助"));
                    break;
                // The last three keys cover the foreign-currency detail table.
                case ("FK_JournalDataFCInfo_JournalHeaderId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ外貨情報", "仕訳ヘッダー"));
                    break;
                case ("FK_JournalDataFCInfo_ForeignCurrencyId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ外貨情報", "外貨"));
                    break;
                case ("FK_JournalDataFCInfo_ExchangeRateId"):
                    constraintReference = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ外貨情報", "為替レート"));
                    break;
            }

            return constraintReference;
        }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextJournalBase()
            : base()
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCJournalMethodContextJournalBase(BusinessResult result)
            : base(result)
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextJournalBase(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        { }

        #endregion

        /// <summary>
        /// Defaults to false, so only the line's own account and department are checked. An
        /// override returning true also evaluates the Match side in both CheckMasterLock overloads.
        /// </summary>
        public virtual bool CheckMatchMasterLock
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// スタンドアローンかどうか
        /// </summary>
        public bool IsStandAlone
        {
            get
            {
                // Read on every access, so the result follows the current session.
                var alias = BPContext.Session.AppAlias;

                // True only when the alias equals one of the three fixed values exactly, with
                // case-sensitive comparison.
                return alias == "Jiman" || alias == "SystemA" || alias == "SystemB" ? true : false;
            }
        }

        /// <summary>
        /// Collects KmkId, MatchKmkId, TaxKmkId and MatchTaxKmkId from every line of every non-null
        /// journal. It removes duplicates, drops 0 (unset) and skips ids already in KmkDictionary.
        /// Example: lines {100, 200, 0, 0} and {100, 300, 0, 0} with 200 cached yield 100 and 300.
        /// The query runs lazily, so the cache is consulted when the result is enumerated, not when
        /// it is created.
        /// </summary>
        protected override IEnumerable<int> CreateRetrieveTargetKmkIds(IEnumerable<BEJournal> entities)
        {
            return entities.Where(target => target != null)
                   .SelectMany(target => target.JournalDataList
                   .SelectMany<BEJournalData, int>(data => new int[] { data.KmkId, data.MatchKmkId, data.TaxKmkId, data.MatchTaxKmkId }))
                   .Distinct()
                   .Where(target => target != 0 && !KmkDictionary.ContainsKey(target));
        }

        /// <summary>
        /// Works like the account version but reads HojoId and MatchHojoId and filters against
        /// HojoDictionary.
        /// </summary>
        protected override IEnumerable<int> CreateRetrieveTargetHojoIds(IEnumerable<BEJournal> entities)
        {
            return entities.Where(target => target != null)
                   .SelectMany(target => target.JournalDataList
                   .SelectMany<BEJournalData, int>(data => new int[] { data.HojoId, data.MatchHojoId }))
                   .Distinct()
                   .Where(target => target != 0 && !HojoDictionary.ContainsKey(target));
        }

        /// <summary>
        /// Works like the account version but reads TaxClassId and MatchTaxClassId and filters
        /// against TaxClassDictionary.
        /// </summary>
        protected override IEnumerable<int> CreateRetrieveTargetTaxClassIds(IEnumerable<BEJournal> entities)
        {
            return entities.Where(target => target != null)
                   .SelectMany(target => target.JournalDataList
                   .SelectMany<BEJournalData, int>(data => new int[] { data.TaxClassId, data.MatchTaxClassId }))
                   .Distinct()
                   .Where(target => target != 0 && !TaxClassDictionary.ContainsKey(target));
        }

        /// <summary>
        /// マスタロックのチェック
        /// </summary>
        /// <param name="entity">チェック対象</param>
        public void CheckMasterLock(IKmkMasterLock entity)
        {
            // RetrieveMasterLocks is only called while MasterLocks is null. If loading fails, the
            // method returns quietly and KmkLockType keeps whatever value it had.
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            // With no locks defined there is nothing to apply, and the line's lock type is left
            // unchanged.
            if (MasterLocks.Count == 0)
            {
                return;
            }

            // 仕訳データか?
            var journalData = entity as BEJournalData;
            // Only BEJournalData is accepted, even though the parameter is the interface. This
            // test comes after the lock checks, so an unsupported type is not reported when no
            // locks exist.
            if (journalData == null)
            {
                throw AccExceptionFactory.CreateArgumentException("entity");
            }

            // The lock type depends only on the account id and the data held in MasterContainer.
            journalData.KmkLockType = JournalMasterLockChecker.GetKmkLockType(journalData.KmkId, MasterContainer);

            if (CheckMatchMasterLock)
            {
                var matchKmkLockType = JournalMasterLockChecker.GetKmkLockType(journalData.MatchKmkId, MasterContainer);
                // When the line's own lock type compares lower than the Match side's, the Match
                // value replaces it. The higher-ordered of the two lock types is therefore kept.
                if (journalData.KmkLockType.CompareTo(matchKmkLockType) == -1)
                {
                    journalData.KmkLockType = matchKmkLockType;
                }
            }
        }

        /// <summary>
        /// 部門マスタロックのチェック
        /// </summary>
        /// <param name="entity">チェック対象</param>
        public void CheckMasterLock(IBuMasterLock entity)
        {
            // && binds tighter than ||, so each cache is loaded only while still null. The first
            // cache that is missing and fails to load ends the check, and the later loads are
            // skipped.
            if (MasterLocks == null && !RetrieveMasterLocks() || XComp == null && !RetrieveXComp() || CommonBu == null && !RetrieveCommonBu())
            {
                return;
            }

            // Department locks do not apply when there are no locks or when the company does not
            // manage departments.
            if (MasterLocks.Count == 0 || XComp.Comp.BuManageMode == BuManageMode.NotManage)
            {
                return;
            }

            // 仕訳データか?
            var journalData = entity as BEJournalData;
            // Only BEJournalData is accepted here too, checked after the early returns.
            if (journalData == null)
            {
                throw AccExceptionFactory.CreateArgumentException("entity");
            }

            // Unlike the account check, the department lock type depends on both the account and
            // the department of the line.
            journalData.BuLockType = JournalMasterLockChecker.GetBuLockType(journalData.KmkId, journalData.BuId, MasterContainer);

            if (CheckMatchMasterLock)
            {
                // The Match side is looked up with its own account and department pair.
                var matchBuLockType = JournalMasterLockChecker.GetBuLockType(journalData.MatchKmkId, journalData.MatchBuId, MasterContainer);
                // The higher-ordered lock type wins, the same way as in the account overload.
                if (journalData.BuLockType.CompareTo(matchBuLockType) == -1)
                {
                    journalData.BuLockType = matchBuLockType;
                }
            }
        }

        #region オーバーライド

        /// <summary>
        /// 引数で指定したＩＤに基づくオブジェクトを取得し、結果の成否を返す
        /// </summary>
        /// <param name="id">取得条件のＩＤ</param>
        /// <param name="forUpdate">更新用に取得するかどうか</param>
        /// <returns>処理が正常に行われればtrueを返す</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Loads by header id alone; forUpdate is passed through to the select.
            DAJournal dac = DAFactory.Instance.CreateDAJournal();

            BEJournalHeaderCondition condition = new BEJournalHeaderCondition();
            condition.Id = id;

            List<BEJournal> result = dac.SelectJournal(condition, forUpdate);

            // On no match, false is returned and Source keeps its previous value.
            if (result == null || result.Count == 0)
            {
                return false;
            }

            // Only the first returned journal is used, as the condition selects by header id.
            Source = result[0];
            return true;
        }

        #endregion

        #region 振替伝票Ｗｅｂ用


        /// <summary>
        /// 入力者情報を承認者ユーザー情報に持つ承認者チェック
        /// </summary>
        /// <param name="beJournalHeader">振替伝票データ</param>
        /// <param name="beAreaUser">エリアユーザー</param>
        /// <returns>有効時はTrue:それ以外はFalse</returns>
        internal bool CheckApproval(BEJournalHeader beJournalHeader, BEAreaUser beAreaUser)
        {
            #region 変数

            // Reused for each approver slot below and holds the approver found in AreaUserList.
            BEAreaUser wkAreaUser = null;

            #endregion

            // A user whose program level is ApprovalNone passes at once, without any approver
            // being examined.
            if (beAreaUser.ProgramLevel == CommonAreaUserProgramLevel.ApprovalNone)
            {
                return true;
            }

            // An approver id of 0 means the slot is empty, and a slot holding the user's own id is
            // skipped. For any other approver, the approver must exist in AreaUserList and the
            // user's ApprovalRight, as an int, must be strictly greater than theirs. Example: 3
            // against 3 gives 0 and fails, while 3 against 2 gives 1 and continues.
            if (beJournalHeader.ApprovalAreaUserId1 != 0 && beJournalHeader.ApprovalAreaUserId1 != beAreaUser.Id)
            {
                wkAreaUser = this.AreaUserList.Find(user => user.Id == beJournalHeader.ApprovalAreaUserId1);

                if (wkAreaUser == null)
                {
                    // An approver id missing from AreaUserList fails the check rather than being
                    // skipped.
                    return false;
                }
                else if ((int)beAreaUser.ApprovalRight - (int)wkAreaUser.ApprovalRight <= 0)
                {
                    return false;
                }
            }

            // Second slot, same rule as the first.
            if (beJournalHeader.ApprovalAreaUserId2 != 0 && beJournalHeader.ApprovalAreaUserId2 != beAreaUser.Id)
            {
                wkAreaUser = this.AreaUserList.Find(user => user.Id == beJournalHeader.ApprovalAreaUserId2);

                if (wkAreaUser == null)
                {
                    return false;
                }
                else if ((int)beAreaUser.ApprovalRight - (int)wkAreaUser.ApprovalRight <= 0)
                {
                    return false;
                }
            }

            // Third slot, same rule as the first.
            if (beJournalHeader.ApprovalAreaUserId3 != 0 && beJournalHeader.ApprovalAreaUserId3 != beAreaUser.Id)
            {
                wkAreaUser = this.AreaUserList.Find(user => user.Id == beJournalHeader.ApprovalAreaUserId3);

                if (wkAreaUser == null)
                {
                    return false;
                }
                else if ((int)beAreaUser.ApprovalRight - (int)wkAreaUser.ApprovalRight <= 0)
                {
                    return false;
                }
            }

            // Fourth slot, same rule as the first.
            if (beJournalHeader.ApprovalAreaUserId4 != 0 && beJournalHeader.ApprovalAreaUserId4 != beAreaUser.Id)
            {
                wkAreaUser = this.AreaUserList.Find(user => user.Id == beJournalHeader.ApprovalAreaUserId4);

                if (wkAreaUser == null)
                {
                    return false;
                }
                else if ((int)beAreaUser.ApprovalRight - (int)wkAreaUser.ApprovalRight <= 0)
                {
                    return false;
                }
            }

            // Reached when every filled slot passes, or when all four slots are empty or hold the
            // user's own id.
            return true;
        }

        /// <summary>
        /// 対象の種類に応じたマスタロックのチェック
        /// </summary>
        /// <param name="entity">チェック対象</param>
        public void CheckMasterLockHelper(object entity)
        {
            // An entity can implement both interfaces, and then both checks run, account first,
            // then department. An entity implementing neither is ignored without error.
            IKmkMasterLock kmkLockTarget = entity as IKmkMasterLock;
            if (kmkLockTarget != null)
            {
                this.CheckMasterLock(kmkLockTarget);
            }

            // The department check runs even when the account check above has already run.
            IBuMasterLock buLockTarget = entity as IBuMasterLock;
            if (buLockTarget != null)
            {
                this.CheckMasterLock(buLockTarget);
            }
        }
       #endregion
    }
}
