/*
 * Identifies one transaction detail by three kind values and up to three key values held as
 * strings. It gives keys value equality, so they can be compared or used in hashed collections.
 * The four-argument constructor copies the kinds out of a TransactionDetailKeyKind, and Equals and
 * GetHashCode then use only those six fields.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TransactionDetailKey です。</summary>
    [Serializable]
    public class TransactionDetailKey
    {
        #region コンストラクタ

        /// <summary>
        /// Leaves the three key values null, the enum properties at their zero value and Id at 0.
        /// </summary>
        public TransactionDetailKey()
        {
        }

        /// <summary>キーの種類（作成元・入出金の別・明細の種類）と 3 つのキー値から作成します。</summary>
        public TransactionDetailKey(TransactionDetailKeyKind transactionDetailKeyKind, object value, object value2, object value3)
        {
            CreatorType = transactionDetailKeyKind.KeyCreatorType;
            AccountActivityType = transactionDetailKeyKind.AccountActivityType;
            SourceType = transactionDetailKeyKind.SourceDetailType;
            // The ToString text is stored, so an int 5 and the string "5" make equal keys; a null
            // value stays null and does not become empty.
            Key1 = value == null ? null : value.ToString();
            Key2 = value2 == null ? null : value2.ToString();
            Key3 = value3 == null ? null : value3.ToString();
        }

        #endregion

        #region プロパティ

        public AccountActivityType AccountActivityType { get; set; }
        /// <summary>キーの作成元（受入仕訳設定か、仕訳の作成か）です。</summary>
        public KeyCreatorType CreatorType { get; set; }
        public int Id { get; set; }
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public string Key3 { get; set; }
        public SourceDetailType SourceType { get; set; }
        /// <summary>明細の種類（SourceType と同じ）です。</summary>
        public SourceDetailType SourceDetailType => SourceType;

        #endregion

        #region メソッド

        /// <summary>種類とキー値が同じキーを等しいとします（Id は比べません）。</summary>
        public override bool Equals(object obj)
        {
            TransactionDetailKey other = obj as TransactionDetailKey;
            return other != null && other.CreatorType == CreatorType && other.AccountActivityType == AccountActivityType && other.SourceType == SourceType
                && other.Key1 == Key1 && other.Key2 == Key2 && other.Key3 == Key3;
        }

        /// <summary>Equals に合わせたハッシュ値です。</summary>
        public override int GetHashCode()
        {
            // The kinds fold with 31: creator 1, activity 0 and source 2 give (1*31+0)*31+2 = 963.
            // Because * binds before ^, only the Key2 and Key3 hashes are scaled. Null keys hash
            // like "", which stays consistent because Equals never counts null and "" as equal.
            return (((int)CreatorType * 31 + (int)AccountActivityType) * 31 + (int)SourceType) ^ (Key1 ?? string.Empty).GetHashCode() ^ (Key2 ?? string.Empty).GetHashCode() * 7 ^ (Key3 ?? string.Empty).GetHashCode() * 13;
        }

        #endregion
    }
}
