/*
 * Context for approving input slips. SatisfiesConstraints checks nothing and returns the current
 * BusinessResult cast to TResult. RetrieveMaster loads what approval needs in a fixed order:
 * XComp, CommonBu, the area-user list and the log-on area user.
 */
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票の承認処理をまとめたコンテキスト。
    /// </summary>
    internal class BCJournalMethodContextInputSlipApprove : BCJournalMethodContextInputSlipBase
    {
        #region "コンストラクタ"

        #region 基底クラスのコンストラクタと同じものを定義しています

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextInputSlipApprove() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextInputSlipApprove(BusinessResult result) : base(result) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextInputSlipApprove(BusinessResult result, JournalMasterContainer masterContainer) : base(result, masterContainer) { }

        #endregion

        #endregion

        #region "オーバーライドメンバ関数"

        /// <summary>
        /// 制約条件充足
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // No constraint list is checked here; the cast throws InvalidCastException if the
            // current BusinessResult cannot be cast to TResult.
            return (TResult)BusinessResult;
        }

        #endregion

        #region "メンバー関数"

        /// <summary>
        /// 予想以上にたくさんとるので事前にとっておいた　　コレはリポジトリとっておきというかデータベース的な取得 発行じゃない
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMaster()
        {
            //キャッシュとっておきチェック必要なものに変更
            if(XComp == null && !RetrieveXComp()) { return false; }
            // Each item is fetched only while its value is null, so anything already loaded is
            // reused; a false from any Retrieve call returns false at once and the later items
            // stay unloaded.
            if (CommonBu == null && !RetrieveCommonBu()) { return false; }
            if (AreaUserList == null && !RetrieveAreaUser()) { return false; }
            // The log-on area user is fetched last, with argument true.
            if (LogOnAreaUser == null && !RetrieveLogOnAreaUser(true)) { return false; }

            // Reached only when every item was already present or its Retrieve call returned true.
            return true;
        }
        #endregion
    }
}
