/*
 * Wraps a TransferOutputCondition that starts as a new instance. Validate_BankTransferRequestForm
 * returns true only when that object and its TransferIdList are both non-null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccOutputCondition です。</summary>
    [Serializable]
    public class BEAccOutputCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccOutputCondition()
        {
        }

        #endregion

        #region プロパティ

        public TransferOutputCondition TransferOutputCondition { get; set; } = new TransferOutputCondition();

        #endregion

        #region メソッド

        /// <summary>振込依頼書の出力対象（振込先の選択）が指定されているかを検証します。</summary>
        public bool Validate_BankTransferRequestForm(bool value)
        {
            // An empty but non-null TransferIdList passes; a list holding no IDs still returns
            // true.
            return TransferOutputCondition != null && TransferOutputCondition.TransferIdList != null;
        }

        #endregion
    }
}
