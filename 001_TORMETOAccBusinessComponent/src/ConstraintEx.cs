/*
 * These classes are business constraints that each take a method context, cast it to the subtype
 * they need, load reference data through its Retrieve methods, and record an error code and
 * message with SetConstraintError when a rule fails. They cover account-list existence and update
 * consistency, deleted area-user checks, department, account and sub-account references for
 * past-year actual data, master-lock checks for past-year data and remark text, and update checks
 * for the external company and bank-account masters. When a Retrieve call returns false, the check
 * returns without recording an error of its own. Checks over a collection stop at the first
 * failing item.
 */
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    ///<summary>
    ///勘定科目リストの存在チェック
    ///</summary>
    internal sealed class ConstraintKmkListExist : IBusinessConstraint
    {
        /// <summary>
        /// Loads the stored account list, then finds the first target whose Id is missing from it
        /// and reports error 003 naming that entity. For example, targets with Ids 1, 2 and 5
        /// against a stored list of 1, 2 and 3 report Id 5. Only the first missing target is
        /// reported.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
            // A context of any other type makes this check pass without an error.
            if (bcContext == null) return;

            //比較元を取得する
            bcContext.RetrieveSourceList();
            var sourceList = bcContext.SourceList;

            //存在チェックを行う
            var exist = bcContext.Targets.Find(beKmk => !sourceList.Exists(target => target.Id == beKmk.Id));
            if (exist == null) return;

            methodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage3("勘定科目", exist));
        }
    }

    ///<summary>
    ///勘定科目リストの整合性チェック（登録、更新、削除）
    ///</summary>
    internal sealed class ConstraintKmkListUpdate : IBusinessConstraint
    {
        /// <summary>
        /// Checks each target account against its stored counterpart with ConstraintUpdate, run
        /// through the shared context. The first target that fails gets error 003 and the loop
        /// stops.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
            if (bcContext == null) return;

            //比較元を取得する
            bcContext.RetrieveSourceList();
            var sourceList = bcContext.SourceList;

            //整合性チェック用のコールバック制約
            ConstraintUpdate constraint = new ConstraintUpdate();

            //整合性チェックを行う
            foreach (BEKmk beKmk in bcContext.Targets)
            {
                // The nested CheckConstraint reads Target and Source from this same context, so
                // they are set per item. Source is null when no stored account has the target's
                // Id.
                methodContext.Target = beKmk;
                methodContext.Source = sourceList.Find(source => source.Id == beKmk.Id);

                //整合性エラー以外の場合は次へ
                if (methodContext.CheckConstraint(constraint).Status != BusinessStatus.Error) continue;

                //エラー情報を追加
                bcContext.SetConstraintError("003", ErrorMessageConstraint.GetUpdateMessage3("勘定科目", beKmk));
                break;
            }

            // The loop leaves the last checked item on the context, so Target and Source are
            // cleared afterwards, including after an early break.
            methodContext.Target = null;
            methodContext.Source = null;
        }
    }

    ///<summary>
    ///削除済み利用者チェック(抽出条件)
    ///</summary>
    internal class ConstraintDeletedAreaUserForListCondition : IBusinessConstraint
    {
        /// <summary>
        /// Chooses whether the list condition is read directly from Target or reloaded as the
        /// stored Source.
        /// </summary>
        private TargetType Type { get; set; }

        public ConstraintDeletedAreaUserForListCondition(TargetType type)
        {
            this.Type = type;
        }

        /// <summary>
        /// Finds the owning area user of a list condition and reports error 014 when that user's
        /// status is Deleted.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCListConditionMethodContext bcContext = methodContext as BCListConditionMethodContext;
            BEListCondition beListCondition = methodContext.Target as BEListCondition;
            switch (Type)
            {
                case TargetType.Target:
                    //なにもしない
                    break;

                case TargetType.Source:
                    // In Source mode the stored record is looked up by the Id of the incoming
                    // Target condition, and only when Source is not already loaded. If that
                    // retrieval fails, the check ends without an error.
                    if (methodContext.Source == null && !methodContext.Retrieve(beListCondition.Id, false)) return;
                    beListCondition = methodContext.Source as BEListCondition;
                    break;
            }


            // AreaUser is loaded once on the context and reused. If it is already set, it is not
            // reloaded for this condition's AreaUserId.
            if (bcContext.AreaUser == null && !bcContext.RetrieveAreaUser(beListCondition.AreaUserId)) return;

            if (bcContext.AreaUser.Status == AreaUserStatus.Deleted)
            {
                methodContext.SetConstraintError("014", ErrorMessageConstraint.GetDeletedUserMessage(bcContext.AreaUser.UserId));
            }
        }

        public enum TargetType
        {
            Target, Source
        }
    }

    ///<summary>
    ///参照部門チェック(過年度実績データ部分取得)
    ///</summary>
    internal sealed class ConstraintPastZanExistRefBu : IBusinessConstraint
    {
        /// <summary>
        /// Records no error itself. It only loads the condition's department onto the context and
        /// ignores the result. A BuId of 0 means no department, so nothing is loaded.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;
            BEPastZanReportCondition condition = methodContext.Condition as BEPastZanReportCondition;
            if (bcContext == null || condition == null) return;

            //部門IDがゼロの場合は終了する
            if (condition.BuId == 0) return;

            //部門情報を取得する
            bcContext.RetrieveBu(condition.BuId);
        }
    }
    

    ///<summary>
    ///過年度実績データ勘定科目補助科目存在チェック
    ///</summary>
    internal sealed class ConstraintPastZanExistRefKmkAndHojo : IBusinessConstraint
    {
        /// <summary>
        /// The account and sub-account Ids come from the constructor rather than from the context's
        /// entities.
        /// </summary>
        private int KmkId { get; set; }
        private int HojoId { get; set; }

        public ConstraintPastZanExistRefKmkAndHojo(int kmkId, int hojoId)
        {
            this.KmkId = kmkId;
            this.HojoId = hojoId;
        }

        /// <summary>
        /// Loads the account, then, if a sub-account Id is given, loads the sub-account and
        /// requires that it belong to that account. For example, KmkId 10 with a sub-account whose
        /// KmkId is 12 gives error 007, wrapped in a ConstraintReferenceTo.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            //文脈を作成する
            BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;
            if (bcContext == null) return;

            //勘定科目情報を取得する
            if (!bcContext.RetrieveKmk(KmkId)) return;

            //補助科目IDがゼロなら、整合性Okとする
            if (HojoId > 0)
            {
                //補助科目情報を取得する
                if (!bcContext.RetrieveHojo(HojoId)) return;

                //選択した補助科目の所属科目IDと選択した勘定科目IDが異なる場合
                if (bcContext.Hojo.KmkId != KmkId)
                {
                    //指定された補助科目情報が対象の過年度実績データ情報と整合性がありません。(007)
                    methodContext.SetConstraintError(new ConstraintReferenceTo(
                        "007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("過年度実績データ", "補助科目")));
                    return;
                }
            }
        }
    }

    ///<summary>
    ///指定した過年度実績データと勘定科目、補助科目の存在チェック
    ///</summary>
    internal sealed class ConstraintPastZanAllRefMaster : IBusinessConstraint
    {
        /// <summary>
        /// Same rule as the constructor-driven check, but the Ids are read from the target
        /// past-year record, and its department is loaded first when BuId is above 0. A failed
        /// department load ends the check before the account is examined.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;
            BEPastZan targetEntity = methodContext.Target as BEPastZan;
            if (bcContext == null || targetEntity == null) return;

            if (targetEntity.BuId > 0)
            {
                //部門情報を取得する
                if (!bcContext.RetrieveBu(targetEntity.BuId)) return;
            }

            //勘定科目情報を取得する
            if (!bcContext.RetrieveKmk(targetEntity.KmkId)) return;

            //補助科目IDがゼロなら、整合性Okとする
            if (targetEntity.HojoId > 0)
            {
                //補助科目情報を取得する
                if (!bcContext.RetrieveHojo(targetEntity.HojoId)) return;

                //選択した補助科目の所属科目IDと選択した勘定科目IDが異なる場合
                if (bcContext.Hojo.KmkId != targetEntity.KmkId)
                {
                    //指定された補助科目情報が対象の過年度実績データ情報と整合性がありません。(007)
                    methodContext.SetConstraintError(new ConstraintReferenceTo(
                        "007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("過年度実績データ", "補助科目")));
                    return;
                }
            }
        }
    }

    ///<summary>
    ///指定した勘定科目、部門がマスタロックされていないかの存在チェック
    ///</summary>
    internal sealed class ConstraintPastZanReflectMoneyMasterLock : IBusinessConstraint
    {
        private int KmkId { get; set; }

        public ConstraintPastZanReflectMoneyMasterLock(int kmkId)
        {
            this.KmkId = kmkId;
        }

        /// <summary>
        /// Checks account locks first, then the condition's department. Only the first lock found
        /// is reported as error 011. The account message names the total-reflect action, while the
        /// department message names registration.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;
            BEPastZanReportCondition beCondition = methodContext.Condition as BEPastZanReportCondition;
            // A context of another type, or a missing report condition, skips the check.
            if (bcContext == null || beCondition == null) return;

            // A nonzero KmkId checks that one account. Zero means all accounts, so any account
            // lock row that is not None blocks the reflect.
            if (KmkId != 0)
            {
                //勘定科目情報を取得する
                if (!bcContext.RetrieveKmk(KmkId)) return;

                //ロックされている場合は入力不可。
                if (bcContext.Kmk.KmkLockType != MasterLockType.None)
                {
                    //{0}の[{1}]はロック中のため{2}できません
                    //「過年度実績データ」の「勘定科目」はロック中のため「合計金額を反映」できません。
                    bcContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2
                        ("過年度実績データ", "勘定科目", "合計金額を反映"));
                    return;
                }
            }
            else
            {
                //全ての勘定科目情報を取得する
                if (!bcContext.RetrieveMasterLocks()) return;

                //マスタロック後に合計金額を反映するのでエラー
                if (bcContext.MasterLocks.Exists(target => target.LockKmkId != 0 && target.LockType != MasterLockType.None))
                {
                    //{0}の[{1}]はロック中のため{2}できません
                    //「過年度実績データ」の「勘定科目」はロック中のため「合計金額を反映」できません。
                    bcContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2
                        ("過年度実績データ", "勘定科目", "合計金額を反映"));
                    return;
                }
            }

            //部門IDがゼロなら抜ける
            if (beCondition.BuId == 0) return;

            //部門情報を取得する
            if (!bcContext.RetrieveBu(beCondition.BuId)) return;

            //ロックされている場合は入力不可。
            if (bcContext.Bu.BuLockType != MasterLockType.None)
            {
                //{0}の[{1}]はロック中のため{2}できません
                //「過年度実績データ」の「部門」はロック中のため「登録」できません。
                bcContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2
                    ("過年度実績データ", "部門", "登録"));
                return;
            }
        }
    }

    ///<summary>
    ///過年度実績データのマスタロックチェック
    ///</summary>
    internal sealed class ConstraintCollectionPastZanMasterLock : IBusinessConstraint
    {
        /// <summary>
        /// Loads all master-lock rows and splits them into department locks and account locks keyed
        /// by Id. Each target record is then tested against them until the first locked one is
        /// found.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            var bcContext = methodContext as BCPastZanMethodContext;
            if (bcContext == null) return;

            if (!bcContext.RetrieveMasterLocks()) return;
            var buLocks = bcContext.MasterLocks.FindAll(target=>target.LockBuId != 0);
            // ToDictionary throws ArgumentException on a repeated key, so each nonzero LockBuId,
            // and likewise each nonzero LockKmkId, must appear at most once in MasterLocks.
            var dicBuLocks = buLocks.ToDictionary(target => target.LockBuId);
            var kmkLocks = bcContext.MasterLocks.FindAll(target => target.LockKmkId != 0);
            var dicKmkLocks = kmkLocks.ToDictionary(target => target.LockKmkId);

            // Exists is used only for its short-circuit: returning true stops the scan after the
            // first error, and its result is discarded.
            bcContext.Targets.Exists(target =>
            {
                // The department is tested before the account, so a record whose department and
                // account are both locked reports the department. A BuId of 0 is skipped.
                if (target.BuId != 0 && dicBuLocks.ContainsKey(target.BuId) && dicBuLocks[target.BuId].LockType != MasterLockType.None)
                {
                    methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("過年度実績データ", "部門", "登録"));
                    return true;
                }

                // KmkId 0 never matches here because the account-lock dictionary holds only
                // nonzero keys.
                if (dicKmkLocks.ContainsKey(target.KmkId) && dicKmkLocks[target.KmkId].LockType != MasterLockType.None)
                {
                    methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("過年度実績データ", "勘定科目", "登録"));
                    return true;
                }

                return false;
            });       
        }
    }

    ///<summary>
    ///過年度実績データの勘定科目、補助科目存在チェック
    ///</summary>
    internal sealed class ConstraintCollectionPastZanRefKmkHojo : IBusinessConstraint
    {
        /// <summary>
        /// Loads the account and sub-account dictionaries, then, for each target with a
        /// sub-account, loads both records and requires that the sub-account belong to the account.
        /// The scan stops at the first failed load or mismatch, and a mismatch reports error 007.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            //クラス文脈に変換する
            BCPastZanMethodContext bcContext = methodContext as BCPastZanMethodContext;
            if (bcContext == null) return;

            //勘定科目、補助科目辞書が取得できなかった場合は終了する
            if (!bcContext.RetrieveKmkDictionary() || !bcContext.RetrieveHojoDictionary()) return;

            // Returning true ends the scan. A failed retrieval ends it without setting an error
            // here.
            bcContext.Targets.Exists(target =>
            {
                //補助科目IDがゼロなら、整合性Okのため次のレコードへ
                if (target.HojoId == 0) return false;

                //勘定科目情報と補助科目情報を取得できなかった場合は終了する
                if (!bcContext.RetrieveKmk(target.KmkId) || !bcContext.RetrieveHojo(target.HojoId)) return true;

                //選択した補助科目の所属科目IDと選択した勘定科目IDが異なる場合
                if (bcContext.Kmk.Id != bcContext.Hojo.KmkId)
                {
                    //指定された科目・補助科目が対象の戻し(過年度実績)情報と整合性がありません。(007)
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("過年度実績データ", "補助科目"));
                    return true;
                }

                //存在チェックOK
                return false;
            });
        }
    }

    ///<summary>
    ///摘要文マスタロックチェック
    ///</summary>
    internal sealed class ConstraintRemMasterLock : IBusinessConstraint
    {
        /// <summary>
        /// Decides which entity is checked, through GetTargetEntity, and which verb the error
        /// message uses, through GeVerbMessage.
        /// </summary>
        private CheckMethodType TargetMethodType { get; set; }

        public enum CheckMethodType
        {
            Create,
            Modify,
            Delete
        }

        public ConstraintRemMasterLock(CheckMethodType methodType)
        {
            this.TargetMethodType = methodType;
        }

        /// <summary>
        /// Unlike the other checks, a context of the wrong type or a missing remark entity throws
        /// instead of returning. The check reports error 011 if any entry's debit or credit account
        /// is locked.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            BCRemMethodContext bcContext = methodContext as BCRemMethodContext;
            if (bcContext == null) throw AccExceptionFactory.CreateArgumentNullException("bcContext");
            BERem beRem = GetTargetEntity(methodContext);
            if (beRem == null) throw AccExceptionFactory.CreateArgumentNullException("beRem");

            //科目取得できなかったら終了する
            if (!bcContext.RetrieveKmkList()) return;
            // A repeated account Id in KmkList would make ToDictionary throw ArgumentException.
            var kmkDic = bcContext.KmkList.ToDictionary(target => target.Id);

            //いずれかのロック状態があればエラー
            if (beRem.RemEntryList.Exists(targetEntry =>
            {
                // Account Ids of 0, and Ids absent from the account list, are treated as unlocked.
                // The debit side is tested first, then the credit side.
                if (targetEntry.EntryDrKmkId != 0 && kmkDic.ContainsKey(targetEntry.EntryDrKmkId)
                    && kmkDic[targetEntry.EntryDrKmkId].KmkLockType != MasterLockType.None) return true;

                if (targetEntry.EntryCrKmkId != 0 && kmkDic.ContainsKey(targetEntry.EntryCrKmkId)
                    && kmkDic[targetEntry.EntryCrKmkId].KmkLockType != MasterLockType.None) return true;

                return false;
            }))
            {
                string verb = GeVerbMessage();
                bcContext.SetConstraintError(
                  "011", ErrorMessageConstraint.GetMasterLockMessage2("摘要文", "勘定科目", verb));
            }
        }

        /// <summary>
        /// Create checks the incoming Target. Modify and Delete check the stored Source, so it is
        /// the locks on the already saved entries that block those operations.
        /// </summary>
        private BERem GetTargetEntity(BCMethodContext methodContext)
        {
            switch (this.TargetMethodType)
            {
                case CheckMethodType.Create: return methodContext.Target as BERem;
                case CheckMethodType.Modify: return methodContext.Source as BERem;
                case CheckMethodType.Delete: return methodContext.Source as BERem;
            }
            // Reached only for a value outside the three declared members.
            throw AccExceptionFactory.CreateInvalidEnumException("CheckMethodType");
        }

        /// <summary>
        /// Create and Modify both map to the registration verb, and Delete maps to the deletion
        /// verb.
        /// </summary>
        private string GeVerbMessage()
        {
            switch (this.TargetMethodType)
            {
                case CheckMethodType.Create: return "登録";
                case CheckMethodType.Modify: return "登録";
                case CheckMethodType.Delete: return "削除";
            }
            throw AccExceptionFactory.CreateInvalidEnumException("CheckMethodType");
        }
    }

    ///<summary>
    ///削除済み利用者チェック(予約勘定科目補助科目を作成する場合のチェック)
    ///</summary>
    internal sealed class ConstraintDeletedAreaUserForReserveKmkHojo : IBusinessConstraint
    {
        /// <summary>
        /// This is an explicit interface implementation, so it is callable only through
        /// IBusinessConstraint. The area user is loaded once per context, using RetrieveAreaUser
        /// with no Id argument.
        /// </summary>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCReserveKmkHojoMethodContext bcContext = methodContext as BCReserveKmkHojoMethodContext;
            if (bcContext.AreaUser == null && !bcContext.RetrieveAreaUser()) return;

            if (bcContext.AreaUser.Status == AreaUserStatus.Deleted)
            {
                methodContext.SetConstraintError("014", ErrorMessageConstraint.GetDeletedUserMessage(bcContext.AreaUser.UserId));
            }
        }
    }


    /// <summary>
    /// 外部会社マスタ更新チェック
    /// </summary>
    internal class ConstraintUpdateXComp : IBusinessConstraint
    {
        /// <summary>
        /// Error code shared by the nested update check and the error copied onto the outer
        /// context.
        /// </summary>
        private const string ErrorCode = "004";
        public void Check(BCMethodContext methodContext)
        {
            // The stored record is loaded with key 1 only when Source is not already set. A failed
            // load skips the check.
            if (methodContext.Source == null && !methodContext.Retrieve(1, false)) return;
            BEXComp targetEntity = methodContext.Target as BEXComp;
            BEXComp sourceEntity = methodContext.Source as BEXComp;

            ConstraintUpdate constraint = new ConstraintUpdate(
                ErrorCode,
                ErrorMessageConstraint.GetUpdateMessage3(BEXComp.MasterName, targetEntity.Comp));

            // ConstraintUpdate runs on a throwaway context holding only the Comp sub-entities. Its
            // error stays on that context, so on failure the error is set again on the outer
            // context with the same code and message.
            if(new BCMethodContext(){Target = targetEntity.Comp, Source = sourceEntity.Comp}.CheckConstraint(constraint).Status == BusinessStatus.Error){
                string message = ErrorMessageConstraint.GetUpdateMessage3(BEXComp.MasterName, targetEntity.Comp);
                methodContext.SetConstraintError(ErrorCode, message);
            }
        }
    }

    /// <summary>
    /// 外部接続口座情報マスタの更新チェック
    /// </summary>
    internal class ConstraintUpdateXBankAccount : IBusinessConstraint
    {
        private const string ErrorCode = "004";
        public void Check(BCMethodContext methodContext)
        {
            // A context of another type, or a Target that is not a bank-account entity, skips the
            // check.
            BPXBankAccountMethodContext bcContext = methodContext as BPXBankAccountMethodContext;
            if (bcContext == null){return;}
            BEXBankAccount targetEntity = methodContext.Target as BEXBankAccount;
            if (targetEntity == null){return;}

            // Retrieve loads the stored record whose ID matches the incoming bank account.
            if (bcContext.Source == null && !bcContext.Retrieve(targetEntity.BankAccount.Id, false)){return;}

            BEXBankAccount sourceEntity = bcContext.Source as BEXBankAccount;

            ConstraintUpdate constraint = new ConstraintUpdate(
                ErrorCode,
                ErrorMessageConstraint.GetUpdateMessage1(BEXBankAccount.MasterName));

            // Compares only the nested BankAccount entities, using the same throwaway-context
            // pattern as the company check. Here the message carries just the master name.
            if(new BCMethodContext(){Target = targetEntity.BankAccount, Source = sourceEntity.BankAccount}.CheckConstraint(constraint).Status == BusinessStatus.Error){
                string message = ErrorMessageConstraint.GetUpdateMessage1(BEXBankAccount.MasterName);
                methodContext.SetConstraintError(ErrorCode, message);
            }
        }
    }
}
