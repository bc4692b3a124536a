using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>会社の会計データ領域の種別です。DataAreaDescription の値を使います。</summary>
    public static class CompDataAreaDescription
    {
        /// <summary>専用領域</summary>
        public const DataAreaDescription DedicatedArea = DataAreaDescription.DedicatedArea;
    }
}
