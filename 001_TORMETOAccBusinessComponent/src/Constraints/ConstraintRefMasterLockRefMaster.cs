/*
 * Refuses to calculate a report whose condition or print settings name a department, department
 * group or account the user has a reference lock on. The constructor fixes which masters to check
 * and whether the message says 条件指示 or 印刷指示. Check runs the matching helper and, when it returns
 * false, formats the error from that label and the master name the helper stored in m_ErrorName.
 * The account and department helpers read a BEAccCondition, while the two ZanCalc helpers cast the
 * context's Condition to BEZanCalcCondition themselves. The department helpers load the company
 * first and skip the check when departments are not managed.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 条件指示または印刷指示に使用されているマスタに対し、ユーザが参照権限を持っているか
    /// </summary>
    internal sealed class ConstraintRefMasterLockRefMaster : IBusinessConstraint
    {
        /// <summary>
        /// Chooses the helper. Bu checks single departments only, BuAndBuGroup also checks groups,
        /// and the ZanCalc kinds read the balance reconciliation condition.
        /// </summary>
        public enum CheckType
        {
            /// <summary>
            /// 部門
            /// </summary>
            Bu,
            /// <summary>
            /// 部門と部門グループ
            /// </summary>
            BuAndBuGroup,
            /// <summary>
            /// 科目
            /// </summary>
            Kmk,
            /// <summary>
            /// 残高照合表用科目コード
            /// </summary>
            ZanCalcKmk,
            /// <summary>
            /// 残高照合表用部門コード（部門集計）
            /// </summary>
            ZanCalcBu,
        }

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
        /// A helper sets this just before returning false, and Check reads it right after.
        /// </summary>
        private string m_ErrorName = string.Empty;

        public ConstraintRefMasterLockRefMaster(CheckType type, EntityType entityType)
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
            var context = methodContext as BCReportMethodContext;
            // The ZanCalc helpers do not use this; they cast Condition to BEZanCalcCondition on
            // their own.
            var accCondition = context.Condition as BEAccCondition;

            switch (m_CheckType)
            {
                case CheckType.Bu:
                    if (CheckBu(context, accCondition))
                    {
                        return;
                    }
                    break;
                case CheckType.BuAndBuGroup:
                    if (CheckBuAndBuGroup(context, accCondition))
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
                case CheckType.ZanCalcKmk:
                    if (CheckKmkZanCalc(context))
                    {
                        return;
                    }
                    break;
                case CheckType.ZanCalcBu:
                    if (CheckBuZanCalc(context))
                    {
                        return;
                    }
                    break;
            }

            // Reached only after the selected helper has returned false.
            methodContext.SetConstraintError("012", string.Format(ErrorMessage, m_EntityName, m_ErrorName));
        }

        /// <summary>
        /// 科目のチェック
        /// </summary>
        private bool CheckKmk(BCReportMethodContext context, BEAccCondition accCondition)
        {
            // 指定なしの場合はチェックしない
            if (accCondition.Kmk <= 0)
            {
                return true;
            }

            // An account that cannot be loaded passes the check.
            if (!context.RetrieveKmk())
            {
                return true;
            }

            if (context.Kmk.KmkLockType != MasterLockType.RefLock)
            {
                return true;
            }

            m_ErrorName = "勘定科目";

            return false;
        }

        /// <summary>
        /// 残高照合表簡易で使用する科目
        /// </summary>
        private bool CheckKmkZanCalc(BCReportMethodContext context)
        {
            var condition = context.Condition as BEZanCalcCondition;

            // An empty id list passes without querying.
            if (condition.KmkIdList.Count <= 0)
            {
                return true;
            }

            var kmkCond = new BEKmkCondition
            {
                IdCollection = condition.KmkIdList,
                IdOperator = TORMETO.BaseFramework.WhereQueryOperator.In,
            };



            // Reads all accounts whose ids are in the list with a single In query; one locked
            // account fails the check.
            var result = BCFactory.Instance.CreateBCKmk().Find(kmkCond).Target;

            if (!result.Exists(kmk => kmk.KmkLockType == MasterLockType.RefLock))
            {
                return true;
            }

            m_ErrorName = "勘定科目";

            return false;
        }

        /// <summary>
        /// 残高照合表簡易で使用する部門
        /// </summary>
        private bool CheckBuZanCalc(BCReportMethodContext context)
        {
            // The department comes from the BEZanCalcCondition rather than a BEAccCondition;
            // otherwise the steps match CheckBuAndBuGroup.
            BuCondition enterprise = (context.Condition as BEZanCalcCondition).BuCondition;

            context.RetrieveComp();

            // 「なし」なら処理を行わない
            if (context.Comp.BuManageMode == BuManageMode.NotManage)
            {
                return true;
            }

            // 指定なしならチェック不要
            if (enterprise.BuId == 0)
            {
                return true;
            }

            // After this load, IsGroup decides whether the lock is read from BuGroup or from Bu.
            context.RetrieveBu(enterprise);

            if (enterprise.IsGroup && context.BuGroup.BuLockType == MasterLockType.RefLock)
            {
                m_ErrorName = Name_BuGroup;

                return false;
            }

            // A single department, not a group, fails with the name 部門.
            if (!enterprise.IsGroup && context.Bu.BuLockType == MasterLockType.RefLock)
            {
                m_ErrorName = Name_Bu;

                return false;
            }

            return true;
        }

        /// <summary>
        /// 部門と部門グループのチェック
        /// </summary>
        private bool CheckBuAndBuGroup(BCReportMethodContext context, BEAccCondition accCondition)
        {
            BuCondition enterprise = accCondition.BuCondition;

            context.RetrieveComp();

            // 「なし」なら処理を行わない
            if (context.Comp.BuManageMode == BuManageMode.NotManage)
            {
                return true;
            }

            // 指定なしならチェック不要
            if (enterprise.BuId == 0)
            {
                return true;
            }

            context.RetrieveBu(enterprise);

            // For example, BuId 5 with IsGroup true and a locked group returns false with 部門グループ.
            // The same id as a single department is checked through Bu instead.
            if (enterprise.IsGroup && context.BuGroup.BuLockType == MasterLockType.RefLock)
            {
                m_ErrorName = Name_BuGroup;

                return false;
            }

            if (!enterprise.IsGroup && context.Bu.BuLockType == MasterLockType.RefLock)
            {
                m_ErrorName = Name_Bu;

                return false;
            }

            return true;
        }

        /// <summary>
        /// 部門のチェック
        /// </summary>
        private bool CheckBu(BCReportMethodContext context, BEAccCondition accCondition)
        {
            BuCondition buCondition = accCondition.BuCondition;

            context.RetrieveComp();

            // 部門管理区分で「なし」なら処理を行わない
            if (context.Comp.BuManageMode == BuManageMode.NotManage)
            {
                return true;
            }

            // 指定なし、または部門グループ指定の場合はチェックしない
            if (buCondition.BuId == 0 || buCondition.IsGroup)
            {
                return true;
            }

            // Groups were excluded above, so only the single department in Bu is read.
            context.RetrieveBu(buCondition);

            if (context.Bu.BuLockType == MasterLockType.RefLock)
            {
                m_ErrorName = Name_Bu;

                return false;
            }

            return true;
        }
    }
}
