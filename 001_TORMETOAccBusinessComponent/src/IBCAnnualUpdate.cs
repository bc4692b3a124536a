using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 期末更新処理(領域更新メソッド)のinterface
    /// </summary>
    public interface IBCAnnualUpdate
    {
        /// <summary>
        /// 期末更新処理
        /// </summary>
        /// <param name="beCondition">期末更新実行条件</param>
        /// <returns>期末更新処理結果</returns>
        BusinessEntityWithCancelStateResult<BECommonDataArea> Transfer(BEAnnualUpdateCondition beCondition);

        /// <summary>
        /// 期末再更新処理
        /// </summary>
        /// <param name="beCondition">期末更新実行条件</param>
        /// <returns>期末更新再処理結果</returns>
        BusinessEntityWithCancelStateResult<BECommonDataArea> ReTransfer(BEAnnualUpdateCondition beCondition);

        /// <summary>
        /// 処理の中断
        /// </summary>
        /// <returns>結果BE</returns>
        BusinessResult Cancel();

        /// <summary>
        /// 期末更新処理時の繰越モードのチェック
        /// </summary>
        /// <param name="dataAreaName">期末更新対象データ領域名</param>
        /// <param name="taxAccountMode">税区分</param>
        /// <returns>期末更新処理結果</returns>
        BusinessBoolResult IsSameCarryingOverMode(string dataAreaName, TaxAccountMode taxAccountMode);
    }
}
