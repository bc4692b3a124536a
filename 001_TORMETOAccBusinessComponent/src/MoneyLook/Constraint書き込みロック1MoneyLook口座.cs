/*
 * A write-lock constraint that hands the work to ConstraintBeginLock, optionally pointing the
 * context at a given ID first. With the parameterless constructor, the lock applies to whatever
 * TargetId the context already holds.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.MoneyLook
{
    /// <summary>
    /// MoneyLook口座の書き込みロックを取る制約です。ほかのユーザーが書き込み中なら登録できません。
    /// </summary>
    internal sealed class Constraint書き込みロック1MoneyLook口座 : IBusinessConstraint
    {
        #region フィールド

        /// <summary>
        /// This is nullable so that "no ID given" stays distinct from every ID value, including 0.
        /// </summary>
        private readonly int? m_TargetId;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// メソッドコンテキストのロック対象をロックします。
        /// </summary>
        public Constraint書き込みロック1MoneyLook口座()
        {
        }

        /// <summary>
        /// 指定したIDをロックします。
        /// </summary>
        /// <param name="targetId">ロック対象のID</param>
        public Constraint書き込みロック1MoneyLook口座(int targetId)
        {
            m_TargetId = targetId;
        }

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 書き込みロックを取ります。取れなければ制約エラーを設定します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Assigning the ID changes the context's TargetId as a side effect, so later steps on
            // this context see the new ID.
            if (m_TargetId.HasValue)
            {
                methodContext.TargetId = m_TargetId.Value;
            }
            // A new ConstraintBeginLock is created on every check, and the whole lock outcome is
            // left to it.
            new ConstraintBeginLock().Check(methodContext);
        }

        #endregion
    }
}
