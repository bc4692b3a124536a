/*
 * A constraint that guards against a missing external service accessor. It keeps the accessor
 * given at construction and, when checked, throws a warning-level exception if that accessor is
 * null. The method context passed to Check is not used.
 */
using System.Diagnostics;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.MoneyLook
{
    /// <summary>
    /// 外部サービスの接続情報が渡されていることを確かめる制約です。
    /// </summary>
    internal sealed class ExceptionConstraintNullパラメータ接続情報 : IBusinessConstraint
    {
        #region フィールド

        /// <summary>
        /// May be null; the constructor does not check it, only Check does.
        /// </summary>
        private readonly IExternalApiAccessor m_Accessor;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 確かめる接続情報を指定して作成します。
        /// </summary>
        /// <param name="accessor">接続情報</param>
        public ExceptionConstraintNullパラメータ接続情報(IExternalApiAccessor accessor)
        {
            m_Accessor = accessor;
        }

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 接続情報が null なら例外を投げます。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Only the reference is tested; the accessor's contents are not inspected.
            if (m_Accessor == null)
            {
                // The exception leaves Check at once and sets no constraint code on the context.
                throw new TormetoBCException("接続情報が指定されていません。", EventLogEntryType.Warning);
            }
        }

        #endregion
    }
}
