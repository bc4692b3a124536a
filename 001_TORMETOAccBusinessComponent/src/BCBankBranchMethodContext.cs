/*
 * Holds the per-call state for bank branch master operations. Target, Source and Condition are
 * typed as branch entities over the base properties, and a single branch data access object serves
 * Retrieve, Find and GetCount.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 銀行支店の処理を記述したメソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// BCBankBranchの共通処理として使われるメソッドコンテキストについては、
    /// ここに記述した方がよいかもしれません。
    /// </remarks>
    class BCBankBranchMethodContext : BCMasterMethodContext
    {
        /// <summary>
        /// 登録・更新・削除処理の対象となる情報を取得・設定する
        /// </summary>
        public new BEBankBranch Target
        {
            get
            {
                // The casts assume the base properties hold branch entities. Any other type throws
                // InvalidCastException on read.
                return (BEBankBranch)base.Target;
            }
            set
            {
                base.Target = value;
            }
        }

        /// <summary>
        /// 復元処理の内容を取得・設定する
        /// </summary>
        public new BEBankBranch Source
        {
            get
            {
                return (BEBankBranch)base.Source;
            }
            set
            {
                base.Source = value;
            }
        }

        /// <summary>
        /// UIからの指定条件情報
        /// </summary>
        public new BEBankBranchCondition Condition
        {
            get
            {
                return (BEBankBranchCondition)base.Condition;
            }
            set
            {
                base.Condition = value;
            }
        }

        /// <summary>
        /// データアクセスを保持します
        /// </summary>
        private DABankBranch m_DataAccess = DAFactory.Instance.CreateDABankBranch();

        #region コンストラクタ
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCBankBranchMethodContext()
        {
        }

        /// <summary>
        /// 業務演算結果を引数にして、
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">業務演算結果</param>
        public BCBankBranchMethodContext(BusinessResult result)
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
                return "銀行支店";
            }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get
            {
                return "BankBranch";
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
            // Only Id is set, so the select targets the primary key. forUpdate is passed straight
            // through, and no collation is used, unlike in the account context.
            BEBankBranchCondition condForId = new BEBankBranchCondition { Id = id };
            List<BEBankBranch> findLst = this.m_DataAccess.Select(condForId, forUpdate);
            // Source is set only when exactly one row comes back. Zero rows or several rows leave
            // it as it was.
            if (findLst.Count == 1)
            {
                this.Source = findLst[0];
            }
            // Success is judged by Source, so a Source set earlier on this context returns true
            // even if nothing matched this time.
            return this.Source != null;
        }
        #endregion

        #region BCド関数実装
        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public List<BEBankBranch> Find()
        {
            // Reads with the caller's Condition and forUpdate false, and returns every matching
            // branch.
            return this.m_DataAccess.Select(this.Condition, false);
        }

        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public int GetCount()
        {
            // Counts with the same Condition that Find uses, so the count and the search apply the
            // same filter.
            return this.m_DataAccess.SelectCount(this.Condition);
        }
        #endregion
    }
}
