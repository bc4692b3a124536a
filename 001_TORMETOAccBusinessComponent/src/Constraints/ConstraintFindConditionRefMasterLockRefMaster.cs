/*
 * Rejects a find request whose condition names a department or account master that the user has a
 * reference lock on, and reports it as a constraint error. Check reads the BEAccFindCondition from
 * the find context and runs either the department helper or the account helper, as chosen at
 * construction. When the helper returns false, Check formats the message from the entity label and
 * m_ErrorName, which the helper sets just before returning false. Both helpers load the company
 * first, then each master whose id in the condition is positive. If any of these loads fails, the
 * request passes unchecked.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 条件指示または印刷指示に使用されているマスタに対し、ユーザが参照権限を持っているか
    /// </summary>
    internal sealed class ConstraintFindConditionRefMasterLockRefMaster : IBusinessConstraint
    {
        /// <summary>
        /// Chooses which master family Check inspects; the constructor fixes it for the life of the
        /// instance.
        /// </summary>
        public enum CheckType
        {
            /// <summary>
            /// 部門
            /// </summary>
            Bu,
            /// <summary>
            /// 科目
            /// </summary>
            Kmk,
        }

        /// <summary>
        /// Chooses the label, 条件指示 or 印刷指示, that the constructor stores for the error message.
        /// </summary>
        public enum EntityType
        {
            /// <summary>
            /// 条件指示
            /// </summary>
            Condition,
            /// <summary>
            /// 印刷指示
            /// </summary>
            OutputCondition,
        }

        /// <summary>
        /// {0} receives m_EntityName and {1} receives m_ErrorName.
        /// </summary>
        private const string ErrorMessage = "{0}に参照権限のない [{1}] が指定されているため、集計できません。";

        private const string Name_Bu = "部門";
        private const string Name_BuGroup = "部門グループ";

        private readonly CheckType m_CheckType;
        private readonly EntityType m_EntityType;
        private readonly string m_EntityName;
        /// <summary>
        /// Each helper sets this just before returning false, and Check reads it right after, so it
        /// names the master of the current failure.
        /// </summary>
        private string m_ErrorName = string.Empty;

        public ConstraintFindConditionRefMasterLockRefMaster(CheckType type, EntityType entityType)
        {
            m_CheckType = type;
            m_EntityType = entityType;

            switch (m_EntityType)
            {
                case EntityType.Condition:
                    m_EntityName = "条件指示";
                    break;
                case EntityType.OutputCondition:
                    m_EntityName = "印刷指示";
                    break;
            }
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCFindMethodContext;
            var accCondition = context.Condition as BEAccFindCondition;

            // A condition of another type, or no condition, passes without an error.
            if (accCondition is null)
            {
                return;
            }

            switch (m_CheckType)
            {
                case CheckType.Bu:
                    if (CheckBu(context, accCondition))
                    {
                        return;
                    }
                    break;
                case CheckType.Kmk:
                    if (CheckKmk(context, accCondition))
                    {
                        return;
                    }
                    break;
            }

            // Reached only when the selected helper has returned false.
            methodContext.SetConstraintError("012", string.Format(ErrorMessage, m_EntityName, m_ErrorName));
        }

        /// <summary>
        /// 科目のチェック
        /// </summary>
        private bool CheckKmk(BCFindMethodContext context, BEAccFindCondition condition)
        {
            // If the company cannot be loaded, the check passes instead of failing.
            if (!context.RetrieveComp())
            {
                return true;
            }

            // Each condition id above zero has its master loaded into the context, in the order
            // written. && binds tighter than ||, so the first failed load ends the chain and
            // passes the check. For example, Kmk1 = 0 and Kmk2 = 7 with RetrieveKmk2 false skips
            // Kmk1, tries Kmk2 and returns true without reading any lock.
            if (condition.Kmk1 > 0 && !context.RetrieveKmk1() ||
                condition.Kmk2 > 0 && !context.RetrieveKmk2() ||
                condition.JournalCondition.DrKmk > 0 && !context.RetrieveDrKmk() ||
                condition.JournalCondition.CrKmk > 0 && !context.RetrieveCrKmk() ||
                condition.Hojo1 > 0 && !context.RetrieveHojo1() ||
                condition.Hojo2 > 0 && !context.RetrieveHojo2() ||
                condition.JournalCondition.DrHojo > 0 && !context.RetrieveDrHojo() ||
                condition.JournalCondition.CrHojo > 0 && !context.RetrieveCrHojo())
            {
                return true;
            }

            // Null entries are the unset conditions, skipped.
            if (context.Kmk1 != null && context.Kmk1.KmkLockType == MasterLockType.RefLock ||
                context.Kmk2 != null && context.Kmk2.KmkLockType == MasterLockType.RefLock ||
                context.DrKmk != null && context.DrKmk.KmkLockType == MasterLockType.RefLock ||
                context.CrKmk != null && context.CrKmk.KmkLockType == MasterLockType.RefLock ||
                context.Hojo1 != null && context.Hojo1.KmkLockType == MasterLockType.RefLock ||
                context.Hojo2 != null && context.Hojo2.KmkLockType == MasterLockType.RefLock ||
                context.DrHojo != null && context.DrHojo.KmkLockType == MasterLockType.RefLock ||
                context.CrHojo != null && context.CrHojo.KmkLockType == MasterLockType.RefLock)
            {
                // One name covers all eight account and sub-account slots, so the message does not
                // say which slot was locked.
                m_ErrorName = "勘定科目";

                return false;
            }

            return true;
        }

        /// <summary>
        /// 部門のチェック
        /// </summary>
        private bool CheckBu(BCFindMethodContext context, BEAccFindCondition condition)
        {
            if (!context.RetrieveComp())
            {
                return true;
            }

            // Same load rule as for accounts: ids of zero are skipped, and a failed load lets the
            // check pass.
            if (condition.Bu1.BuId > 0 && !context.RetrieveBu1() ||
                condition.Bu2.BuId > 0 && !context.RetrieveBu2() ||
                condition.JournalCondition.DrBu > 0 && !context.RetrieveDrBu() ||
                condition.JournalCondition.CrBu > 0 && !context.RetrieveCrBu())
            {
                return true;
            }

            // 部門集計
            if (condition.Bu1.IsGroup && context.BuGroup1 != null && context.BuGroup1.BuLockType == MasterLockType.RefLock ||
                condition.Bu2.IsGroup && context.BuGroup2 != null && context.BuGroup2.BuLockType == MasterLockType.RefLock)
            {
                // Groups are tested before single departments. When a locked group and a locked
                // department are both present, the message names the group.
                m_ErrorName = Name_BuGroup;

                return false;
            }

            // Bu1 and Bu2 count as single departments only when they are not set as groups; the
            // debit and credit departments are always single.
            if (context.Bu1 != null && !condition.Bu1.IsGroup && context.Bu1.BuLockType == MasterLockType.RefLock ||
                context.Bu2 != null && !condition.Bu2.IsGroup && context.Bu2.BuLockType == MasterLockType.RefLock ||
                context.DrBu != null && context.DrBu.BuLockType == MasterLockType.RefLock ||
                context.CrBu != null && context.CrBu.BuLockType == MasterLockType.RefLock)
            {
                m_ErrorName = Name_Bu;

                return false;
            }

            return true;
        }
    }
}
