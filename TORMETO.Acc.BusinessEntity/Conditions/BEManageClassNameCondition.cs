/*
 * Selects manage class names by a single Id and nothing else. It is serializable and has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEManageClassNameCondition です。</summary>
    [Serializable]
    public class BEManageClassNameCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEManageClassNameCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>ID（0 は指定なし）</summary>
        public int Id { get; set; }

        #endregion
    }
}
