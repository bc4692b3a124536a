/*
 * Wraps a slip for book display and hands the same instance back unchanged, with no copying or
 * conversion.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipForBooks です。</summary>
    [Serializable]
    public class BEInputSlipForBooks : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlipForBooks()
        {
        }

        /// <summary>帳簿表示用に伝票を保持して作成します。</summary>
        public BEInputSlipForBooks(BEInputSlip inputSlip)
        {
            // Stores the reference; the parameterless constructor leaves it null, and
            // ConvertToInputSlip then returns null.
            m_InputSlip = inputSlip;
        }

        #endregion

        #region フィールド

        /// <summary>帳簿に表示する伝票</summary>
        private BEInputSlip m_InputSlip;

        #endregion

        #region メソッド

        /// <summary>保持している伝票を返します。</summary>
        public BEInputSlip ConvertToInputSlip()
        {
            // Returns the stored reference itself, so edits to the result also change the slip
            // held here.
            return m_InputSlip;
        }

        #endregion
    }
}
