/*
 * Selects labels by Id and carries an AreaType, as declared with the IConditionAreaType interface.
 * It has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BELabelCondition です。</summary>
    [Serializable]
    public class BELabelCondition : BusinessEntityBase, Interfaces.IConditionAreaType
    {
        #region コンストラクタ

        public BELabelCondition()
        {
        }

        #endregion

        #region プロパティ

        public AreaType AreaType { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
