/*
 * Declares only the MasterName constant for this master. The class has no properties of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHeadOffice です。</summary>
    [Serializable]
    public class BEHeadOffice : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHeadOffice()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// A const is copied into calling code at compile time, so changing this value requires
        /// rebuilding every assembly that uses it.
        /// </summary>
        public const string MasterName = "HeadOffice";

        #endregion
    }
}
