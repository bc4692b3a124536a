/*
 * Checks that every trial-balance entry of a calculation item names a code that exists in the
 * trial-balance layout for the company's default pattern. Codes are compared with the collation
 * type given at construction. Each unmatched entry sets constraint error 007.
 */
using System;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算項目：参照関係チェック前制約
    /// </summary>
    internal sealed class ConstraintReferenceForBusinessAnalysisExpression
        : IBusinessConstraint
    {
        /// <summary>
        /// Collation passed to StringTool.Equals, deciding how ItemCode and CalculationCode are
        /// compared.
        /// </summary>
        private DatabaseCollationType m_CollationType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="collationType">照合種別</param>
        internal ConstraintReferenceForBusinessAnalysisExpression(DatabaseCollationType collationType)
        {
            m_CollationType = collationType;
        }

        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            // 試算表レイアウト取得
            context.RetrieveLayout();

            // Target is the calculation item with its edited entries; the layout rows were read
            // just before through RetrieveLayout.
            BEBusinessAnalysisItem target = context.Target as BEBusinessAnalysisItem;

            target.BusinessAnalysisItemEntryList.ForEach(
                delegate(BEBusinessAnalysisItemEntry itemEntry)
                {
                    // Only entries whose data type is 試算表項目 carry a layout code; all other entry
                    // types are skipped.
                    if (itemEntry.DataType != BusinessAnalysisItemEntryDataType.試算表項目)
                        return;

                    if (context.TrialBalanceLayoutList.Exists(
                        delegate(BETrialBalanceLayout layout)
                        {
                            return StringTool.Equals(layout.ItemCode, itemEntry.CalculationCode, m_CollationType);
                        }))
                        return;

                    // Reached only when no layout row matched; the message names the item and the
                    // 集計項目 reference that is missing.
                    methodContext.SetConstraintError("007"
                        , ErrorMessageConstraint.GetNotExistRefMasterMessage3("経営分析計算項目", target, "集計項目"));
                });
        }
    }
}
