/*
 * Journal header search that takes the same steps as its sibling header context, but whose
 * ExecuteFind calls the data-access object's SelectHeaderOriginal instead. It passes only the
 * header condition, with no extra flag. The constructors only forward the result holder and the
 * optional master container to the shared base class.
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
    internal class BCJournalMethodContextFindHeaderOriginal : BCJournalMethodContextFindHeaderBase
    {
        #region Constructor

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BCJournalMethodContextFindHeaderOriginal() : base() { }

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        /// <param name="result">返値</param>
        public BCJournalMethodContextFindHeaderOriginal(BusinessEntityResult<List<BEJournalHeader>> result) : base(result) { }

        /// <summary>
        /// 初期化コンストラクタ
        /// </summary>
        /// <param name="result">返値</param>
        public BCJournalMethodContextFindHeaderOriginal(BusinessEntityResult<List<BEJournalHeader>> result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion


        #region 抽象メソッドの実装

        /// <summary>
        /// 伝票ヘッダーリストを検索する
        /// </summary>
        /// <returns></returns>
        public override List<BEJournalHeader> ExecuteFind()
        {
            // A new data-access object is made per call; the condition is not adjusted here, so
            // AdjustConditionValue must run first when normalized dates and ranges are needed.
            return DAFactory.Instance.CreateDAJournal().SelectHeaderOriginal(this.HeaderCondition); // 訂正仕訳をひく
        }
        #endregion
    }
}
