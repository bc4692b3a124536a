/*
 * Reads and writes bank master data, where one BEBankInformation pairs a BEBank with a
 * BEBankBranch, through a DABank and a DABankBranch that each context object gets from DAFactory
 * when it is created. Target holds the data being worked on and Source holds the stored data that
 * Retrieve loads. Both are kept in the base class and only typed here. Branch writes depend on the
 * bank part: CreateBranch needs Target.Bank.Id to be set already, for example by an earlier
 * CreateBank, and Erase deletes the branch before it decides whether the bank can be deleted too.
 * The two filter methods work only on in-memory lists and make no database calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 金融機関情報のメソッド用業務オブジェクト
    /// </summary>
    class BCBankInformationMethodContext : BCMasterMethodContext
    {
        /// <summary>
        /// Hides the base Target behind a typed view. The getter casts, so a base Target of another
        /// type throws InvalidCastException, while a null Target comes back as null.
        /// </summary>
        public new BEBankInformation Target
        {
            get { return (BEBankInformation)base.Target; }
            set { base.Target = value; }
        }

        /// <summary>
        /// The same typed view over the base Source, which Retrieve fills and
        /// ExceptionConstraintCodeBankAndBranch compares against Target.
        /// </summary>
        public new BEBankInformation Source
        {
            get { return (BEBankInformation)base.Source; }
            set { base.Source = value; }
        }

        /// <summary>
        /// DA（金融機関　）
        /// </summary>
        private DABank m_DataAccessBank = DAFactory.Instance.CreateDABank();

        /// <summary>
        /// DA（支店）
        /// </summary>
        private DABankBranch m_DataAccessBranch = DAFactory.Instance.CreateDABankBranch();

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCBankInformationMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">業務結果</param>
        public BCBankInformationMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region ミューテータ

        /// <summary>
        /// マスタ名
        /// </summary>
        public override string MasterName
        {
            get { return "金融機関"; }
        }

        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            get { return "Bank"; }
        }
        #endregion

        #region WF呼出メソッド

        /// <summary>
        /// 検索します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用フラグ</param>
        /// <returns>成否</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // A fresh object is built and assigned to Source only at the end, after every lookup
            // has succeeded, so any false return leaves Source as it was.
            BEBankInformation beBankInformation = new BEBankInformation();

            // 金融機関の検索
            BEBankCondition bankCondition = new BEBankCondition { Id = id };
            List<BEBank> beBankList = m_DataAccessBank.Select(bankCondition, forUpdate);

            // Exactly one row must match the id. Zero rows and several rows both return false
            // before the branch lookup runs.
            if (beBankList.Count == 1)
            {
                beBankInformation.Bank = beBankList[0];
            }
            else
            {
                return false;
            }

            // 支店の検索 // Idが0以外の場合
            if (this.Target.BankBranch.Id != 0)
            {
                // The branch lookup uses the Id already in Target.BankBranch, not the id argument,
                // so Target and its BankBranch must be set before the call. An Id of 0 skips the
                // lookup and leaves BankBranch as BEBankInformation creates it.
                BEBankBranchCondition bankBranchCondition = new BEBankBranchCondition { Id = this.Target.BankBranch.Id };
                // forUpdate is passed to both selects, so the branch row is read the same way as
                // the bank row. As with the bank, anything other than exactly one row returns
                // false.
                List<BEBankBranch> beBankBranchList = m_DataAccessBranch.Select(bankBranchCondition, forUpdate);
                if (beBankBranchList.Count == 1)
                {
                    beBankInformation.BankBranch = beBankBranchList[0];
                }
                else
                {
                    // 指定の金融機関、支店情報抽出ができなかった場合
                    return false;
                }
            }

            this.Source = beBankInformation;

            return true;
        }
        
        /// <summary>
        /// 検索ヘルパーメソッドを実行します。
        /// </summary>
        /// <param name="forUpdate">更新用フラグ</param>
        /// <returns>成否</returns>
        /// <remarks>
        /// RetrieveHelper()はprotectedメソッドであり、外部からアクセスできないため、旧バージョンとの互換のために金融機関情報のパブリック版ヘルパーメソッドを作成。
        /// </remarks>
        public bool RetrieveHelperMethod(bool forUpdate)
        {
            // Passes forUpdate unchanged to the protected base RetrieveHelper.
            // ExceptionConstraintCodeBankAndBranch calls this with true when Source is still null.
            return this.RetrieveHelper(forUpdate);
        }

        /// <summary>
        /// ロックされているか？
        /// </summary>
        /// <param name="lockName">ロック名</param>
        /// <param name="targetId">対象ID</param>
        /// <returns>ロックされているか否か</returns>
        public bool IsCallerLocking(string lockName, int targetId)
        {
            // 排他情報作成
            BEExclusiveRecord record = new BEExclusiveRecord();
            // Any status other than Completed from the lock check is reported as not locked.
            bool isLocking = false;
            // The name and the target id together identify which lock entry the exclusive-record
            // check looks at.
            record.Name = lockName;
            record.TargetId = targetId;
            // 対象レコードのロック状態を確認する
            BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(record, true);
            if (result.Status == BusinessStatus.Completed)
            {
                // ロックされているかのフラグ
                isLocking = result.BusinessValue;
            }
            return isLocking;
        }

        /// <summary>
        /// 入力した内容をデータベースに登録します。
        /// 支店情報はこの口座から引かれている支店が無いので、支店はInsertしない
        /// </summary>
        public void CreateBank()
        {
            // 金融機関情報を登録
            this.Target.Bank = m_DataAccessBank.Insert(this.Target.Bank);
        }

        /// <summary>
        /// 登録した内容をデータベースで変更します。
        /// </summary>
        public void ModifyBank()
        {
            // 金融機関情報を更新
            int updateCount = 0;
            // Only the returned bank replaces Target.Bank. The update count is written to a local
            // variable and not read again.
            this.Target.Bank = m_DataAccessBank.Update(this.Target.Bank, out updateCount);
        }

        /// <summary>
        /// 入力した内容をデータベースに登録します。
        /// 金融機関はこの口座から引かれているデータが無いので、金融機関はInsertしない
        /// </summary>
        /// <returns>金融機関情報</returns>
        public BEBankInformation CreateBranch()
        {
            // 支店情報を登録
            this.Target.BankBranch.BankId = this.Target.Bank.Id;
            // BankId is copied from Target.Bank first so that the inserted branch refers to its
            // bank. The returned branch replaces Target.BankBranch, and the whole Target goes back
            // to the caller.
            this.Target.BankBranch = m_DataAccessBranch.Insert(this.Target.BankBranch);
            return this.Target;
        }

        /// <summary>
        /// 一括登録します。
        /// </summary>
        /// <param name="beBankList">登録する金融機関リスト</param>
        /// <returns>登録した金融機関リスト</returns>
        public List<BEBank> BatchCreateBank(List<BEBank> beBankList)
        {
            // Passes the list straight to DABank.BatchInsert and returns that method's list. No
            // check is made here.
            return m_DataAccessBank.BatchInsert(beBankList);
        }

        /// <summary>
        /// 一括変更します。
        /// </summary>
        /// <param name="beBankList">変更する金融機関リスト</param>
        /// <returns>変更した金融機関リスト</returns>
        public List<BEBank> BatchModifyBank(List<BEBank> beBankList)
        {
            // Passes the list straight to DABank.BatchUpdate and returns that method's list.
            return m_DataAccessBank.BatchUpdate(beBankList);
        }

        /// <summary>
        /// 一括登録します。
        /// </summary>
        /// <param name="beBankBranchList">登録する支店リスト</param>
        /// <returns>登録した支店リスト</returns>
        public List<BEBankBranch> BatchCreateBranch(List<BEBankBranch> beBankBranchList)
        {
            // Passes the list straight to DABankBranch.BatchInsert. Unlike CreateBranch, BankId is
            // not filled in here, so each branch must already carry it.
            return m_DataAccessBranch.BatchInsert(beBankBranchList);
        }

        /// <summary>
        /// 入力した内容をデータベースで変更します。
        /// </summary>
        /// <returns>金融機関情報</returns>
        public BEBankInformation Modify()
        {
            // 金融機関情報を更新
            int updateCount = 0;
            // The bank is updated before the branch. Each returned entity replaces its part of
            // Target, and neither update count is checked.
            this.Target.Bank = m_DataAccessBank.Update(this.Target.Bank, out updateCount);

            // 支店情報を更新
            updateCount = 0;
            this.Target.BankBranch = m_DataAccessBranch.Update(this.Target.BankBranch, out updateCount);
            return this.Target;
        }

        /// <summary>
        /// 削除可能性のチェックを行い、可能な場合は選択データを削除
        /// </summary>
        ///<returns>処理の成否</returns>
        public bool Erase()
        {
            // 対象の支店を削除
            m_DataAccessBranch.Delete(this.Target.BankBranch);

            // 支店がまだ存在する場合は金融機関を削除しない
            if (ExistBranckForTargetBankId(this.Target.Bank.Id))
            {
                // At this point the branch has already been deleted. False only means that the
                // bank was kept because branches with its Id still exist.
                return false;
            }

            // 対象の金融機関を削除
            m_DataAccessBank.Delete(this.Target.Bank);

            // True means that both the branch and its bank were deleted.
            return true;
        }
        /// <summary>
        /// 指定の銀行が支店を持っているか
        /// </summary>
        /// <param name="bankId">金融機関ID</param>
        /// <returns>支店を持っているか否か</returns>
        private bool ExistBranckForTargetBankId(int bankId)
        {
            // 銀行IDで支店を検索
            BEBankBranchCondition condition = new BEBankBranchCondition { BankId = bankId, BankIdOperator = WhereQueryOperator.Equal };
            // Counts branches whose BankId equals the given id. A count of 1 or more, for example
            // a single remaining branch, gives true.
            int branchCount = m_DataAccessBranch.SelectCount(condition);
            if (0 < branchCount)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 指定された金融機関コードで、銀行一致する銀行を取得
        /// </summary>
        /// <param name="bankCode">金融機関コード</param>
        /// <returns>取得した銀行</returns>
        public BEBank GetBankFromDatabase(string bankCode)
        {
            // 金融機関情報を検索
            BEBankCondition bankCondition = new BEBankCondition { Code = bankCode, CodeOperator = WhereQueryOperator.Equal };
            // Reads with forUpdate set to true. When several banks share the code, only the first
            // row returned is used.
            List<BEBank> beBankList = m_DataAccessBank.Select(bankCondition, true);

            // 指定の金融機関情報抽出ができた場合は、検索した金融機関を返す
            if (0 < beBankList.Count)
            {
                return beBankList[0];
            }
            else
            {
                // No bank with that code gives null, so callers must check the result before using
                // it.
                return null;
            }
        }

        /// <summary>
        /// 金融機関情報(不正な値を除いた)を取得
        /// </summary>
        /// <param name="beBankInformationList">金融機関情報リスト</param>
        /// <returns>金融機関情報(不正な値を除いた)リスト</returns>
        public List<BEBankInformation> FilterBankInformation(List<BEBankInformation> beBankInformationList)
        {
            // グループ化して重複している金融機関情報を取得
            var duplicateBankInformationList =
                from beBankInformation in beBankInformationList
                group beBankInformation by new { BankCode = beBankInformation.Bank.Code, BranchCode = beBankInformation.BankBranch.Code } into g
                select new { g.Key.BankCode, g.Key.BranchCode };

            // Groups come out in the order in which each key first appears, and First picks the
            // earliest list entry with that key. The first occurrence of each bank/branch code
            // pair is therefore kept, in the original order: [A/001, A/002, A/001] gives [the
            // first A/001, A/002].
            List<BEBankInformation> findBankInformationList = new List<BEBankInformation>();
            // Equals is called on the codes, so every entry needs a non-null Bank.Code and
            // BankBranch.Code. An empty list gives an empty result.
            foreach (var group in duplicateBankInformationList)
            {
                // 重複していない金融機関情報のみを取得
                var result = beBankInformationList.First(pred => pred.Bank.Code.Equals(group.BankCode) && pred.BankBranch.Code.Equals(group.BranchCode));

                if (result != null)
                {
                    findBankInformationList.Add(result);
                }
            }

            return findBankInformationList;
        }

        /// <summary>
        /// 金融機関(不正な値を除いた)を取得
        /// </summary>
        /// <param name="beBankInformationList">金融機関情報リスト</param>
        /// <returns>金融機関(不正な値を除いた)リスト</returns>
        public List<BEBank> FilterBank(List<BEBankInformation> beBankInformationList)
        {
            // グループ化して重複している銀行を取得
            var duplicateBankInformationList =
                from beBankInformation in beBankInformationList
                group beBankInformation by new { BankCode = beBankInformation.Bank.Code } into g
                select new { g.Key.BankCode };

            // Follows the same first-wins rule, keyed on the bank code alone, and returns only the
            // Bank part: [A/001, A/002, B/001] gives the bank of the first A entry and then B.
            List<BEBank> beBankList = new List<BEBank>();
            foreach (var group in duplicateBankInformationList)
            {
                // 重複していない銀行のみを取得
                var result = beBankInformationList.First(pred => pred.Bank.Code.Equals(group.BankCode));

                if (result != null)
                {
                    beBankList.Add(result.Bank);
                }
            }

            return beBankList;
        }
        #endregion
    }
}
