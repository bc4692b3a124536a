/*
 * Fails a calculation or edit when a department or account master it relies on carries a reference
 * lock for the user, and reports the master name with an action word. Check dispatches on the
 * entity kind given to the constructor. Each helper casts the method context to the concrete
 * context type its kind needs, loads a lock list or master list through it, and returns true when
 * nothing locked is found. On false, the helper has stored the master name in m_ErrorName, and
 * Check joins it with 集計 or 編集 from GetStringMessageType. A kind can therefore be used only with
 * contexts of the type its helper casts to.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 集計条件に部門、科目が使われていた時、
    /// 編集権限のロックがかかっていないか確認します
    /// ロックがかかっていればエラーを返します。
    /// </summary>
    internal sealed class ConstraintRefMasterLock : IBusinessConstraint
    {

        /// <summary>
        /// Chooses which helper Check runs. Each helper needs its own context type; for example,
        /// PLBu needs a BCReportMethodContext and KmkPattern needs a
        /// BCMasterDataPatternMethodContext.
        /// </summary>
        public enum CheckEntityType
        {
            /// <summary>
            /// 部門
            /// </summary>
            Bu,
            /// <summary>
            /// 科目
            /// </summary>
            Kmk,
            /// <summary>
            /// P/L部門＋科目コンテキスト
            /// </summary>
            PLBu,
            /// <summary>
            /// 損益分岐点＋科目コンテキスト
            /// </summary>
            KmkBreakEvenPoint,
            /// <summary>
            /// 残高照合表＋科目コンテキスト
            /// </summary>
            ZanCalcKmk,
            /// <summary>
            /// パターンマスタ登録＋科目
            /// </summary>
            KmkPattern,
            CombinationAreaKmk,
            CombinationAreaBu
        }

        /// <summary>
        /// Only picks the action word in the error message; it does not change what is checked.
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// 集計
            /// </summary>
            Calc,
            /// <summary>
            /// 編集
            /// </summary>
            Edit
        }

        private readonly MessageType m_MessageType;
        private readonly CheckEntityType m_CheckEntityType;
        /// <summary>
        /// A helper writes this before returning false, and Check reads it straight after.
        /// </summary>
        private string m_ErrorName = string.Empty;

        public ConstraintRefMasterLock(CheckEntityType type, MessageType messageType )
        {
            m_CheckEntityType = type;
            m_MessageType = messageType;
        }


        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            switch (m_CheckEntityType)
            {
                case CheckEntityType.Bu:
                    if (CheckBu(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.Kmk:
                    if (CheckKmk(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.ZanCalcKmk:
                    if (CheckZanCalcKmk(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.PLBu:
                    if (CheckPLBu(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.KmkBreakEvenPoint:
                    if (CheckKmkBreakEvenPoint(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.KmkPattern:
                    if (CheckKmkPattern(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.CombinationAreaBu:
                    if (CheckCombinationAreaBu(methodContext))
                    {
                        return;
                    }
                    break;
                case CheckEntityType.CombinationAreaKmk:
                    if (CheckCombinationAreaKmk(methodContext))
                    {
                        return;
                    }
                    break;
            }

            // Reached only after the selected helper has returned false.
            string message = GetStringMessageType();

            methodContext.SetConstraintError("012", ErrorMessageConstraint.GetRefMasterLockMessage1(m_ErrorName, message));
        }

        private string GetStringMessageType()
        {
            switch (m_MessageType)
            {
                case MessageType.Calc:
                    return "集計";
                case MessageType.Edit:
                    return "編集";
            }

            // Reached only for a value outside the enum, which gives an empty action word.
            return string.Empty;
        }

        /// <summary>
        /// 科目-損益分岐点
        /// </summary>
        /// <param name="methodContext"></param>
        /// <returns></returns>
        private bool CheckKmkBreakEvenPoint(BCMethodContext methodContext)
        {
            var context = methodContext as BCBreakEvenPointMethodContext;

            // The company must be loaded before the next statement reads its
            // DefaultKmkAttributePattern.
            context.RetrieveComp();

            BEKmkCondition condition = new BEKmkCondition
            {
                Pattern = context.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true
            };

            // Reads every account of that pattern through the cache, with UseMode set.
            var result = BCFactory.Instance.CreateBCKmk().Find(condition);

            // The found list is handed to the context before it is filtered below.
            context.KmkList = result.Target;

            // Keeps only accounts in at least one of five groups: break-even, cashed, cashed main,
            // cashed sub and sub account. Any other account is dropped even if it is locked; for
            // example, an account that is only in IsPLKmk is removed and cannot fail this check.
            result.Target.RemoveAll(kmk =>
            {
                if (kmk.IsGroupType(KmkAttributeGroupType.IsBreakEvenPointKmk))
                {
                    return false;
                }

                if (kmk.IsGroupType(KmkAttributeGroupType.IsCashedKmk))
                {
                    return false;
                }

                if (kmk.IsGroupType(KmkAttributeGroupType.IsCashedKmkMain))
                {
                    return false;
                }

                if (kmk.IsGroupType(KmkAttributeGroupType.IsCashedKmkSub))
                {
                    return false;
                }

                if (kmk.IsGroupType(KmkAttributeGroupType.IsSubKmk))
                {
                    return false;
                }

                return true;
            });

            // Passes when none of the kept accounts has a reference lock.
            if (!result.Target.Exists(x => x.KmkLockType == MasterLockType.RefLock))
            {
                return true;
            }

            m_ErrorName = "勘定科目";

            return false;
        }

        /// <summary>
        /// 科目
        /// </summary>
        private bool CheckKmk(BCMethodContext methodContext)
        {
            // The context must implement IRefMasterLock; the account lock list is loaded into
            // MasterLockListKmk.
            var context = methodContext as IRefMasterLock;

            context.RetrieveMasterLockList(MasterLockItemType.Kmk);

            // Only reference-lock entries tied to a real account, with LockKmkId above zero,
            // count; an entry with id 0 is ignored.
            if (!context.MasterLockListKmk.Exists(MasterLock => MasterLock.LockType == MasterLockType.RefLock && MasterLock.LockKmkId > 0))
            {
                return true;
            }

            m_ErrorName = "勘定科目";

            return false;
        }

        /// <summary>
        /// 部門
        /// </summary>
        private bool CheckBu(BCMethodContext methodContext)
        {
            var context = methodContext as IRefMasterLock;

            context.RetrieveMasterLockList(MasterLockItemType.Bu);

            // Same rule as CheckKmk, applied to department entries keyed by LockBuId.
            if (!context.MasterLockListBu.Exists(MasterLock => MasterLock.LockType == MasterLockType.RefLock && MasterLock.LockBuId > 0))
            {
                return true;
            }

            m_ErrorName = "部門";
            return false;
        }

        /// <summary>
        /// PL部門＋科目
        /// </summary>
        private bool CheckPLBu(BCMethodContext methodContext)
        {
            var context = methodContext as BCReportMethodContext;

            // The company is loaded so its department management mode can be read.
            context.RetrieveComp();
            // ＰＬ科目管理じゃない場合はエラーチェックしない
            if (context.Comp.BuManageMode != BuManageMode.PL)
            {
                return true;
            }


            // From here on, the department lock list of the report context is scanned.
            context.RetrieveMasterLockList(MasterLockItemType.Bu);

            // Exists stops at the first entry whose lock type is RefLock. That entry fails the
            // check whatever its LockBuId, but the lambda sets the name 部門 only for a positive
            // LockBuId.
            if (context.MasterLockListBu.Exists(MasterLock =>
            {

                if (MasterLock.LockType != MasterLockType.RefLock)
                {
                    return false;
                }

                if (MasterLock.LockBuId > 0)
                {
                    m_ErrorName = "部門";
                }

                return true;
            }))
            {
                return false;
            }

            return true;
        }


        private bool CheckZanCalcKmk(BCMethodContext context)
        {
            // Requires a BCZanCalcMethodContext whose Condition is a BEZanCalcCondition.
            var inContext = context as BCZanCalcMethodContext;
            var condition = inContext.Condition as BEZanCalcCondition;

            // 集計方法が科目グループ集計でなければ何もチェックしない
            if (condition.CalcWay != CalcWayForZanCalc.KamokuGroupCalc)
            {
                return true;
            }

            // A group type of zero passes without loading any accounts.
            if (condition.GroupType == 0)
            {
                return true;
            }

            // Loads the accounts of the chosen group for the context's company and keeps them on
            // the context; the check then fails if any of them has a reference lock.
            inContext.CalculationKmkList = inContext.GetCalculationKmkList(condition.GroupType, inContext.Comp);

            if (!inContext.CalculationKmkList.Exists(kmk => kmk.KmkLockType == MasterLockType.RefLock))
            {
                return true;
            }

            m_ErrorName = "勘定科目";

            return false;
        }

        private bool CheckZanCalcBu(BCMethodContext context)
        {
            var condition = context.Condition as BEZanCalcCondition;

            if (condition.KmkIdList.Count <= 0)
            {
                return true;
            }

            var kmkCond = new BEKmkCondition
            {
                IdCollection = condition.KmkIdList,
                IdOperator = TORMETO.BaseFramework.WhereQueryOperator.In,
            };
            List<BEKmk> kmkList = BCFactory.Instance.CreateBCKmk().Find(kmkCond).Target;

            if (!kmkList.Exists(kmk => kmk.KmkLockType == MasterLockType.RefLock))
            {
                return true;
            }

            m_ErrorName = "勘定科目";
            return false;
        }


        private bool CheckKmkPattern(BCMethodContext context)
        {
            // Requires a BCMasterDataPatternMethodContext whose Source implements IDataPattern.
            var cnt = context as BCMasterDataPatternMethodContext;
            var condition = context.Source as IDataPattern;

            // Loads the target record by TargetId, then loads the accounts of the source's pattern
            // into cnt.KmkList, which the lock test below reads.
            cnt.Retrieve(cnt.TargetId, false);
            cnt.RetrieveKmk(condition.Pattern);

            if (!cnt.KmkList.Exists(kmk => kmk.KmkLockType == MasterLockType.RefLock))
            {
                return true;
            }

            m_ErrorName = "勘定科目";
            return false;

        }

        /// <summary>
        /// 科目-合算エリア設定
        /// </summary>
        /// <param name="methodContext"></param>
        /// <returns></returns>
        private bool CheckCombinationAreaKmk(BCMethodContext methodContext)
        {
            // Requires a BCCombinationAreaMethodContext. Its MasterLockList is filled for the
            // account item type before it is scanned.
            var context = methodContext as BCCombinationAreaMethodContext;

            context.RetrieveMasterLockList(MasterLockItemType.Kmk);

            // Counts only reference-lock entries with LockKmkId above zero.
            if (!context.MasterLockList.Exists(MasterLock => MasterLock.LockType == MasterLockType.RefLock && MasterLock.LockKmkId > 0))
            {
                return true;
            }

            m_ErrorName = "勘定科目";

            return false;
        }

        /// <summary>
        /// 部門-合算エリア設定
        /// </summary>
        /// <param name="methodContext"></param>
        /// <returns></returns>
        private bool CheckCombinationAreaBu(BCMethodContext methodContext)
        {
            var context = methodContext as BCCombinationAreaMethodContext;

            // Uses the same context list as the account check, but loaded for departments; only
            // entries with LockBuId above zero count.
            context.RetrieveMasterLockList(MasterLockItemType.Bu);

            if (!context.MasterLockList.Exists(MasterLock => MasterLock.LockType == MasterLockType.RefLock && MasterLock.LockBuId > 0))
            {
                return true;
            }

            m_ErrorName = "部門";
            return false;
        }

    }


}
