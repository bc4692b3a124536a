/*
 * Serializable condition with one member, an integer Id that stays 0 until set; it has no operator
 * or list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEEBJournalSettingCondition です。</summary>
    [Serializable]
    public class BEEBJournalSettingCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEEBJournalSettingCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
