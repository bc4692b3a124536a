/*
 * Runs the journal header search for this context by passing the header condition to the
 * data-access journal object's SelectHeader and returning its list as is. The constructors only
 * forward the result holder and the optional master container to the base class. ExecuteFind
 * neither adjusts nor checks the condition itself, so a caller that needs those steps must call
 * AdjustConditionValue and SatisfiesConstraints from the base first.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 伝票リストのヘッダーのメソッド呼び分けシステムを扱うクラス
    /// </summary>
    /// <remarks>
    /// 【使用クラス】
    /// BCJournalメソッドのコンテキスト
    /// </remarks>
    internal class BCJournalMethodContextFindHeader : BCJournalMethodContextFindHeaderBase
    {
        #region Constructor

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BCJournalMethodContextFindHeader() : base() { }

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        /// <param name="result">返値</param>
        public BCJournalMethodContextFindHeader(BusinessEntityResult<List<BEJournalHeader>> result) : base(result) { }

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        /// <param name="result">返値</param>
        public BCJournalMethodContextFindHeader(BusinessEntityResult<List<BEJournalHeader>> result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion


        #region 抽象メソッドの実装

        /// <summary>
        /// 伝票ヘッダーリストを検索する
        /// </summary>
        /// <returns></returns>
        public override List<BEJournalHeader> ExecuteFind()
        {
            // The factory singleton builds a new data-access object on each call, and the literal
            // false is passed as SelectHeader's second argument; if the context's Condition holds
            // some other type, the cast in HeaderCondition throws InvalidCastException before the
            // query runs.
            return DAFactory.Instance.CreateDAJournal().SelectHeader(this.HeaderCondition, false);
        }
        #endregion
    }
}
