/*
 * Serializable condition carrying just an integer Id, 0 until set, without an operator or list
 * beside it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFileReceivePatternCondition です。</summary>
    [Serializable]
    public class BEFileReceivePatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFileReceivePatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
