/*
 * Finds transaction details through an external API using the stored accessor and the condition.
 * It keeps only those whose trading date falls inside the start and end dates of Comp.Comp, with
 * both bounds inclusive. The constraints first reject a null accessor and then check the
 * condition's spec. A data-access exception from the call becomes an external-API constraint error
 * instead of propagating.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetail;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetail
{
    /// <summary>
    ///     取引明細 Find用実行コンテキスト
    /// </summary>
    internal class FindMethodContext : ReadMethodContextBase<BETransactionDetail, BETransactionDetailCondition>
    {
        //パラメータ接続情報
        private readonly IExternalApiAccessor m_Accessor;

        /// <summary>
        ///     業務エンティティ名を取得する。
        /// </summary>
        public override string EntityName => "取引明細";

        /// <summary>
        ///     Find用実行コンテキスト インスタンスを作成する。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="accessor">パラメータ接続情報</param>
        /// <param name="condition">条件</param>
        public FindMethodContext(string methodCode, IExternalApiAccessor accessor,
            BETransactionDetailCondition condition) : base(methodCode, condition)
        {
            // The accessor is kept for both the null-check constraint and the data-access call.
            m_Accessor = accessor;
        }

        /// <summary>
        ///     制約リストを取得する。
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // The accessor is checked before the condition spec, so a null accessor is
                // reported first.
                yield return new ExceptionConstraintNullパラメータ接続情報(m_Accessor);
                yield return new ExceptionConstraintConditionSpec();
            }
        }

        /// <summary>
        ///     業務処理を実行する。
        /// </summary>
        protected override BusinessEntityResult<List<BETransactionDetail>> ExecuteBusinessMethod()
        {
            try
            {
                // Both date bounds are inclusive, so a detail dated exactly on StartDate or
                // EndDate is kept. Only TormetoDAException is caught, and any other exception type
                // propagates to the caller.
                BusinessResult.Target =
                    DAFactory.Instance.CreateDATransactionDetail().SelectMLTransactionDetail(m_Accessor, Condition)
                        .FindAll(detail => Comp.Comp.StartDate <= detail.TradingDate && detail.TradingDate <= Comp.Comp.EndDate);
            }
            catch (TormetoDAException)
            {
                // 外部APIエラーの場合は、処理終了
                return
                    (BusinessEntityResult<List<BETransactionDetail>>) SetConstraintError(
                        new ConstraintErrorExternalApiError(
                            ConstraintErrorExternalApiError.ExternalApiType.MoneyLook));
            }

            // On success, Target holds the filtered list, which may be empty.
            return BusinessResult;
        }
    }
}
