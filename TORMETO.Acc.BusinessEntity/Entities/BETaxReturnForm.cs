/*
 * Holds tax return form values as sheet name, then line number, then amount. Sheets starts empty,
 * and each sheet's inner dictionary must be created before amounts are added to it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxReturnForm です。</summary>
    [Serializable]
    public class BETaxReturnForm : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxReturnForm()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>帳票（「申告書(一般課税)」「付表２」など）ごとの、行番号と金額</summary>
        public Dictionary<string, Dictionary<int, decimal>> Sheets { get; set; } = new Dictionary<string, Dictionary<int, decimal>>();

        #endregion
    }
}
