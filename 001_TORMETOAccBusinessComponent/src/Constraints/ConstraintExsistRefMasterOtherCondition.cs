/*
 * Checks that masters named by other conditions (department, bank transfer destination, foreign
 * currency, exchange pattern) exist, and raises error 007 with the item label when one is missing.
 * The constructor fixes one CheckType and Check dispatches on it. Each check method records the
 * label in m_ErrorName before returning false, so the message is built from that field.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 参照マスタの存在チェック
    /// その他の条件
    /// </summary>
    internal sealed class ConstraintExsistRefMasterOtherCondition : IBusinessConstraint
    {
        /// <summary>
        /// Carries no condition label; for example 指定した [外貨] は存在しません。
        /// </summary>
        private const string ErrorMessage = "指定した [{0}] は存在しません。";
        private string m_ErrorName = string.Empty;
        public enum CheckType
        {
            /// <summary>部門</summary>
            Bu,
            /// <summary>振込先</summary>
            BankTransfer,
            /// <summary>外貨</summary>
            ForeignCurrency,
            /// <summary>為替換算パターン</summary>
            ExchangePattern
        }
        readonly CheckType m_CheckType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConstraintExsistRefMasterOtherCondition(CheckType checkType)
        {
            m_CheckType = checkType;
        }

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IBusinessConstraint reference.
        /// </summary>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCReportMethodContext;
            switch (m_CheckType)
            {
                case CheckType.Bu:
                    if (CheckBu(context))
                        return;
                    break;
                case CheckType.BankTransfer:
                    if (CheckBankTransfer(context))
                        return;
                    break;
                case CheckType.ForeignCurrency:
                    if (CheckForeignCurrency(context))
                        return;
                    break;
                case CheckType.ExchangePattern:
                    if (CheckExchangePattern(context))
                        return;
                    break;
            }
            methodContext.SetConstraintError("007", string.Format(ErrorMessage, m_ErrorName));
        }
        /// <summary>
        /// 部門が存在するかをチェックする。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckBu(BCReportMethodContext context)
        {
            // This check reads a BEZanCalcCondition, while the currency check reads a
            // BEAccCondition from the same Condition property. A BuId of 0 means none was chosen,
            // and there is no department-management mode test.
            BEZanCalcCondition condition = context.Condition as BEZanCalcCondition;
            if (condition.BuCondition.BuId == 0)
                return true; // 指定なし

            // チェック対象部門
            context.RetrieveBu(condition.BuCondition);
            // If RetrieveBu does not leave a succeeded status, the department is reported as
            // missing; otherwise Bu or BuGroup is tested below.
            if (context.BusinessResult.Status != BusinessStatus.Completed)
            {
                m_ErrorName = condition.BuCondition.IsGroup ? "部門グループ" : "部門";
                return false;
            }

            // After a successful retrieval, a group ID must have loaded BuGroup and any other ID
            // must have loaded Bu.
            if (condition.BuCondition.IsGroup)
            {
                if (context.BuGroup != null)
                    return true;
                m_ErrorName = "部門グループ";
                return false;
            }

            if (context.Bu != null)
                return true;
            m_ErrorName = "部門";
            return false;
        }
        /// <summary>
        /// 振込先が存在するかをチェックする。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckBankTransfer(BCReportMethodContext context)
        {
            if (!context.RetrieveBankTransfer())
            {
                m_ErrorName = "振込先";
                return false;
            }

            if (context.BankTransfer != null)
                return true;
            else
            {
                m_ErrorName = "振込先";
                return false;
            }
        }
        /// <summary>
        /// 外貨が存在するかをチェックする。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckForeignCurrency(BCReportMethodContext context)
        {
            BEAccCondition condition = context.Condition as BEAccCondition;
            // When no currency ID is set but the rate condition carries one, that ID is copied
            // into the condition before retrieval; for example ForeignCurrency 0 and rate Id 5
            // make ForeignCurrency 5. The condition object itself is changed, so later code sees
            // the copied value, and a zero ID does not pass on its own.
            if (condition.ForeignCurrency == 0
                && condition.ForeignCurrencyRateCondition.Id != 0)
                condition.ForeignCurrency = condition.ForeignCurrencyRateCondition.Id;

            if (!context.RetrieveForeignCurrency()
                || context.ForeignCurrency == null)
            {
                m_ErrorName = "外貨";
                return false;
            }
            return true;
        }
        /// <summary>
        /// 為替換算パターンが存在するかをチェックする。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        bool CheckExchangePattern(BCReportMethodContext context)
        {
            // Either a false retrieval result or a null pattern reports 為替換算パターン; there is no
            // unspecified case.
            if (!context.RetrieveExchangePattern()
                || context.ExchangePattern == null)
            {
                m_ErrorName = "為替換算パターン";
                return false;
            }
            return true;
        }
    }
}
