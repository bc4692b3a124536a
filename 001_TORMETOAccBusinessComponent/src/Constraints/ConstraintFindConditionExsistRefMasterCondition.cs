/*
 * Checks that masters referenced by the search condition for output journal slips exist: two
 * departments or groups, two accounts, two sub-accounts, and the debit and credit side items of
 * the journal condition. Check casts the context to BCFindMethodContext and its Condition to
 * BEAccFindCondition, then runs the one check chosen in the constructor. When that check returns
 * false, Check raises error 007 with the condition label and the item label left in m_ErrorName.
 * Each check loads the company first, tests only IDs greater than zero, and stops at the first
 * missing record.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 参照マスタの存在チェック
    /// 出力伝票の検索条件
    /// </summary>
    internal class ConstraintFindConditionExsistRefMasterCondition : IBusinessConstraint
    {
        /// <summary>
        /// For example 印刷指示 and 勘定科目 give 印刷指示の [勘定科目] は存在しません。
        /// </summary>
        private const string ErrorMessage = "{0}の [{1}] は存在しません。";
        private string m_ErrorName = string.Empty;
        /// <summary>
        /// Unlike the report constraint, there is no plain department mode; BuAndBuGroup covers
        /// both departments and groups.
        /// </summary>
        public enum CheckType
        {
            /// <summary>部門</summary>
            BuAndBuGroup,
            /// <summary>勘定科目</summary>
            Kmk,
            /// <summary>補助科目</summary>
            Hojo,
            /// <summary>税区分</summary>
            TaxClass
        }

        public enum ConditionType
        {
            /// <summary>条件指示</summary>
            Condition,
            /// <summary>印刷指示</summary>
            OutputCondition
        }
        readonly CheckType m_CheckType;
        readonly ConditionType m_ConditionType;
        readonly string m_TargetConditonName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConstraintFindConditionExsistRefMasterCondition(CheckType type, ConditionType conditionType)
        {
            m_CheckType = type;
            m_ConditionType = conditionType;
            // Only the message label depends on the condition kind.
            switch (m_ConditionType)
            {
                case ConditionType.Condition: m_TargetConditonName = "条件指示"; break;
                case ConditionType.OutputCondition: m_TargetConditonName = "印刷指示"; break;
            }
        }
        /// <summary>
        /// チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Expects a BCFindMethodContext whose Condition is a BEAccFindCondition; the IDs come
            // from the condition and the loaded records from the context.
            var context = methodContext as BCFindMethodContext;
            var condition = context.Condition as BEAccFindCondition;
            switch (m_CheckType)
            {
                case CheckType.BuAndBuGroup:
                    if (CheckBu(context, condition))
                        return;
                    break;
                case CheckType.Kmk:
                    if (CheckKmk(context, condition))
                        return;
                    break;
                case CheckType.Hojo:
                    if (CheckHojo(context, condition))
                        return;
                    break;
                case CheckType.TaxClass:
                    if (CheckTaxClass(context, condition))
                        return;
                    break;
            }
            // Reached only when the selected check returned false.
            methodContext.SetConstraintError("007", string.Format(ErrorMessage, m_TargetConditonName, m_ErrorName));
        }

        /// <summary>
        /// 税区分が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckTaxClass(BCFindMethodContext context, BEAccFindCondition condition)
        {
            // Debit tax is tested before credit tax; both failures use the same label, so the
            // message does not say which side was missing.
            context.RetrieveComp();
            if (condition.JournalCondition.DrTax > 0)
            {
                context.RetrieveDrTax();
                if (context.DrTax == null)
                {
                    m_ErrorName = "税区分";
                    return false;
                }
            }
            if (condition.JournalCondition.CrTax > 0)
            {
                context.RetrieveCrTax();
                if (context.CrTax == null)
                {
                    m_ErrorName = "税区分";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 補助科目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckHojo(BCFindMethodContext context, BEAccFindCondition condition)
        {
            // Order: the first and second sub-accounts, then the debit and credit side; the first
            // missing one ends the check.
            context.RetrieveComp();
            if (condition.Hojo1 > 0)
            {
                context.RetrieveHojo1();
                if (context.Hojo1 == null)
                {
                    m_ErrorName = "補助科目";
                    return false;
                }
            }
            if (condition.Hojo2 > 0)
            {
                context.RetrieveHojo2();
                if (context.Hojo2 == null)
                {
                    m_ErrorName = "補助科目";
                    return false;
                }
            }
            if (condition.JournalCondition.DrHojo > 0)
            {
                context.RetrieveDrHojo();
                if (context.DrHojo == null)
                {
                    m_ErrorName = "補助科目";
                    return false;
                }
            }
            if (condition.JournalCondition.CrHojo > 0)
            {
                context.RetrieveCrHojo();
                if (context.CrHojo == null)
                {
                    m_ErrorName = "補助科目";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 勘定科目が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckKmk(BCFindMethodContext context, BEAccFindCondition condition)
        {
            // Accounts Kmk1 and Kmk2 are checked before the journal's debit and credit accounts;
            // IDs of zero or below are skipped.
            context.RetrieveComp();
            if (condition.Kmk1 > 0)
            {
                context.RetrieveKmk1();
                if (context.Kmk1 == null)
                {
                    m_ErrorName = "勘定科目";
                    return false;
                }
            }
            if (condition.Kmk2 > 0)
            {
                context.RetrieveKmk2();
                if (context.Kmk2 == null)
                {
                    m_ErrorName = "勘定科目";
                    return false;
                }
            }
            if (condition.JournalCondition.DrKmk > 0)
            {
                context.RetrieveDrKmk();
                if (context.DrKmk == null)
                {
                    m_ErrorName = "勘定科目";
                    return false;
                }
            }
            if (condition.JournalCondition.CrKmk > 0)
            {
                context.RetrieveCrKmk();
                if (context.CrKmk == null)
                {
                    m_ErrorName = "勘定科目";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 部門が存在するかチェックします。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool CheckBu(BCFindMethodContext context, BEAccFindCondition condition)
        {
            context.RetrieveComp();
            // With department management off, no department ID is looked up at all.
            if (context.Comp.BuManageMode == BuManageMode.NotManage)
                return true; //部門管理オフ

            // For each of the two departments, IsGroup selects whether Bu1 or BuGroup1 must be
            // non-null, and the label matches: 部門 for a department, 部門グループ for a group.
            if (condition.Bu1.BuId > 0)
            {
                context.RetrieveBu1();
                if (!condition.Bu1.IsGroup
                    && context.Bu1 == null)
                {
                    m_ErrorName = "部門";
                    return false;
                }
                if (condition.Bu1.IsGroup
                    && context.BuGroup1 == null)
                {
                    m_ErrorName = "部門グループ";
                    return false;
                }
            }
            if (condition.Bu2.BuId > 0)
            {
                context.RetrieveBu2();
                if (!condition.Bu2.IsGroup
                    && context.Bu2 == null)
                {
                    m_ErrorName = "部門";
                    return false;
                }
                if (condition.Bu2.IsGroup
                    && context.BuGroup2 == null)
                {
                    m_ErrorName = "部門グループ";
                    return false;
                }
            }
            // Journal-side departments have no group flag and are tested only as departments
            // against DrBu and CrBu.
            if (condition.JournalCondition.DrBu > 0)
            {
                context.RetrieveDrBu();
                if (context.DrBu == null)
                {
                    m_ErrorName = "部門";
                    return false;
                }
            }
            if (condition.JournalCondition.CrBu > 0)
            {
                context.RetrieveCrBu();
                if (context.CrBu == null)
                {
                    m_ErrorName = "部門";
                    return false;
                }
            }
            return true;
        }
    }
}
