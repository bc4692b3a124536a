/*
 * Checks, for financial statements retroaction, that none of the Kmk or Bu records loaded through
 * BCFinancialStatementsRetroactionMethodContext is Locked. On failure it records error 011 on the
 * context instead of throwing. Kmk is checked first. A Kmk failure records its message and
 * returns, so in that call the Bu list is neither loaded nor checked. It implements
 * IBusinessConstraint directly rather than deriving from ConstraintInputLockEntity, so the
 * entity's own lock interfaces and the check type play no part.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// =====================================================================
    /// <summary>
    /// 財務報告振り戻しの科目/部門ロック制約クラス
    /// </summary>
    /// 
    /// <remarks>
    /// 財務報告振り戻しで使用される 科目/部門 ロックの制約用クラス
    /// </remarks>
    /// =====================================================================
    internal class ConstraintFinancialStatementsRetroactionInputLockEntity : IBusinessConstraint
    {

        #region 定数群

        /// <summary>エラー種類コード</summary>
        private const string ErrorCode = "011";
        /// <summary>登録</summary>
        private const string Register = "登録";
    
        #endregion

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// IBusinessConstraint メンバ
        /// </summary>
        /// 
        /// <remarks>
        /// IBusinessConstraint メンバ
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            //BCFinancialStatementsRetroactionMethodContextにキャストの出来なかったら処理終了
            BCFinancialStatementsRetroactionMethodContext FinancialStatementsRetroactionContext = methodContext as BCFinancialStatementsRetroactionMethodContext;
            // Other context types pass with no error, since the lists are loaded only through this
            // context type.
            if (FinancialStatementsRetroactionContext == null)
            { return; }



            //科目ロック状態は Locked か？
            if (!CheckKmk(FinancialStatementsRetroactionContext))
            {
                // The operation word is always 登録 here, whatever operation is running. A Kmk list
                // that cannot be loaded produces this same message.
                string msg = ErrorMessageConstraint.GetMasterLockMessage1("勘定科目", Register);
                methodContext.SetConstraintError(ErrorCode, msg);

                // Returning here keeps the result to at most one lock error per call.
                return;

            }

            //部門ロック状態は Locked か？
            if (!CheckBu(FinancialStatementsRetroactionContext))
            {
                // Reached only when the Kmk check passed, so 部門 is reported only when every Kmk
                // was clear.
                string msg = ErrorMessageConstraint.GetMasterLockMessage1("部門", Register);
                methodContext.SetConstraintError(ErrorCode, msg);

                return;
            }


            

        }

        /// =====================================================================
        /// <summary>
        /// 科目ロック確認処理
        /// </summary>
        /// 
        /// <remarks>
        /// 科目ロック確認処理
        /// </remarks>
        /// 
        /// <param name="context">BC問い合わせ用コンテキスト</param>
        /// <returns>
        /// false  該当科目が取得できない場合<br />
        /// false  Locked科目がある場合<br />
        /// true  Locked科目がない場合<br />
        /// </returns>
        /// =====================================================================
        private bool CheckKmk(BCFinancialStatementsRetroactionMethodContext context)
        {



            //科目WithDtlをDBから探す
            //false(取得失敗)ならfalseを戻す
            if (!context.RetrieveKmkList())
            {

                // A load failure is treated like a lock, so Check reports 勘定科目 with the lock
                // message.
                return false;
            }


            //科目WithDtlList内に科目ロック状態(KmkLockTypr)がLocked科目がある
            //あればfalseを戻す
            if (context.KmkList.Exists(
                    delegate(BEKmk kmk)
                    {
                        // Only the Locked state counts, whereas ConstraintInputLockEntity rejects
                        // any state other than None; an empty KmkList passes.
                        return (kmk.KmkLockType == MasterLockType.Locked);
                    }))
            {
                return false;
            }

            //ここに来る＝ロックされた科目がないのでtrueを戻す
            return true;
        }

        /// =====================================================================
        /// <summary>
        /// 部門ロック確認処理
        /// </summary>
        /// 
        /// <remarks>
        /// 部門ロック確認処理
        /// </remarks>
        /// 
        /// <param name="context">制約BCのコンテキスト</param>
        /// <returns>
        /// false  部門が取得できない場合<br />
        /// false  Locked部門がある場合<br />
        /// true  Locked部門がない場合<br />
        /// </returns>
        /// =====================================================================
        private bool CheckBu(BCFinancialStatementsRetroactionMethodContext context)
        {

            //部門WithDtlをDBから探す
            //false(取得失敗)ならfalseを戻す
            if (!context.RetrieveBuList())
            {

                // A Bu list that cannot be loaded gets the same treatment and is reported as a 部門
                // lock.
                return false;
            }

            //部門WithDtlList内に部門ロック状態(BuLockTypr)がLocked部門がある
            //あればfalseを戻す
            if (context.BuList.Exists(
                    delegate(BEBu bu)
                    {
                        // Exists stops at the first Locked Bu; an empty BuList passes.
                        return (bu.BuLockType == MasterLockType.Locked);
                    }))
            {
                return false;
            }

            //ここに来る＝ロックされた部門がないのでtrueを戻す
            return true;
        }


        #endregion
    }
}
