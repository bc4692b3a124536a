/*
 * Carries the input for one statement form: the BEZanCalc balances it is built from, plus the
 * BuManageMode that decides the unit those balances are kept in. It holds no logic of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesBusinessCost1 です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesBusinessCost1 : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesBusinessCost1()
        {
        }

        public BEFinancialDeliverablesBusinessCost1(List<BEZanCalc> zanCalcList, BuManageMode buManageMode)
        {
            // The list reference is stored as given, not copied. Later changes to the caller's
            // list show up here, and passing null leaves ZanCalcList null instead of the default
            // empty list.
            this.ZanCalcList = zanCalcList;
            this.BuManageMode = buManageMode;
        }

        #endregion

        #region プロパティ

        /// <summary>様式の元になる残高</summary>
        public List<BEZanCalc> ZanCalcList { get; set; } = new List<BEZanCalc>();
        /// <summary>部門管理の区分（集約かどうかで残高の単位が変わる）</summary>
        public BuManageMode BuManageMode { get; set; }

        #endregion
    }
}
