/*
 * Validation rules for beginning balances, each run as a constraint against a method context that
 * holds the condition or target entities and caches masters (department, account, sub-account,
 * foreign currency), exclusive-lock records and master locks. Reference checks fill those caches
 * through the context's Retrieve methods and usually stop at the first failed lookup. Lock checks
 * request exclusive records in a fixed order and copy each locked record back onto the context.
 * Collection checks walk the context's Targets and stop at the first entry that ends in an error.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// ---------------------------------------------------------------
    /// <summary>
    ///     補助科目と勘定科目の整合性を確認するチェック処理クラス </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintRefKmkHojo : IBusinessConstraint
    {
        /// ---------------------------------------------------------------
        /// <summary>
        ///     補助科目と勘定科目の整合性チェック </summary>
        /// <param name="methodContext">
        ///     メソッドコンテキスト </param>
        /// ---------------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
            BEBeginningBalance target                 = methodContext.Target as BEBeginningBalance;

            // A context or target of another type makes the check a silent no-op. Past this guard,
            // the four account-only types (Kmk, BuKmk and their FC forms) return before any
            // lookup. After both lookups succeed, the sub-account's own KmkId must equal the
            // retrieved account's Id: a sub-account registered under account 12 but paired with
            // account 15 raises error 007. A failed lookup returns without comparing.
            if (bcContext == null || target == null){return;}

            // 共通-科目(固定コード)、諸口、取引先勘定(期首一括登録)は処理なし
            if (target.BeginningBalanceType == BeginningBalanceType.Kmk
                || target.BeginningBalanceType == BeginningBalanceType.BuKmk
                || target.BeginningBalanceType == BeginningBalanceType.KmkFC
                || target.BeginningBalanceType == BeginningBalanceType.BuKmkFC) return;

            // 勘定科目、補助科目取得
            if (!bcContext.RetrieveKmk(target.KmkId) || !bcContext.RetrieveHojo(target.HojoId)) return;

            // 補助科目の勘定科目IDチェック
            if (bcContext.Hojo.KmkId != bcContext.Kmk.Id)
            {
                // 勘定科目IDが不一致の場合エラー設定
                methodContext.SetConstraintError(
                    "007",
                    ErrorMessageConstraint.GetNotExistRefMasterMessage1("期首残高", "補助科目"));
            }
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Hojo Existence Ref Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintCollectionBeginningBalanceRefKmkHojo : IBusinessConstraint
    {
        /// <summary>
        /// Runs the single-entry sub-account/account check over every entry in Targets. Both
        /// dictionaries are prepared first, and if either preparation fails no entry is examined.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;

            if (bcContext == null)
                return;

            // 勘定科目-補助科目辞書の事前作成器
            if (!bcContext.RetrieveKmkDictionary())
                return;
            if (!bcContext.RetrieveHojoDictionary())
                return;

            // The loop below overwrites Target for each entry, so the original is saved here and
            // put back afterwards for later constraints.
            IBusinessEntityBase backup = bcContext.Target;
            // One instance serves every entry, since the core check keeps no fields.
            ConstraintRefKmkHojo constraintCore = new ConstraintRefKmkHojo();

            // Exists is used for its early exit: the lambda returns true on the first error
            // status, so later entries are not checked once one fails.
            bcContext.Targets.Exists(target =>
                {
                    bcContext.Target  = target;
                    // Cleared so the previous entry's account and sub-account are not left on the
                    // context while this entry is checked.
                    bcContext.Kmk    = null;
                    bcContext.Hojo   = null;

                    return bcContext.CheckConstraint(constraintCore).Status == BusinessStatus.Error;
                });

            // 諸設定を戻し
            bcContext.Target = backup;
            // Kmk and Hojo are cleared, not restored, so the last entry's masters do not stay
            // cached for the restored target.
            bcContext.Kmk    = null;
            bcContext.Hojo   = null;
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     期首残締にロックチェックを行う。 </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBeginLockBeginningBalance : IBusinessConstraint
    {
        /// -----------------------------------------------------------
        /// <summary>
        ///     期首残締ロックチェック </summary>
        /// <param name="methodContext">
        ///     メソッドコンテキスト</param>
        /// -----------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {
            // Without a beginning-balance condition nothing is checked.
            BEBeginningBalanceCondition condition = methodContext.Condition as BEBeginningBalanceCondition;
            if (condition == null){return;}

            IBusinessConstraint constraint = null;

            // The account types take all locks, while the department account types take the
            // narrower lock. Any other type gets no lock check.
            switch (condition.BeginningBalanceType)
            {
                case BeginningBalanceType.Kmk:
                case BeginningBalanceType.KmkFC:
                    constraint = new ConstraintBeginAllLocks();
                    break;
                case BeginningBalanceType.BuKmk:
                case BeginningBalanceType.BuKmkFC:
                    constraint = new ConstraintBeginLock();
                    break;
            }

            if (constraint == null)
            {
                return;
            }

            // The chosen constraint receives this same context, so any error it sets lands on the
            // caller's context.
            constraint.Check(methodContext);
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     期首残高一覧取得時の参照マスタ存在チェック </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintGetBalanceListRefTo : IBusinessConstraint
    {
        /// -----------------------------------------------------------
        /// <summary>
        ///     参照マスタ存在チェック </summary>
        /// <param name="methodContext">
        ///     メソッドコンテキスト</param>
        /// -----------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {
            BEBeginningBalanceCondition condition = methodContext.Condition as BEBeginningBalanceCondition;
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
            // Needs both the condition and the specialised context; otherwise the check does
            // nothing.
            if (condition == null || bcContext == null){return;}

            // 部門存在チェック
            if (condition.BuId > 0 && bcContext.Bu == null)
            {
                // Department and currency lookups run only for a positive id that is not already
                // cached; an id of 0 skips the lookup. A failed lookup ends the check, so later
                // lookups are not attempted.
                if (!bcContext.RetrieveBu(condition.BuId))
                {
                    return;
                }
            }

            // 外貨存在チェック
            if (condition.ForeignCurrencyId > 0 && bcContext.ForeignCurrency == null)
            {
                if (!bcContext.RetrieveForeignCurrency(condition.ForeignCurrencyId))
                {
                    return;
                }
            }

            // 補助科目を持つ区分以外は処理なし
            if (condition.BeginningBalanceType != BeginningBalanceType.Hojo
                && condition.BeginningBalanceType != BeginningBalanceType.BuHojo
                && condition.BeginningBalanceType != BeginningBalanceType.HojoFC
                && condition.BeginningBalanceType != BeginningBalanceType.BuHojoFC)
            {
                // Only the four sub-account types go on to the account lookup. For the other types
                // the method ends after the department and currency lookups.
                return;
            }

            // 勘定科目情報取得有無チェック
            if (bcContext.Kmk == null)
            {
                // Loaded only if not yet cached. Its result is not examined because nothing
                // follows it.
                bcContext.RetrieveKmk(condition.KmkId);
            }
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     期首残締の期首残高区分にて、ロックチェックを行う。 </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBeginLockBeginningBalanceType : IBusinessConstraint
    {
        /// -----------------------------------------------------------
        /// <summary>
        /// 排他記録Entityの返却を行う </summary>
        /// <param name="targetKey">
        ///     排他キー</param>
        /// <param name="targetId">
        ///     キーID</param>
        /// <param name="masterName">
        ///     エラー通知用のマスタ名</param>
        /// <param name="methodContext">
        ///     メソッドコンテキスト</param>
        /// -----------------------------------------------------------
        private BIExclusiveRecordResult m_LockResult;
        /// <summary>
        /// Requests an exclusive lock named targetKey on record targetId and keeps the result in
        /// m_LockResult, which Check reads right after a true return to copy LockedRecord onto the
        /// context. An error status or an unlocked result sets error 002 naming masterName and the
        /// user of the first returned exclusive record, and returns false so Check stops.
        /// </summary>
        private bool CheckCore(string targetKey, int targetId, string masterName, BCMethodContext methodContext)
        {
            // 排他Entity作成
            BEExclusiveRecord bcEntity = new BEExclusiveRecord();
            bcEntity.Name = targetKey;
            bcEntity.TargetId = targetId;

            // 排他制御実行
            this.m_LockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(bcEntity);
            if (this.m_LockResult.Status == BusinessStatus.Error || !this.m_LockResult.IsLocked)
            {
                // 更新不可時はユーザー名称を取得してエラーに設定
                string errorMessage = ErrorMessageConstraint.GetLockMessage1(masterName , BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(this.m_LockResult.ExclusiveRecords[0].UserId));
                methodContext.SetConstraintError("002", errorMessage);
                return false;
            }

            return true;
        }

        /// -----------------------------------------------------------
        /// <summary>
        ///     期首残締ロックチェック </summary>
        /// <param name="methodContext">
        ///     メソッドコンテキスト</param>
        /// -----------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {

            // 空チェック
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
            BEBeginningBalanceCondition condition     = methodContext.Condition as BEBeginningBalanceCondition;

            // Without both the context and the condition, no lock is taken.
            if (bcContext == null || condition == null){return;}

            // Each balance type maps to three flags: department, sub-account and currency locking.
            // The account lock is taken for every type, so BuHojoFC takes four locks and Kmk takes
            // only the account lock. A type not listed leaves all flags false and also locks only
            // the account.
            bool isBuCheck      = false;
            bool isHojoCheck    = false;
            bool isForeignCheck = false;

            switch (condition.BeginningBalanceType)
            {
                case BeginningBalanceType.Kmk:
                    isBuCheck      = false;
                    isHojoCheck    = false;
                    isForeignCheck = false;
                    break;
                case BeginningBalanceType.Hojo:
                    isBuCheck      = false;
                    isHojoCheck    = true;
                    isForeignCheck = false;
                    break;
                case BeginningBalanceType.BuKmk:
                    isBuCheck      = true;
                    isHojoCheck    = false;
                    isForeignCheck = false;
                    break;
                case BeginningBalanceType.BuHojo:
                    isBuCheck      = true;
                    isHojoCheck    = true;
                    isForeignCheck = false;
                    break;
                case BeginningBalanceType.KmkFC:
                    isBuCheck      = false;
                    isHojoCheck    = false;
                    isForeignCheck = true;
                    break;
                case BeginningBalanceType.HojoFC:
                    isBuCheck      = false;
                    isHojoCheck    = true;
                    isForeignCheck = true;
                    break;
                case BeginningBalanceType.BuKmkFC:
                    isBuCheck      = true;
                    isHojoCheck    = false;
                    isForeignCheck = true;
                    break;
                case BeginningBalanceType.BuHojoFC:
                    isBuCheck      = true;
                    isHojoCheck    = true;
                    isForeignCheck = true;
                    break;
            }

            // 制限部門チェック
            if (isBuCheck)
            {
                // Locks follow a fixed order: department, account, sub-account union, currency.
                // The first failure returns at once, and locks already obtained stay recorded on
                // the context.
                if (!CheckCore("Bu", condition.BuId, "部門", methodContext)) return;
                // Read straight from the field CheckCore just filled; reading it after a later
                // CheckCore call would give that later lock instead.
                bcContext.ExclusiveRecordBu = this.m_LockResult.LockedRecord;
            }

            // 勘定科目チェック
            if (!CheckCore("Kmk", condition.KmkId, "勘定科目", methodContext)) return;
            bcContext.ExclusiveRecordKmk = this.m_LockResult.LockedRecord;

            // 制限補助チェック
            if (isHojoCheck)
            {
                // The sub-account must be loaded first because its lock is keyed by HojoUnionId,
                // not HojoId. If this lookup fails, neither the sub-account lock nor the currency
                // lock is attempted.
                if (!bcContext.RetrieveHojo(condition.HojoId)) return;
                if (!CheckCore("HojoUnion", bcContext.Hojo.HojoUnionId, "補助科目", methodContext)) return;
                bcContext.ExclusiveRecordHojo = this.m_LockResult.LockedRecord;
            }
            if (isForeignCheck)
            {
                if (!CheckCore("ForeignCurrency", condition.ForeignCurrencyId, "外貨", methodContext)) return;
                bcContext.ExclusiveRecordForeignCurrency = this.m_LockResult.LockedRecord;
            }
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Existence Ref TargetList Unit </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBeginningBalanceRefTo : IBusinessConstraint
    {
        /// -----------------------------------------------------------
        /// <summary>
        ///     部門ID使うかどうか</summary>
        /// -----------------------------------------------------------
        private bool BuCheck
        {
            get;
            set;
        }

        /// -----------------------------------------------------------
        /// <summary>
        ///     部門ID確認行うチェック処理クラスの生成 </summary>
        /// <param name="buCheck">
        ///     部門ID確認行うかどうか</param>
        /// -----------------------------------------------------------
        public ConstraintBeginningBalanceRefTo(bool buCheck)
        {
            // When false, Check skips the department lookup even if a department id is present.
            this.BuCheck = buCheck;
        }
        /// -----------------------------------------------------------
        /// <summary>
        ///     チェックを行う。 </summary>
        /// -----------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {
            // 空チェック
            BEBeginningBalanceCondition condition = methodContext.Condition as BEBeginningBalanceCondition;
            BEBeginningBalance          target    = methodContext.Target    as BEBeginningBalance;
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;

            // Needs at least one of condition and target, plus the specialised context. When both
            // exist the condition's ids win, because the target is read only in the else branch.
            if (condition == null && target == null){return;}
            if (bcContext == null){return;}

            // ID取得
            int buId          = 0;
            int KmkId         = 0;
            int hojoId        = 0;
            int foreighCurrencyId = 0;

            if (condition != null)
            {
                buId               = condition.BuId;
                KmkId              = condition.KmkId;
                hojoId             = condition.HojoId;
                foreighCurrencyId  = condition.ForeignCurrencyId;

            }
            else if (target != null)
            {
                buId               = target.BuId;
                KmkId             = target.KmkId;
                hojoId            = target.HojoId;
                foreighCurrencyId = target.ForeignCurrencyId;
            }

            // 部門チェック
            if (this.BuCheck && buId > 0)
            {
                // 期首残高部門存在チェック
                if (bcContext.Bu == null)
                {
                    // Each lookup runs only when nothing is cached yet, and a failed lookup ends
                    // the check. The account lookup has no id guard, so an id of 0 is still passed
                    // to RetrieveKmk.
                    if (!bcContext.RetrieveBu(buId))
                        return;
                }
            }

            // 勘定科目存在チェック
            if (bcContext.Kmk == null)
            {
                if (!bcContext.RetrieveKmk(KmkId))
                    return;
            }

            // 補助科目チェック
            if (hojoId > 0 && bcContext.Hojo == null)
            {
                // Sub-account and currency ids of 0 skip their lookups. The currency lookup comes
                // last, so its result is not examined.
                if (!bcContext.RetrieveHojo(hojoId))
                    return;
            }

            // 外貨チェック
            if (foreighCurrencyId > 0 && bcContext.ForeignCurrency == null)
                bcContext.RetrieveForeignCurrency(foreighCurrencyId);
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     Master Lock Check </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintCollectionBeginningBalanceMasterLock : IBusinessConstraint
    {
        /// <summary>
        /// Checks each entry in Targets against the master-lock rows and stops at the first entry
        /// whose department or account is locked.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;
            if (bcContext == null){return;}

            if (!bcContext.RetrieveMasterLocks()) return;        // リトリーブ対象のMasterが存在しなければ処理終了
            // RetrieveMasterの中でエラー指定されているならConetxt上にエラーを設置

            // 部門でロックされているデータ取得
            List<BEMasterLock> masterLockBu = bcContext.MasterLocks.FindAll(target => target.LockBuId != 0);
            // Indexes department locks by LockBuId. ToDictionary throws ArgumentException if two
            // lock rows share a department id, and the same holds for account ids below.
            Dictionary<int, BEMasterLock> buLockDic = masterLockBu.ToDictionary(target => target.LockBuId);

            // 勘定科目でロックされているデータ取得
            List<BEMasterLock> masterLockKmk = bcContext.MasterLocks.FindAll(target => target.LockKmkId != 0);
            Dictionary<int, BEMasterLock> kmkLockDic = masterLockKmk.ToDictionary(target => target.LockKmkId);

            // ロックチェック
            bcContext.Targets.Exists(target =>
                {
                    // A department id of 0 is never looked up. A lock row that is present with
                    // LockType None counts as unlocked.
                    if (target.BuId != 0 && buLockDic.ContainsKey(target.BuId) && buLockDic[target.BuId].LockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("期首残高", "部門", "登録"));
                        // Returning true stops Exists, so only the first locked entry is reported,
                        // and for that entry the department test wins over the account test.
                        return true;
                    }

                    // No zero guard is needed here: rows with LockKmkId 0 were filtered out, so
                    // kmkLockDic has no key 0 and an account id of 0 never matches.
                    if (kmkLockDic.ContainsKey(target.KmkId) && kmkLockDic[target.KmkId].LockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("期首残高", "勘定科目", "登録"));
                        return true;
                    }

                    return false;
                });
        }
    }

    /// ---------------------------------------------------------------
    /// <summary>
    ///     期首残高一括作成時の部門／勘定科目／補助科目ロック制御チェック  </summary>
    /// ---------------------------------------------------------------
    internal sealed class ConstraintBatchCreateBeginLockBuKmkHojo : IBusinessConstraint
    {
        /// -----------------------------------------------------------
        /// <summary>
        /// 排他記録へ登録の成功を返却する</summary>
        /// <param name="targetKey">
        ///     排他キー</param>
        /// <param name="masterName">
        ///     エラー通知用のマスタ名</param>
        /// <param name="methodContext">
        ///     メソッドコンテキスト</param>
        /// -----------------------------------------------------------
        private BIExclusiveRecordResult m_LockResult;
        /// <summary>
        /// Same pattern as the per-record lock, but TargetId is always 0, so every call with the
        /// same key name requests the same lock whatever records are involved. The message also
        /// names the beginning-balance entity and the registration action.
        /// </summary>
        private bool CheckCore(string targetKey, string masterName, BCMethodContext methodContext)
        {
            // 排他Entity作成
            BEExclusiveRecord bcEntity = new BEExclusiveRecord();
            bcEntity.Name = targetKey;
            bcEntity.TargetId = 0;

            // 排他制御実行
            this.m_LockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(bcEntity);
            if (this.m_LockResult.Status == BusinessStatus.Error || !this.m_LockResult.IsLocked)
            {
                string errorMessage = ErrorMessageConstraint.GetLockMessage4(masterName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(this.m_LockResult.ExclusiveRecords[0].UserId), "期首残高", "登録");

                methodContext.SetConstraintError("002", errorMessage);
                return false;
            }

            return true;
        }

        /// -----------------------------------------------------------
        /// <summary>
        ///     期首残締ロックチェック </summary>
        /// <param name="methodContext">
        ///     メソッドコンテキスト</param>
        /// -----------------------------------------------------------
        public void Check(BCMethodContext methodContext)
        {
            // Takes three locks in order (department, account, sub-account union), each stopping
            // on failure. For each lock, the locked record and IsRepeatedLock are copied from
            // m_LockResult immediately after that lock's own CheckCore call.
            BCBeginningBalanceMethodContext bcContext = methodContext as BCBeginningBalanceMethodContext;

            if (!CheckCore("Bu", "部門", methodContext)) return;
            bcContext.ExclusiveRecordBu   = this.m_LockResult.LockedRecord;
            bcContext.IsRepeatedLockBu    = this.m_LockResult.IsRepeatedLock;

            if (!CheckCore("Kmk", "勘定科目", methodContext)) return;
            bcContext.ExclusiveRecordKmk = this.m_LockResult.LockedRecord;
            bcContext.IsRepeatedLockKmk  = this.m_LockResult.IsRepeatedLock;

            if (!CheckCore("HojoUnion", "補助科目", methodContext)) return;
            bcContext.ExclusiveRecordHojo = this.m_LockResult.LockedRecord;
            bcContext.IsRepeatedLockHojo  = this.m_LockResult.IsRepeatedLock;
        }
    }
}
