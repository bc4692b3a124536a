/*
 * A serializable entity with no members of its own beyond those inherited from BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFCInfoDataCount です。</summary>
    [Serializable]
    public class BEFCInfoDataCount : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFCInfoDataCount()
        {
        }

        #endregion
    }
}
