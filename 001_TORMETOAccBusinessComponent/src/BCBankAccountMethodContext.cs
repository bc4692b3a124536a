/*
 * Holds the per-call state for bank account operations: the target, source and search condition
 * typed as bank account entities, and, for imports, the bank code, branch name and branch code
 * from the input together with the resolved bank and branch. Account rows are read and written
 * through one data access object, and the bank and branch tables through two more. During import,
 * GetBankInformation resolves the bank and branch first from the database and then from the bank
 * dictionary, and reports which records still have to be created; CreateBank, CreateBranch and
 * Create then insert them. The collation is fetched once per instance and passed to the account
 * selects in Retrieve, Find and FindAccountOriginal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 銀行口座の処理を記述したメソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// BCBankAccountの共通処理として使われるメソッドコンテキストについては、
    /// ここに記述した方がよいかもしれません。
    /// </remarks>
    class BCBankAccountMethodContext : BCMasterMethodContext
    {
        #region フィールド
        /// <summary>
        /// 照合順序のキャッシュ
        /// </summary>
        private DatabaseCollationType? m_Collation;
        #endregion

        #region プロパティ
        /// <summary>
        /// 照合順序を取得
        /// </summary>
        public DatabaseCollationType Collation
        {
            get
            {
                // A null cache means the collation has not been fetched yet. Once it is set, it is
                // reused for the life of this context, so only the first access reaches the
                // database manager.
                if (this.m_Collation == null)
                {
                    this.m_Collation = this.GetDatabaseCollationType();
                }
                return this.m_Collation.Value;
            }
        }

        /// <summary>
        /// 登録・更新・削除処理の対象となる情報を取得・設定する
        /// </summary>
        public new BEBankAccount Target
        {
            get
            {
                // The cast assumes that the base Target holds a BEBankAccount. Any other entity
                // type there throws InvalidCastException on read, and the same holds for Source
                // and Condition below.
                return (BEBankAccount)base.Target;
            }
            set
            {
                base.Target = value;
            }
        }

        /// <summary>
        /// 復元処理の内容を取得・設定する
        /// </summary>
        public new BEBankAccount Source
        {
            get
            {
                return (BEBankAccount)base.Source;
            }
            set
            {
                base.Source = value;
            }
        }

        /// <summary>
        /// UIからの指定条件情報
        /// </summary>
        public new BEBankAccountCondition Condition
        {
            get
            {
                return (BEBankAccountCondition)base.Condition;
            }
            set
            {
                base.Condition = value;
            }
        }

        /// <summary>
        /// 銀行口座テーブルのアクセス
        /// </summary>
        private DABankAccount m_DataAccessAccount = DAFactory.Instance.CreateDABankAccount();
        /// <summary>
        /// 銀行テーブルのアクセス
        /// </summary>
        private DABank m_DataAccessBank = DAFactory.Instance.CreateDABank();
        /// <summary>
        /// 銀行支店テーブルのアクセス
        /// </summary>
        private DABankBranch m_DataAccessBranch = DAFactory.Instance.CreateDABankBranch();

        /// <summary>
        /// インポート時:取込データ.金融機関コード
        /// </summary>
        public string BankCode { get; set; }
        /// <summary>
        /// インポート時:取込データ.金融機関
        /// </summary>
        public BEBank Bank { get; set; }
        /// <summary>
        /// インポート時:取込データ.金融機関支店名
        /// </summary>
        public string BranchName { get; set; }
        /// <summary>
        /// インポート時:取込データ.金融機関支店コード
        /// </summary>
        public string BranchCode { get; set; }
        /// <summary>
        /// インポート時:取込データ.銀行支店
        /// </summary>
        public BEBankBranch BankBranch { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCBankAccountMethodContext()
        {
        }

        /// <summary>
        /// 業務演算結果を引数にして、
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">業務演算結果</param>
        public BCBankAccountMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region プロパティオーバーライド

        /// <summary>
        /// マスタ名称を取得します。
        /// </summary>
        /// <value>マスタ名称。</value>
        public override string MasterName
        {
            get
            {
                // The master name comes from the static BEBankAccount.MasterName rather than from
                // a literal.
                return BEBankAccount.MasterName;
            }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get
            {
                return "BankAccount";
            }
        }
        #endregion

        #region メソッドオーバーライド
        /// <summary>
        /// 指定IDに該当するデータを取得し、
        /// Sourceにセットし、取得に成功した場合はTrueを、取得できない場合はfalseを返す
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate"></param>
        /// <returns>主キーに該当するレコードの検索結果</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Only Id is set, so the account select is narrowed to the primary key. The cached
            // collation is passed along with the forUpdate flag.
            BEBankAccountCondition condForId = new BEBankAccountCondition { Id = id };
            List<BEBankAccount> findLst = this.m_DataAccessAccount.Select(condForId, forUpdate, this.Collation);
            // Source is assigned only when exactly one row comes back. Zero rows or several rows
            // leave it untouched.
            if (findLst.Count == 1)
            {
                this.Source = findLst[0];
            }
            // The result reflects Source rather than the query. A Source already set on this
            // context before the call also yields true, even when the lookup matched nothing.
            return this.Source != null;
        }
        #endregion

        #region BCオリジナル関数
        /// <summary>
        /// 銀行口座.銀行Idから金融機関を取得し場合は、
        /// Bankに格納し、取得に成功した場合はTrueを返す
        /// </summary>
        public bool RetrieveBankAndBranch()
        {
            // Without a Target there is no BankId or BankBranchId to resolve.
            if(this.Target == null)
            {
                return false;
            }
            // The && short-circuits. When the bank cannot be resolved, the branch lookup is
            // skipped, so BankBranch keeps whatever it held before.
            if(this.RetrieveBank(this.Target.BankId) && this.RetrieveBranch(this.Target.BankBranchId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定IDに該当するデータを取得し、
        /// Bankにセットし、取得に成功した場合はTrueを、取得できない場合はfalseを返す
        /// </summary>
        /// <param name="bankId"></param>
        /// <returns>主キーに該当するレコードの検索結果</returns>
        private bool RetrieveBank(int bankId)
        {
            // A Bank that is already populated, for example one set during import, counts as
            // success with no query, and its Id is not compared to bankId.
            if (this.Bank != null)
            {
                return true;
            }
            BEBankCondition condForId = new BEBankCondition { Id = bankId };
            // This is a plain read by primary key with forUpdate false. Only a single match is
            // accepted.
            List<BEBank> findLst = this.m_DataAccessBank.Select(condForId, false);
            if (findLst.Count == 1)
            {
                this.Bank = findLst[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定IDに該当するデータを取得し、
        /// BankBranchにセットし、取得に成功した場合はTrueを、取得できない場合はfalseを返す
        /// </summary>
        /// <param name="branchId"></param>
        /// <returns>主キーに該当するレコードの検索結果</returns>
        private bool RetrieveBranch(int branchId)
        {
            // This is the same short cut as in RetrieveBank: a BankBranch already present is kept
            // as it is, and branchId is not checked against it.
            if(this.BankBranch != null)
            {
                return true;
            }
            BEBankBranchCondition condForId = new BEBankBranchCondition { Id = branchId };
            List<BEBankBranch> findLst = this.m_DataAccessBranch.Select(condForId, false);
            if (findLst.Count == 1)
            {
                this.BankBranch = findLst[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// BankCodeを指定して辞書から検索する。金融機関が見つかった場合は、
        /// 金融機関を返す。なければnull。
        /// </summary>
        /// <param name="bankCode">取引先金融機関コード</param>
        /// <returns>金融機関</returns>
        private BEBank GetBankFromDictionary(string bankCode)
        {
            // 辞書が設定されていない場合、辞書検索しない
            if(!DictionaryTools.BankDictionary.ExistsDataSource())
            {
                // Null here means not found, so without a dictionary data source the caller is
                // left with database results only.
                return null;
            }

            DictionaryTools.BankDictionary dic = new DictionaryTools.BankDictionary();
            DictionaryTools.BankSearchResult result = dic.SearchBankByCode(bankCode);

            // An empty result means the code is unknown to the dictionary.
            if(result.Items.Count() == 0)
            {
                return null;
            }

            // When the code search returns several items, only the first one is used.
            DictionaryTools.BankItem bank = result.Items[0];
            // A new entity is built from the dictionary item. Its Id is not set here, so it is not
            // linked to any stored row until it is inserted.
            BEBank info = new BEBank()
            {
                Code = bank.Code,
                Name = bank.Name,
                Kana = bank.Kana
            };
            // 金融機関名を全角20、金融機関カナを全角15に調整
            info.Name = StringTool.GetStartSubString(info.Name, 20);
            info.Kana = StringTool.GetStartSubString(info.Kana, 15);
            return info;
        }

        /// <summary>
        /// bankCode、branchName、branchCodeを指定して辞書から検索して、
        /// 銀行支店を返す。業務上、bankCodeは必ず設定されるとしているので、
        /// branchNameかbranchCodeで絞り込む。
        /// 見つからない場合はnull。
        /// </summary>
        /// <param name="bankCode"></param>
        /// <param name="branchName"></param>
        /// <param name="branchCode"></param>
        /// <returns></returns>
        private BEBankBranch GetBranchFromDictionary(string bankCode, string branchName, string branchCode)
        {
            // 辞書が設定されていない場合、辞書検索しない
            if (!DictionaryTools.BankDictionary.ExistsDataSource())
            {
                return null;
            }

            DictionaryTools.BankDictionary dic = new DictionaryTools.BankDictionary();
            // The search uses only the bank code and the branch code. branchName is used further
            // down, and only to break ties.
            DictionaryTools.BankSearchResult result = dic.SearchBranchByCode(bankCode, branchCode);

            if(result.Items.Count() == 0)
            {
                return null;
            }

            BEBankBranch info = new BEBankBranch();


            // A single hit is taken as it is, even if its name differs from branchName.
            if(result.Items.Count() == 1)
            {
                DictionaryTools.BankItem branch = result.Items[0];
                info.Code = branch.Code;
                info.Name = branch.Name;
                info.Kana = branch.Kana;
            }
            else
            {
                // Several branches share the code, so each dictionary name longer than 24 (as
                // measured by StringTool.GetStringLength) is cut to 24 before it is compared with
                // branchName. This is the same limit applied to Name below. Example: with two
                // items, one whose name starts with branchName and runs past 24, and one with a
                // different name, only the first survives the filter.
                List<DictionaryTools.BankItem> sameNames = result.Items.Where(branch =>
                {
                    string bName = branch.Name;
                    if(24 < StringTool.GetStringLength(bName))
                    {
                        bName = StringTool.GetStartSubString(bName, 24);
                    }
                    return bName == branchName;
                }).ToList();
                
                // Exactly one name match is required. No match, or several equal names, leaves the
                // branch unresolved, and null is returned.
                if(sameNames.Count() == 1)
                {
                    DictionaryTools.BankItem branch = sameNames[0];
                    info.Code = branch.Code;
                    info.Name = branch.Name;
                    info.Kana = branch.Kana;
                }
                else
                {
                    return null;
                }
            }
            

            if(info == null)
            {
                return null;
            }
            // 支店名を全角24、支店カナを全角15に調整
            info.Name = StringTool.GetStartSubString(info.Name, 24);
            info.Kana = StringTool.GetStartSubString(info.Kana, 15);
            return info;
        }
        
        /// <summary>
        /// bankCodeを指定してデータベースから検索する。
        /// 金融機関が見つかった場合は、金融機関を返す。
        /// なければnull。
        /// </summary>
        /// <param name="bankCode">取引先金融機関コード</param>
        /// <returns>金融機関</returns>
        private BEBank GetBankFromDatabase(string bankCode)
        {
            // Code is matched with the Like operator rather than with equality, and the select is
            // issued with forUpdate true.
            BEBankCondition condition = new BEBankCondition()
            {
                Code = bankCode,
                CodeOperator = WhereQueryOperator.Like
            };
            List<BEBank> banks = this.m_DataAccessBank.Select(condition, true);

            // When several rows match, the first one returned is used.
            if(0 < banks.Count)
            {
                return banks[0];
            }
            return null;
        }

        /// <summary>
        /// bankId、branchName、branchCodeを指定してデータベースから検索して、
        /// 銀行支店を返す。業務上、bankCodeは必ず設定されるとしているので、
        /// branchNameかbranchCodeで絞り込む。
        /// 見つからない場合はnull。
        /// </summary>
        /// <param name="bankId"></param>
        /// <param name="branchName"></param>
        /// <param name="branchCode"></param>
        /// <returns></returns>
        private BEBankBranch GetBranchFromDatabase(int bankId, string branchName, string branchCode)
        {
            // The bank Id, the branch name and the branch code all go into the condition, and the
            // name is compared with Like.
            BEBankBranchCondition condition = new BEBankBranchCondition()
            {
                BankId = bankId,
                Name = branchName,
                Code = branchCode,
                NameOperator = WhereQueryOperator.Like
            };

            List<BEBankBranch> banks = this.m_DataAccessBranch.Select(condition);

            // Unlike the bank lookup, anything other than exactly one branch row yields null. An
            // ambiguous match therefore falls through to the dictionary in GetBankInformation.
            if (banks.Count == 1)
            {
                return banks[0];
            }
            return null;
        }
        
        /// <summary>
        /// 照合順序のデータを取得
        /// </summary>
        /// <returns></returns>
        private DatabaseCollationType GetDatabaseCollationType()
        {
            // The database name comes from the BPContext of the current call context, so the
            // collation is the one for the database this call works on.
            BPContext bpness = CallContextAccessor.GetBPContext();
            BusinessValueResult<DatabaseCollationType> ret = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpness.DatabaseName);
            return ret.BusinessValue;
        }
        
        /// <summary>
        /// 金融機関情報の取得結果
        /// </summary>
        internal enum GetBankInfoResult
        {
            /// <summary>新規に登録する必要なし</summary>
            None,
            /// <summary>金融機関と銀行支店が辞書に存在し、両方のレコードを生成して登録する必要がある</summary>
            BankAndBranch,
            /// <summary>銀行支店が辞書に存在し、レコードを生成して登録する必要がある</summary>
            Branch,
        }

        /// <summary>
        /// 取込データの金融機関・銀行支店をデータベースから検索し、
        /// 見つからないものは辞書から取得してinfoに設定する
        /// BankAndBranch：金融機関と銀行支店を辞書から取得した
        /// Branch：銀行支店を辞書から取得した
        /// None：上記以外
        /// </summary>
        /// <returns></returns>
        public GetBankInfoResult GetBankInformation(BEBankInformation info)
        {
            // The dictionary bank is looked up before the database check, but it is only used when
            // the database has no bank for BankCode.
            BEBank dicBank = this.GetBankFromDictionary(this.BankCode);
            BEBank sysBank = this.GetBankFromDatabase(this.BankCode);

            // A bank already in the database takes precedence over the dictionary. It is placed in
            // info even when no branch resolves.
            if (sysBank != null)
            {
                info.Bank = sysBank;
                BEBankBranch sysBranch = this.GetBranchFromDatabase(sysBank.Id, this.BranchName, this.BranchCode);
                // Both branch sources are queried up front, and the database row takes precedence
                // below.
                BEBankBranch dicBranch = this.GetBranchFromDictionary(this.BankCode, this.BranchName, this.BranchCode);
                if(sysBranch != null)
                {
                    info.BankBranch = sysBranch;
                    // Both records already exist, so nothing has to be created.
                    return GetBankInfoResult.None;
                }
                if (dicBranch != null)
                {
                    info.BankBranch = dicBranch;
                    // The bank exists but the branch came from the dictionary, so the caller must
                    // insert only the branch, under info.Bank.
                    return GetBankInfoResult.Branch;
                }
            }
            else if(dicBank != null)
            {
                info.Bank = dicBank;
                BEBankBranch dicBranch = this.GetBranchFromDictionary(this.BankCode, this.BranchName, this.BranchCode);
                if(dicBranch != null)
                {
                    info.BankBranch = dicBranch;
                    // Neither record is in the database. The caller must insert the bank first,
                    // and then the branch with that bank's Id.
                    return GetBankInfoResult.BankAndBranch;
                }
            }
            // This is reached when no bank resolves at all, or when a bank resolves without a
            // branch. In the second case info still carries Bank, so None does not mean that info
            // is empty.
            return GetBankInfoResult.None;
        }
        
        /// <summary>
        /// Bankを生成し、生成したBankデータを返す
        /// </summary>
        /// <returns></returns>
        public BEBank CreateBank(BEBank bank)
        {
            // Returns the entity that Insert gives back. The argument itself is not changed here.
            return this.m_DataAccessBank.Insert(bank);
        }

        /// <summary>
        /// Branchを生成し、生成したBranchデータを返す
        /// </summary>
        /// <returns></returns>
        public BEBankBranch CreateBranch(BEBank bank, BEBankBranch branch)
        {
            // The branch's BankId is overwritten from bank.Id, so the bank passed in must already
            // carry its stored Id.
            branch.BankId = bank.Id;
            return this.m_DataAccessBranch.Insert(branch);
        }

        /// <summary>
        /// 対象となるデータを生成する
        /// </summary>
        public BEBankAccount Create()
        {
            // Target is inserted as it is. Unlike in Modify and ChangeCode, Target is not replaced
            // by the returned entity.
            return this.m_DataAccessAccount.Insert(this.Target);
        }

        /// <summary>
        /// 対象となるデータを更新する
        /// </summary>
        public BEBankAccount Modify()
        {
            int recCount = 0;
            // Target is replaced by the entity that Update returns, and the affected-row count is
            // discarded.
            this.Target = this.m_DataAccessAccount.Update(this.Target, out recCount);
            return this.Target;
        }
        
        /// <summary>
        /// 対象となる銀行Idを持つ口座データのHsIDをクリアする
        /// </summary>
        public void BatchClearHsID(int hsID)
        {
             // hsID is passed through unchanged, and the data access layer decides which rows are
             // affected.
             this.m_DataAccessAccount.BatchClearHsID(hsID);
        }

        /// <summary>
        /// 対象となるデータを削除する
        /// </summary>
        public void Erase()
        {
            // The delete uses the current Target, and nothing is returned.
            this.m_DataAccessAccount.Delete(this.Target);
        }

        /// <summary>
        /// コード変更
        /// </summary>
        public BEBankAccount ChangeCode()
        {
            int recCount = 0;
            // This follows the same pattern as Modify: Target becomes the returned entity, and the
            // row count is dropped.
            this.Target = this.m_DataAccessAccount.ChangeCode(this.Target, out recCount);
            return this.Target;
            
        }

        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public List<BEBankAccount> Find()
        {
            // The select uses Condition, forUpdate false and the cached collation.
            return this.m_DataAccessAccount.Select(this.Condition, false, this.Collation);
        } 
      
        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public int GetCount()
        {
            // The count uses Condition alone, without the collation that Find passes.
            return this.m_DataAccessAccount.SelectCount(this.Condition);
        }

        /// <summary>
        /// 原本の銀行口座を取得する
        /// </summary>
        public List<BEBankAccount> FindAccountOriginal()
        {
            // This reads through SelectAccountOriginal with the same Condition and collation that
            // Find uses.
            return m_DataAccessAccount.SelectAccountOriginal(Condition, Collation);
        }
        #endregion
    }
}
