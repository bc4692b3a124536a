/*
 * Holds the database constraint names used by the financial statements pattern component as
 * constants in a nested static class of the partial BCFinancialStatementsPattern class, so its
 * other parts share one spelling of each name.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンのビジネスコンポーネント
    /// </summary>
    public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPatternInternal, IBCFinancialStatementsPattern
    {
        #region 定数と内部クラス

        internal static class DbConstraints
        {
            public const string UK_FinancialStatementsPattern_Name = "UK_FinancialStatementHeader_Name";
            public const string FK_FinancialStatementHeader_TitleSetId = "FK_FinancialStatementHeader_TitleSetId";
        }

        #endregion
    }
}
