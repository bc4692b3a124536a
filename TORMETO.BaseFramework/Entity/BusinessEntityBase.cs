/*
 * Base class for entities. Validate depends on the virtual GetInvalidMessage, and there are two
 * ways to copy an entity: a deep copy through binary serialization or a shallow copy of its
 * fields.
 */
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスエンティティの基本クラスです。
    /// </summary>
    [Serializable]
    public abstract class BusinessEntityBase : IBusinessEntityBase
    {
        #region メソッド

        /// <summary>
        /// 内容が正しいかどうかを検証します。既定では常に正しいとします。
        /// </summary>
        /// <returns>正しい場合 true</returns>
        public virtual bool Validate()
        {
            // A subclass that overrides only GetInvalidMessage also changes the result here; any
            // non-empty message makes the entity invalid.
            return string.IsNullOrEmpty(GetInvalidMessage());
        }

        /// <summary>
        /// 検証で見つかった誤りのメッセージを取得します。既定では空文字列です。
        /// </summary>
        /// <returns>誤りのメッセージ</returns>
        public virtual string GetInvalidMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// シリアル化を通して、参照先まで複製した新しいインスタンスを作ります。
        /// </summary>
        /// <returns>複製</returns>
        public object CloneBySerializer()
        {
            // Every object reachable from the entity has to be serializable, or Serialize throws.
            // SerializableAttribute is not inherited, so each subclass needs it as well.
            using (var stream = new System.IO.MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, this);
                // The stream is rewound so that Deserialize reads from the start of what was just
                // written.
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// 同じ値を持つ複製 (浅いコピー) を作成します。
        /// </summary>
        /// <returns>複製</returns>
        public BusinessEntityBase CloneEntity()
        {
            // The copy keeps the runtime type of the subclass, but reference-type fields still
            // point to the same objects as the original.
            return (BusinessEntityBase)MemberwiseClone();
        }

        #endregion
    }
}
