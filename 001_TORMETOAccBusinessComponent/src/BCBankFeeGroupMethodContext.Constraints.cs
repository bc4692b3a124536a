/*
 * A constraint that rejects a fee group update when the target list has more than 100 entries. It
 * counts the list as it was passed in.
 */
using System;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    #region 制約チェック(インターナルクラス)
    /// <summary>
    /// 手数料グループ情報の件数制限を保証する制約です。
    /// ※設計書にはCommonConstraintのチェックと書かれていたので、インターナルクラスで実装
    /// </summary>
    internal sealed class ExceptionConstraintFeeGroupCount : IBusinessConstraint
    {
        #region コンストラクタ

        /// <summary>
        /// 新たに初期化を行います。
        /// </summary>
        public ExceptionConstraintFeeGroupCount()
            : this(null)
        {
        }

        #endregion

        #region アトリビュートフィールド

        /// <summary>エラーメッセージ</summary>
        private string m_ErrorMessage = "手数料グループが100項目を超えているため登録できません。";

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// カテゴリ付エラーメッセージを指定して、新たに初期化
        /// します。
        /// </summary>
        /// <param name="errorMessage">カテゴリ付エラーメッセージ</param>
        public ExceptionConstraintFeeGroupCount(string errorMessage)
        {
            // A null or empty message keeps the default text. The parameterless constructor gets
            // the default by passing null.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.m_ErrorMessage = errorMessage;
            }
        }

        #endregion

        #region IBusinessConstraintメンバ

        /// <summary>
        /// チェックを行います。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCBankFeeGroupMethodContext context = methodContext as BCBankFeeGroupMethodContext;
            if (context == null)
            {
                // Any context type other than the fee group context is reported as an
                // ArgumentException.
                throw new ArgumentException("BCBankFeeGroupMethodContext型のオブジェクト参照が渡されませんでした。");
            }

            // A null or empty list passes this check. The separate not-null collection constraint
            // covers that case.
            if (context.Targets == null || context.Targets.Count < 1)
            {
                return;
            }

            // The limit counts entries before Modify removes duplicates. 100 entries pass, and 101
            // throw even if some of them are duplicates.
            if (100 < context.Targets.Count)
            {
                throw new TormetoBCException(this.m_ErrorMessage);
            }
        }

        #endregion
    }

    #endregion

}
