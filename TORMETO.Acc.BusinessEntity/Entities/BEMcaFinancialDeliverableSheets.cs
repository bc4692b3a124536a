/*
 * Serializable entity that declares no properties of its own, so any state it carries comes from
 * BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverableSheets です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverableSheets : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverableSheets()
        {
        }

        /// <summary>
        /// 決算届の集計の条件、帳票、計算結果から作ります。この型のメンバーを読むコードはこのリポジトリになく（帳票を作る側は外にある）、
        /// 持つ値がないので何も保持しません。
        /// </summary>
        public BEMcaFinancialDeliverableSheets(BEAccCondition accCondition, OutputSheetTypeFlags outputSheetTypeFlags, ResultMaterial resultMaterial)
        {
        }

        #endregion
    }
}
