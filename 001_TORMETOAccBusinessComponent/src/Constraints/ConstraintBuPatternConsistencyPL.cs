/*
 * Raises error "013" with a fixed message when the company manages departments for PL accounts
 * only and the sheet flags given at construction include S02; every other combination passes.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 部門管理が「損益計算書の科目」のとき、帳票出力の結果がないメッセージのラッパー
    /// </summary>
    internal sealed class ConstraintBuPatternConsistencyPL : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージの文面
        /// </summary>
        private const string ErrorMessage =
            "部門管理が [損益計算書科目] のため、貸借対象表は集計できません。";

        /// <summary>
        /// 帳票種別
        /// </summary>
        private OutputSheetTypeFlags m_sheetTypeFlags;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="outputSheetTypeFlags">帳票種別</param>
        public ConstraintBuPatternConsistencyPL(OutputSheetTypeFlags outputSheetTypeFlags)
        {
            this.m_sheetTypeFlags = outputSheetTypeFlags;
        }

        public void Check(BCMethodContext methodContext)
        {
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            var condition = context.Condition;

            // 会社情報は設定されていない場合がある
            context.RetrieveComp();

            // Both tests must hold. Mode PL with flags lacking S02, or any other mode, returns
            // without an error.
            if (context.Comp.BuManageMode != BuManageMode.PL) { return; }
            // Only the S02 bit is masked out, so S02 combined with other flags still matches.
            if ((this.m_sheetTypeFlags & OutputSheetTypeFlags.S02) != OutputSheetTypeFlags.S02) { return; }
            
            // 指定のエラーメッセージをエラー番号 "013" を指定して返します
            methodContext.SetConstraintError("013", ErrorMessage);
        }
    }
}
