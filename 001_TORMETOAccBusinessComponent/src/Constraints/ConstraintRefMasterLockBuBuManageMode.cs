/*
 * Blocks the 指定なし department choice in a report condition when two things hold: the company's
 * department management mode is one of those selected at construction, and at least one department
 * has a reference lock for the user. Check loads the company and returns early if a department is
 * set or the mode is outside the selection. Otherwise it reads all departments and stops at the
 * first locked one to raise the error. NotCheckBuManageMode turns the constructor's selection into
 * that mode test.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 部門管理区分による制約
    /// </summary>
    internal class ConstraintRefMasterLockBuBuManageMode : IBusinessConstraint
    {
        public enum CheckBuManageType
        {
            /// <summary>
            /// 全科目管理
            /// </summary>
            AllKmk,
            /// <summary>
            /// PL科目管理
            /// </summary>
            PLKmk,
            /// <summary>
            /// 全科目管理 or PL科目管理
            /// </summary>
            ALLorPL
        }

        private readonly CheckBuManageType m_CheckBuManageType;

        private const string ErrorMessage = "参照権限のない [部門] が存在するため、条件指示で [指定なし] を使用できません。";

        public ConstraintRefMasterLockBuBuManageMode(CheckBuManageType checkBuManageType)
        {
            m_CheckBuManageType = checkBuManageType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCReportMethodContext;
            var accCondition = context.Condition as BEAccCondition;

            context.RetrieveComp();

            // BuId 0 is the 指定なし case; a set department skips the scan.
            if (accCondition.BuCondition.BuId != 0 || NotCheckBuManageMode(context.Comp.BuManageMode))
            {
                return;
            }

            // All departments are read through the cache, with no filter.
            var condition = new BEBuCondition { ByCache = true };

            var result = BCFactory.Instance.CreateBCBu().Find(condition);

            // General ledger contexts keep the loaded list when it is not empty.
            if (context is BCGeneralLedgerMethodContext && result.Target.Count > 0)
            {
                context.BuList = result.Target;
            }

            // Exists stops at the first locked department, so the error is set only once however
            // many departments are locked.
            result.Target.Exists(bu =>
            {
                if (bu.BuLockType == MasterLockType.RefLock)
                {
                    methodContext.SetConstraintError("012", ErrorMessage);
                    return true;
                }

                return false;
            });


        }

        /// <summary>
        /// Returns false, meaning run the check, only when the mode matches the selection. For
        /// example, ALLorPL with All gives false, while ALLorPL with NotManage falls through to
        /// true and the check is skipped.
        /// </summary>
        private bool NotCheckBuManageMode(BuManageMode buManageMode)
        {
            switch (m_CheckBuManageType)
            {
                case CheckBuManageType.AllKmk:
                    if (buManageMode == BuManageMode.All)
                    {
                        return false;
                    }
                    break;
                case CheckBuManageType.PLKmk:
                    if (buManageMode == BuManageMode.PL)
                    {
                        return false;
                    }
                    break;
                case CheckBuManageType.ALLorPL:
                    // 全科目管理かPL科目管理か
                    if (buManageMode == BuManageMode.All || buManageMode == BuManageMode.PL)
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }
    }
}
