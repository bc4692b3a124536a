using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 期首残を操作する業務コンポーネントが派生するIoC用interface
    /// </summary>
    public interface IBCBeginningBalance
    {


        /// <summary>
        /// 期首残を修正する
        /// </summary>
        /// <param name="beBeginningBalance">期首残ビジネスエンティティ</param>
        BusinessEntityResult<BEBeginningBalance> Modify(BEBeginningBalance beBeginningBalance);

        /// <summary>
        /// 期首残を一括保存する
        /// </summary>
        /// <param name="beBeginningBalanceList">期首残ビジネスエンティティリスト</param>
        /// <param name="continueInError">異常終了したときに処理を継続するかどうか</param>
        BEBeginningBalanceResultList BatchModify(List<BEBeginningBalance> beBeginningBalanceList, bool continueInError);

        /// <summary>
        /// 期首残情報を取得する（非アプリケーションフレームワーク用）
        /// </summary>
        /// <param name="beCondition">期首残条件ビジネスエンティティ</param>
        /// <param name="forUpdate">更新かどうか</param>
        BIBeginningBalanceWithOtherLockResult Get(BEBeginningBalanceCondition beCondition, bool forUpdate);

        /// <summary>
        /// 期首残情報（科目・補助付き）を取得し、表示情報を計算して返します。（開始期首残登録用）
        /// </summary>
        /// <param name="beCondition">期首残条件ビジネスエンティティ</param>
        /// <param name="forUpdate">更新かどうか</param>
        BusinessEntityWithLockResult<List<BEBeginningBalanceReport>> GetBalanceList(BEBeginningBalanceCondition beCondition, bool forUpdate);

        /// <summary>
        /// 科目補助対応リストを取得します。（開始期首残登録用）
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="foreignCurrencyId">外貨ID</param>
        /// <param name="fcManage">外貨管理か？</param>
        BusinessEntityResult<List<BEBeginningBalanceKmkZan>> GetKmkHojoList(int buId, int foreignCurrencyId, bool fcManage);

        /// <summary>
        /// 一括作成を行う
        /// </summary>
        /// <param name="beComp">会社ビジネスエンティティ</param>
        /// <param name="beBeginningBalanceList">期首残ビジネスエンティティリスト</param>
        BusinessResult BatchCreate(BEComp beComp, List<BEBeginningBalance> beBeginningBalanceList);

        /// <summary>
        /// 補助科目の期首残を検索する
        /// </summary>
        /// <param name="excludeHsId">除外補助ID</param>
        /// <param name="updateTime">更新時刻</param>
        BusinessEntityResult<List<BEBeginningBalance>> FindHs(int excludeHsId, System.DateTime updateTime);

    }

    /// <summary>
    /// 期首残を操作する業務コンポーネントが派生するinterface。<br />
    /// applyPreviousMonthFinalize に依存する処理は内部実装とする。
    /// </summary>
    internal interface IBCBeginningBalanceInternal : IBCBeginningBalance
    {

        /// <summary>
        /// 期首残情報を削除する（入力消去設定等の内部処理で使用）
        /// </summary>
        /// <param name="type">期首残区分</param>
        /// <param name="buId">部門ID</param>
        AccBusinessResult BatchErase_Internal(BeginningBalanceType type, int buId);

        /// <summary>
        /// 期首残情報を取得する（期首シミレーション処理用）
        /// </summary>
        /// <param name="beCondition">期首残条件ビジネスエンティティ</param>
        /// <param name="forUpdate">更新かどうか</param>
        BIBeginningBalanceTransferResult CalcTransferSimulation_Internal(BEBeginningBalanceTransferCondition beCondition, bool forUpdate);

        /// <summary>
        /// 期首計算を実行する
        /// </summary>
        /// <param name="beCondition">期首残条件ビジネスエンティティ</param>
        BusinessResult ExecuteTransfer_Internal(BEBeginningBalanceTransferCondition beCondition);

    }

}
