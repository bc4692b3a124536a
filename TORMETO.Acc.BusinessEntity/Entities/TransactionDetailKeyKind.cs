/*
 * Bundles the three kind values that TransactionDetailKey copies into a new key; the setters are
 * private, so a kind is fixed once it is constructed.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>取引明細キーの種類です（作成方法、口座の取引種別、明細の種類の組）。</summary>
    [Serializable]
    public class TransactionDetailKeyKind
    {
        #region コンストラクタ

        /// <summary>
        /// Declaring this constructor removes the implicit parameterless one, so every kind must be
        /// created with all three values supplied.
        /// </summary>
        public TransactionDetailKeyKind(KeyCreatorType keyCreatorType, AccountActivityType accountActivityType, SourceDetailType sourceDetailType)
        {
            KeyCreatorType = keyCreatorType;
            AccountActivityType = accountActivityType;
            SourceDetailType = sourceDetailType;
        }

        #endregion

        #region プロパティ

        public KeyCreatorType KeyCreatorType { get; private set; }

        public AccountActivityType AccountActivityType { get; private set; }

        public SourceDetailType SourceDetailType { get; private set; }

        #endregion
    }
}
