/*
 * Wraps a lock-target key as one string, built from an int, a string or any object's ToString.
 * Keys compare and hash by that string alone, so the same text means the same key in dictionaries
 * and sets.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 排他ロックの対象を表す複合キーです。値の文字列表現で比較します。
    /// </summary>
    [Serializable]
    public class MultipleKey : IEquatable<MultipleKey>
    {
        #region フィールド

        /// <summary>
        /// Never null, because every constructor maps null to the empty string; ToString, Equals
        /// and GetHashCode rely on that.
        /// </summary>
        private readonly string m_Key;

        /// <summary>空のキーです。</summary>
        public static readonly MultipleKey Empty = new MultipleKey(string.Empty);

        #endregion

        #region コンストラクタ

        /// <summary>int の値から作成します。</summary>
        /// <param name="key">値</param>
        public MultipleKey(int key)
            : this(key.ToString())
        {
        }

        /// <summary>文字列から作成します。</summary>
        /// <param name="key">値</param>
        public MultipleKey(string key)
        {
            // A null string becomes empty, so new MultipleKey((string)null) equals Empty.
            m_Key = key ?? string.Empty;
        }

        /// <summary>任意の値から作成します。</summary>
        /// <param name="key">値</param>
        public MultipleKey(object key)
            : this(key == null ? string.Empty : key.ToString())
        {
        }

        #endregion

        #region メソッド

        /// <summary>キーの文字列表現を返します。</summary>
        /// <returns>キー</returns>
        public override string ToString()
        {
            // Returns the stored text, which is string.Empty rather than null for a key built from
            // null.
            return m_Key;
        }

        /// <summary>同じキーかどうかを返します。</summary>
        /// <param name="other">比較対象</param>
        /// <returns>同じ場合 true</returns>
        public bool Equals(MultipleKey other)
        {
            // Ordinal text match: new MultipleKey(5) and new MultipleKey("5") are equal, but "05"
            // is not; a null other gives false.
            return other != null && m_Key == other.m_Key;
        }

        /// <summary>同じキーかどうかを返します。</summary>
        /// <param name="obj">比較対象</param>
        /// <returns>同じ場合 true</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a MultipleKey becomes null here and so compares unequal.
            return Equals(obj as MultipleKey);
        }

        /// <summary>ハッシュ値を返します。</summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode()
        {
            // Hashes the same string that Equals compares, so equal keys always share a hash.
            return m_Key.GetHashCode();
        }

        #endregion
    }
}
