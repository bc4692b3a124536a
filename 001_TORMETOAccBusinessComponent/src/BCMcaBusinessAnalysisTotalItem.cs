/*
 * Returns the business-analysis-table axes. GetAxis reads all total items without an update lock,
 * groups them by Code, and wraps each group in a BEMcaBusinessAnalysisTotalAxis. No method context
 * or constraint check is involved, so the read runs directly. Its method-exception code is "BCMBT"
 * + "BCMBT912" + "900".
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;

    /// <summary>
    /// 経営分析表集計項目取得に関するビジネスコンポーネントです。
    /// </summary>
    /// <remarks>
    /// 経営分析表集計項目取得に関するビジネスコンポーネントの定義を行います。
    /// </remarks>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCMcaBusinessAnalysisTotalItem : ContextBoundObject, IBCMcaBusinessAnalysisTotalItem
    {
        internal const string Info = "経営分析表集計項目";
        internal const string ErrCode = "BCMBT";
        internal const string ExpErrCode = "900";

        private const string MethodCode_GetAxis = "BCMBT912";

        /// <summary>
        /// 経営分析表軸名取得処理・処理
        /// </summary>
        /// <returns>取得結果BusinessEntityResult</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = (ErrCode + MethodCode_GetAxis + ExpErrCode))]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMcaBusinessAnalysisTotalAxis>> GetAxis()
        {
            // 検索
            var beList = DAFactory.Instance.CreateDAMcaBusinessAnalysisTotalItem().Select(false);
            // 軸ごとにグループ化
            var lookup = beList.ToLookup(target => target.Code, TORMETO.BaseFramework.StringTool.CreateEqualityComparer(DatabaseCollationType.Unknown));
            
            // ToLookup keeps groups in the order each Code first appears, so the axes follow the
            // read order, and an empty read yields an empty list. Codes are matched with the
            // StringTool comparer built for DatabaseCollationType.Unknown.
            return new BusinessEntityResult<List<BEMcaBusinessAnalysisTotalAxis>>()
            {
                Target = lookup.Select(group => new BEMcaBusinessAnalysisTotalAxis(group)).ToList()
            };
        }

        /// <summary>
        /// データベース制約名
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_McaBusinessAnalysisTotalItem = "PK_McaBusinessAnalysisTotalItem";
        }
    }
}
