/*
 * Blocks an update that would change the bank code or branch code of a stored record by comparing
 * Target with Source on a BCBankInformationMethodContext. If Source is empty it is first loaded
 * with RetrieveHelperMethod(true). If that load fails, the constraint lets the call pass without
 * error. The bank code is compared first, so when both codes differ only the bank code is named in
 * the error.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 金融機関・支店のコードが登録済みデータと一致しない場合に例外
    /// </summary>
    sealed class ExceptionConstraintCodeBankAndBranch:IBusinessConstraint
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExceptionConstraintCodeBankAndBranch()
            : this(null)
        {
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_ErrorMessage = "更新時に{0}を変更することはできません。";
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ</param>
        public ExceptionConstraintCodeBankAndBranch(string errorMessage)
        {
            // A null or empty message keeps the default template.
            if (String.IsNullOrEmpty(errorMessage) == false)
            {
                m_ErrorMessage = errorMessage;
            }
        }
        #endregion

        /// <summary>
        /// 金融機関・支店のコードが登録済みデータと一致しない場合に例外を発生させる
        /// </summary>
        /// <param name="methodContext">業務オブジェクト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCBankInformationMethodContext methodContextBI = methodContext as BCBankInformationMethodContext;
            // A null context or a context of another type makes the `as` cast return null, which
            // gives ArgumentException.
            if (methodContextBI == null)
            {
                throw new ArgumentException("BCBankInformationMethodContext型のオブジェクト参照が渡されませんでした。");
            }
            // A Source set by an earlier Retrieve is reused. Only a null Source triggers a fresh
            // read with forUpdate set to true.
            if (methodContextBI.Source == null)
            {
                // 検索（更新時）ができなかった場合は
                // 本制約を素通りする。
                if (methodContextBI.RetrieveHelperMethod(true) == false)
                {
                    // No stored record could be read, so nothing is compared and no exception is
                    // raised.
                    return;
                }
            }

            //　エラーメッセージ用項目名
            string columnName = String.Empty;
            // 金融機関コードの正否チェック
            if (methodContextBI.Target.Bank.Code != methodContextBI.Source.Bank.Code)
            {
                // 項目を「金融機関」にする
                columnName = "金融機関コード";
            }
            else if (methodContextBI.Target.BankBranch.Code != methodContextBI.Source.BankBranch.Code)
            {
                // 支店コードの正否チェック
                // 項目を「支店」にする
                columnName = "店番号";
            }
            // columnName stays empty when both codes match, and the method then returns without
            // throwing.
            if (!string.IsNullOrEmpty(columnName))
            {
                // エラーメッセージが差し変わっていて、{0}用のフォーマットの場合、エラーメッセージ内の{0}を変更する
                string errorMsg = m_ErrorMessage;
                // Only the unchanged default template gets the column label. A custom message is
                // thrown as given.
                if (errorMsg.Equals("更新時に{0}を変更することはできません。"))
                {
                    errorMsg = string.Format(errorMsg, columnName);
                }
                // Unlike the other constraints, no event log level is passed here.
                throw new TormetoBCException(errorMsg);
            }
        }
    }
}
