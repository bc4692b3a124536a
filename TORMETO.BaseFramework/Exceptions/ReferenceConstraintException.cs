/*
 * Data-access exception for a reference-constraint violation. It carries the constraint name both
 * as Constraint and inside the message.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データベースの参照制約違反の例外です。違反した制約の名前を持ちます。
    /// </summary>
    [Serializable]
    public class ReferenceConstraintException : TormetoDAException
    {
        #region プロパティ

        /// <summary>
        /// 違反した制約の名前を取得します。
        /// </summary>
        public string Constraint { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 違反した制約の名前と原因の例外を指定して作成します。
        /// </summary>
        /// <param name="constraint">制約の名前</param>
        /// <param name="innerException">原因の例外</param>
        public ReferenceConstraintException(string constraint, Exception innerException)
            : base("参照制約に違反しました。(" + constraint + ")", innerException)
        {
            // For a constraint named fk_x the message is "参照制約に違反しました。(fk_x)"; a null name gives
            // "()" in the message and a null Constraint.
            Constraint = constraint;
        }

        /// <summary>
        /// シリアル化したデータから作成します。
        /// </summary>
        protected ReferenceConstraintException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
