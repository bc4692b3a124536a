/*
 * Constraint error raised when no account exists with a given attribute: 仮払消費税, 仮受消費税 or 諸口. It
 * holds the attribute and builds its message from it.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 勘定科目属性で決まる科目（仮払消費税・仮受消費税・諸口）が存在しないエラーです。
    /// </summary>
    internal class ConstraintErrorExistsKmk : IBusinessConstraintError
    {
        #region 列挙体

        /// <summary>
        /// 存在しない科目の勘定科目属性
        /// </summary>
        internal enum AttributeNameType
        {
            /// <summary>仮払消費税</summary>
            KaribaraiZei,
            /// <summary>仮受消費税</summary>
            KariukeZei,
            /// <summary>諸口</summary>
            Shokuchi,
        }

        #endregion

        #region フィールド

        private readonly AttributeNameType m_AttributeName;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 存在しない科目の勘定科目属性を指定して作成します。
        /// </summary>
        /// <param name="attributeName">勘定科目属性</param>
        public ConstraintErrorExistsKmk(AttributeNameType attributeName)
        {
            m_AttributeName = attributeName;
        }

        #endregion

        #region プロパティ

        /// <summary>制約コード</summary>
        public string Code
        {
            // Uses the same "003" code as the not-found constraints in this component.
            get { return "003"; }
        }

        /// <summary>メッセージ</summary>
        public string Message
        {
            get
            {
                // Any value other than the two tax attributes falls through to 諸口.
                string name = m_AttributeName == AttributeNameType.KaribaraiZei ? "仮払消費税"
                    : m_AttributeName == AttributeNameType.KariukeZei ? "仮受消費税" : "諸口";
                return "勘定科目属性が「" + name + "」の勘定科目が存在しません。";
            }
        }

        #endregion
    }
}
