/*
 * Adds to partial class BCTaxInfo a nested static class holding the database constraint names
 * PK_TaxInfo and UK_TaxInfo_1 as string constants.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税申告書設定項目
    /// </summary>
    public partial class BCTaxInfo : System.ContextBoundObject, IBCTaxInfo
    {
        internal static class DbConstraints
        {
            /// <summary>主キー</summary>
            public const string PK_TaxInfo = "PK_TaxInfo";

            /// <summary>UK_TaxInfo_1</summary>
            public const string UK_TaxInfo_1 = "UK_TaxInfo_1";
        }
    }
}
