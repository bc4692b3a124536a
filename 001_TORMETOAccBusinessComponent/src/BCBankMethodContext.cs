/*
 * Holds the per-call state for the bank master. Target, Source and Condition are typed as bank
 * entities over the base properties, and a single bank data access object serves Retrieve, Find,
 * GetCount and SyncCache.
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
    /// 金融機関の処理を記述したメソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// BCBankの共通処理として使われるメソッドコンテキストについては、
    /// ここに記述した方がよいかもしれません。
    /// </remarks>
    class BCBankMethodContext : BCMasterMethodContext
    {
        /// <summary>
        /// 登録・更新・削除処理の対象となる情報を取得・設定する
        /// </summary>
        public new BEBank Target
        {
            get
            {
                // The casts assume the base properties hold bank entities. Any other type throws
                // InvalidCastException on read.
                return (BEBank)base.Target;
            }
            set
            {
                base.Target = value;
            }
        }

        /// <summary>
        /// 復元処理の内容を取得・設定する
        /// </summary>
        public new BEBank Source
        {
            get
            {
                return (BEBank)base.Source;
            }
            set
            {
                base.Source = value;
            }
        }

        /// <summary>
        /// UIからの指定条件情報
        /// </summary>
        public new BEBankCondition Condition
        {
            get
            {
                return (BEBankCondition)base.Condition;
            }
            set
            {
                base.Condition = value;
            }
        }

        /// <summary>
        /// データアクセスを保持します
        /// </summary>
        private DABank m_DataAccess = DAFactory.Instance.CreateDABank();

        #region コンストラクタ
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCBankMethodContext()
        {
        }

        /// <summary>
        /// 業務演算結果を引数にして、
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">業務演算結果</param>
        public BCBankMethodContext(BusinessResult result)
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
                return "金融機関";
            }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get
            {
                return "Bank";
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
            // The lookup is by primary key only, with forUpdate passed through, and no collation
            // is used here.
            BEBankCondition condForId = new BEBankCondition { Id = id };
            List<BEBank> findLst = this.m_DataAccess.Select(condForId, forUpdate);
            // Source changes only when exactly one row matches. Zero rows or several rows leave it
            // as it was.
            if (findLst.Count == 1)
            {
                this.Source = findLst[0];
            }
            // Returns true whenever Source is non-null, including a Source that was set before
            // this call.
            return this.Source != null;
        }
        #endregion

        #region BCド関数実装
        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public List<BEBank> Find()
        {
            // A plain read with the caller's Condition and forUpdate false.
            return this.m_DataAccess.Select(this.Condition, false);
        } 
      
        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public int GetCount()
        {
            // Counts with the same Condition as Find, so the count matches what Find would return.
            return this.m_DataAccess.SelectCount(this.Condition);
        } 
        #endregion

        #region BCオリジナル関数実装
        /// <summary>
        /// 同期
        /// </summary>
        public int SyncCache()
        {
            // Returns the integer from the data access layer unchanged.
            return this.m_DataAccess.SyncCache();
        }
        #endregion
    }
}
