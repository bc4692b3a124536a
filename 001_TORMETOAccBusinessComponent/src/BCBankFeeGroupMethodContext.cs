/*
 * Holds the per-call state for fee group operations, with the whole list of fee groups as Targets
 * instead of a single target and a condition for searching. Find searches through the fee group
 * data access object. Modify replaces the table contents with the de-duplicated Targets, and
 * SyncCache forwards to the data access layer. A private comparer treats entries that share both
 * BankCode and FeeGroupCode as duplicates.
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
    /// 手数料グループの処理を記述したメソッドコンテキストクラスです。
    /// </summary>
    /// <remarks>
    /// BCBankFeeGroupの共通処理として使われるメソッドコンテキストについては、
    /// ここに記述した方がよいかもしれません。
    /// </remarks>
    class BCBankFeeGroupMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEBankFeeGroup>
    {
        /// <summary>
        /// 登録処理の対象となる情報を取得する
        /// </summary>
        public List<BEBankFeeGroup> Targets { get; set; }

        /// <summary>
        /// UIからの指定条件情報
        /// </summary>
        public new BEBankFeeGroupCondition Condition
        {
            get
            {
                // The cast assumes the base Condition holds a BEBankFeeGroupCondition. Any other
                // type throws InvalidCastException on read.
                return (BEBankFeeGroupCondition)base.Condition;
            }
            set
            {
                base.Condition = value;
            }
        }

        /// <summary>
        /// データアクセスを保持します
        /// </summary>
        private DABankFeeGroup m_DataAccess = DAFactory.Instance.CreateDABankFeeGroup();

        #region コンストラクタ
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCBankFeeGroupMethodContext()
        {
        }

        /// <summary>
        /// 業務演算結果を引数にして、
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">業務演算結果</param>
        public BCBankFeeGroupMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region プロパティオーバーライド

        /// <summary>
        /// エンティティ名称を取得します。
        /// </summary>
        public override string EntityName
        {
            get
            {
                // The entity name is the same text that BCBankFeeGroup uses as its business name,
                // Info.
                return BCBankFeeGroup.Info;
            }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get
            {
                return "BankFeeGroup";
            }
        }

        #endregion

        #region BCド関数実装

        /// <summary>
        /// 対象となるデータを取得する
        /// </summary>
        public List<BEBankFeeGroup> Find()
        {
            // A plain read with the caller's condition and forUpdate false.
            return m_DataAccess.Select(this.Condition, false);
        }

        #endregion

        #region BCオリジナル関数実装

        /// <summary>
        /// 更新
        /// </summary>
        public List<BEBankFeeGroup> Modify()
        {
            // Collects the entities that Insert returns, in insertion order, rather than the input
            // objects.
            List<BEBankFeeGroup> resultList = new List<BEBankFeeGroup>();

            // Every existing row is deleted first, so any fee group missing from Targets is gone
            // afterwards. Targets must not be null when this runs.
            m_DataAccess.DeleteAll();   //全削除
            //重複を除いて、以下を登録する。
            foreach (BEBankFeeGroup beBankFeeGroup in this.Targets.Distinct(new BEBankFeeGroupEqualComparer()))
            {
                // Distinct keeps the first entry of each BankCode/FeeGroupCode pair in list order.
                // For example, for (A,1),(A,1),(B,1) only (A,1) and (B,1) are inserted.
                BEBankFeeGroup resultBE = m_DataAccess.Insert(beBankFeeGroup);
                resultList.Add(resultBE);
            }

            return resultList;
        }

        /// <summary>
        /// 同期
        /// </summary>
        public int SyncCache()
        {
            // Returns the integer from the data access layer unchanged.
            return m_DataAccess.SyncCache();
        }

        #endregion

        #region BankFeeGroup内部使用クラス

        /// <summary>
        /// 手数料グループクラスの同一性判定クラス
        /// </summary>
        private class BEBankFeeGroupEqualComparer : IEqualityComparer<BEBankFeeGroup>
        {
            #region IEqualityComparer<BEBankFeeGroup> メンバ

            /// <summary>
            /// 指定するオブジェクトが等しいかどうかを判断します。
            /// </summary>
            /// <param name="x">比較する最初の型 BEBankFeeGroup のオブジェクト。</param>
            /// <param name="y">比較する２番目の型 BEBankFeeGroup のオブジェクト。</param>
            /// <returns>
            /// 指定した BEBankFeeGroup オブジェクトが等しい場合は true。それ以外の場合は false。
            /// </returns>
            public bool Equals(BEBankFeeGroup x, BEBankFeeGroup y)
            {
                // Two entries are equal only when both codes match. Other fields may differ, and
                // the later entry is the one dropped.
                return x.BankCode == y.BankCode
                    && x.FeeGroupCode == y.FeeGroupCode;
            }

            /// <summary>
            /// 指定したオブジェクトのハッシュ コードを返します。
            /// </summary>
            /// <param name="obj">ハッシュ コードが返される Object。</param>
            /// <returns>指定した Object のハッシュ コード。</returns>
            public int GetHashCode(BEBankFeeGroup obj)
            {
                // XOR of the two code hashes agrees with Equals: equal entries have equal codes
                // and therefore equal hashes.
                return obj.FeeGroupCode.GetHashCode()
                    ^ obj.BankCode.GetHashCode();
            }

            #endregion
        }

        #endregion
    }
}
