/*
 * Abstract base for journal header searches: subclasses supply only ExecuteFind, and this class
 * gives the steps shared around it. SatisfiesConstraints runs the inherited constraint check, and
 * AdjustConditionValue normalizes the search condition in place. Both of them, and every subclass
 * query, reach the condition through HeaderCondition, so they all share one object, and
 * adjustments made before ExecuteFind are seen by the query.
 */
using System.Collections.Generic;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 伝票ヘッダー取得のメソッド呼び分けシステム基底クラス
    /// </summary>
    internal abstract class BCJournalMethodContextFindHeaderBase : BCJournalMethodContextBase
    {
        #region Constructor

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BCJournalMethodContextFindHeaderBase() : base() { }

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        /// <param name="result">返値</param>
        public BCJournalMethodContextFindHeaderBase(BusinessEntityResult<List<BEJournalHeader>> result) : base(result) { }

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        /// <param name="result">返値</param>
        public BCJournalMethodContextFindHeaderBase(BusinessEntityResult<List<BEJournalHeader>> result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion

        #region 抽象メソッド

        /// <summary>
        /// 伝票ヘッダーリストを検索する
        /// </summary>
        /// <returns></returns>
        public abstract List<BEJournalHeader> ExecuteFind();

        #endregion

        #region 制約条件のチェック

        /// <summary>
        /// ビジネスエンティティが制約条件を満たしているかを確認します
        /// </summary>
        public BusinessEntityResult<List<BEJournalHeader>> SatisfiesConstraints()
        {
            // A new ExceptionConstraintConditionSpec is made per call, and the type argument sets
            // the returned result's type to the header-list result.
            return base.CheckConstraint<BusinessEntityResult<List<BEJournalHeader>>>(new ExceptionConstraintConditionSpec());
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Reinterprets the base context's Condition as a header condition; it is null when
        /// Condition is null.
        /// </summary>
        protected BEJournalHeaderCondition HeaderCondition
        {
            // This is an explicit cast, so a non-null Condition of any other type throws
            // InvalidCastException here.
            get { return (BEJournalHeaderCondition)base.Condition; }
        }

        #endregion

        #region 検索条件値のAdjust


        /// <summary>
        /// 検索条件値を調整する
        /// </summary>
        public void AdjustConditionValue()
        {
            // With no condition set, the method does nothing and avoids a NullReferenceException.
            if (this.HeaderCondition != null)
            {
                // Dates are adjusted first, so the From/To step on the next line works on the
                // already adjusted values.
                this.HeaderCondition.AdjustConditionDateTime();     // 日付のAdjust
                this.HeaderCondition.AdjastFromTo();                // From To のAdjust
            }
        }

        #endregion
    }
}
