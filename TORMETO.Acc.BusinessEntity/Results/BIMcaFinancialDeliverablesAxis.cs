/*
 * Declares an axis type with no properties of its own. Both constructors produce the same object
 * as the base type builds it, so the condition argument leaves no trace on the instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaFinancialDeliverablesAxis です。</summary>
    [Serializable]
    public class BIMcaFinancialDeliverablesAxis : AccBusinessResult
    {
        #region コンストラクタ

        /// <summary>
        /// Gives the same resulting state as the constructor that takes a condition.
        /// </summary>
        public BIMcaFinancialDeliverablesAxis()
        {
        }

        /// <summary>
        /// 決算届の軸の条件から作ります。この型のメンバーを読むコードはこのリポジトリになく（決算届の集計は軸を計算結果に渡すだけ）、
        /// 持つ値がないので何も保持しません。
        /// </summary>
        public BIMcaFinancialDeliverablesAxis(BEMcaFinancialDeliverablesAxisCondition mcaFinancialDeliverablesAxisCondition)
        {
        }

        #endregion
    }
}
