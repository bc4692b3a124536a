/*
 * Holds the context for the business method that extracts the header data of the journal list. The
 * constructors pass the optional business result and journal master container straight to the
 * shared input-slip base. The constraint check runs one ExceptionConstraintConditionSpec through
 * CheckConstraint, with the caller choosing the result type.
 */
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess.Data;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳一覧の抽出(ヘッダーデータ)のビジネスメソッドコンテキスト
    /// </summary>
    internal class BCJournalMethodContextInputSlipFindHeader : BCJournalMethodContextInputSlipBase
    {
        public BCJournalMethodContextInputSlipFindHeader()
            : base()
        {
        }
        
        public BCJournalMethodContextInputSlipFindHeader(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextInputSlipFindHeader(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        public override TResult SatisfiesConstraints<TResult>()
        {
            return CheckConstraint<TResult>(new ExceptionConstraintConditionSpec());
        }
    }
}
