/*
 * Supplies BPXBankAccount with the master name, the lock name and two helpers. Retrieve builds
 * Source by reading the bank account and then searching its link records, keeping only the first
 * link. HasSetKmkItem inspects the caller's Target to tell whether any subject id on its link is
 * set.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会社口座用のコンテキストルールクラス
    /// </summary>
    internal class BPXBankAccountMethodContext : BCMasterMethodContext
    {
        /// <summary>
        /// エラーメッセージのコードのうち、処理コードの長さ
        /// </summary>
        private const int MethodCodeLength = 8;

        /// <summary>
        /// エラーメッセージのコードのうち、エラー番号の長さ
        /// </summary>
        private const int ErrCodeLength = 3;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BPXBankAccountMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        public BPXBankAccountMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #region タイトル
        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName
        {
            // Both titles return the same master name, so messages read the same whichever one is
            // used.
            get { return BEXBankAccount.MasterName; }
        }

        /// <summary>
        /// マスタ名
        /// </summary>
        public override string MasterName
        {
            get { return BEXBankAccount.MasterName; }
        }
        #endregion

        #region ロック名
        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            // This is the same name that BPXBankAccount.Erase locks directly.
            get { return "BankAccount"; }
        }
        #endregion

        #region 取得処理
        /// <summary>
        /// データベースから取得する。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="forUpdate">更新の場合はtrue。参照の場合はfalse。</param>
        /// <returns>取得できた場合はtrue。取得出来ない場合はfalse</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // forUpdate is passed through unchanged to GetAccount.
            BusinessEntityWithLockResult<BEBankAccount> result
                = BCFactory.Instance.CreateBCBank().GetAccount(id, forUpdate);
            // Characters 8 to 10 of the error code are taken as the error number. For a code laid
            // out like BPXBA010900, an eight-character method code followed by three digits, that
            // number is 900. The full inner result is kept as well.
            if (result.Status == BusinessStatus.Error)
            {
                // 内部のエラーをセットする
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            // 科目連携のチェック
            BEBankAccountConnectionKmkCondition kmkCondition
                = new BEBankAccountConnectionKmkCondition()
                {
                    BankAccountId = id
                };

            // Only the first link found is attached; when none is found, the pair has a null link.
            BusinessEntityResult<List<BEBankAccountConnectionKmk>> kmkResult
                = BCFactory.Instance.CreateBCBankAccountConnectionKmk().Find(kmkCondition);

            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
                this.BusinessResult.InnerResult = kmkResult;
                return false;
            }

            // 会社情報用のエンティティに格納する
            BEXBankAccount source = new BEXBankAccount();
            source.BankAccount = result.Target;

            if(kmkResult.Target != null
                && kmkResult.Target.Count > 0)
            {
                source.BankAccountConnectionKmk = kmkResult.Target[0];
            }

            // Source is set only when both reads succeed.
            this.Source = source;
            return true;
        }
        #endregion

        #region 相手科目未設定チェック
        /// <summary>
        /// 科目マスタの相手科目関連情報マスタを作成するかどうかをチェックする
        /// </summary>
        /// <returns>いずれかの科目が設定されている場合はtrue</returns>
        public bool HasSetKmkItem()
        {
            // A zero id counts as not set: ids 0, 0, 0 give false, and BankAccountKmkId 12 with
            // the others 0 gives true. A null Target or a null link also gives false.
            BEXBankAccount target = this.Target as BEXBankAccount;
            if (target == null || target.BankAccountConnectionKmk == null)
            {
                return false;
            }

            if (target.BankAccountConnectionKmk.BankAccountKmkId == 0
                && target.BankAccountConnectionKmk.CommissionPaidKmkId == 0
                && target.BankAccountConnectionKmk.MiscellaneousIncomeKmkId == 0)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
