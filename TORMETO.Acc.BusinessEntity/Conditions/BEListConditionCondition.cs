/*
 * Search condition for list condition records by Id, AreaUserId or Type, the last two each paired
 * with a WhereQueryOperator. It has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEListConditionCondition です。</summary>
    [Serializable]
    public class BEListConditionCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEListConditionCondition()
        {
        }

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }
        public WhereQueryOperator AreaUserIdOperator { get; set; }
        public int Id { get; set; }
        public ListConditionType Type { get; set; }
        public WhereQueryOperator TypeOperator { get; set; }

        #endregion
    }
}
