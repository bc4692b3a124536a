/*
 * Serializable condition holding a single integer Id, 0 until assigned, with no operator or id
 * list alongside it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEEBBankSettingCondition です。</summary>
    [Serializable]
    public class BEEBBankSettingCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEEBBankSettingCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
