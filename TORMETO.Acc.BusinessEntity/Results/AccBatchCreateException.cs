/*
 * Lets a failed batch create carry the per-entity results gathered before the failure alongside
 * the exception that stopped it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>一括登録の途中で起きた例外です。それまでの登録結果を持ちます。</summary>
    [Serializable]
    public class AccBatchCreateException<T> : TormetoBCException
    {
        #region コンストラクタ

        public AccBatchCreateException(string message, TormetoBCException innerException)
            : base(message)
        {
            // Only the message goes to the base constructor, so the cause is reachable through
            // InnerBCException, not the standard InnerException. ResultList is not set here and
            // stays null until the thrower assigns it.
            InnerBCException = innerException;
        }

        #endregion

        #region プロパティ

        /// <summary>例外の元になった例外です。</summary>
        public TormetoBCException InnerBCException { get; private set; }

        /// <summary>例外までに処理した結果の一覧です。</summary>
        public List<BusinessEntityResult<T>> ResultList { get; set; }

        #endregion
    }
}
