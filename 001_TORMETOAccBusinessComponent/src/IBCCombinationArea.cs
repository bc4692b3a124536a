using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Manager;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 連結集計エリア生成 IBCClass
    /// </summary>
    public interface IBCCombinationArea
    {
        /// <summary>
        /// 作成
        /// </summary>
        /// <returns></returns>
        BusinessEntityWithCancelStateResult<BECommonDataArea> Create();

        /// <summary>
        /// ロック解除
        /// </summary>
        /// <returns></returns>
        BusinessResult Cancel();

        /// <summary>
        /// 出力データ取得
        /// </summary>
        /// <param name="beCombinationDataOutputDateList"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BECombinationData>> CalculateOutput(List<BECombinationDataOutputDate> beCombinationDataOutputDateList);

        /// <summary>
        /// 外貨出力データ取得
        /// </summary>
        /// <param name="beCombinationDataOutputDateList"></param>
        /// <returns></returns>
        BusinessEntityResult<List<BECombinationData>> CalculateOutputFD(List<BECombinationDataOutputDate> beCombinationDataOutputDateList);

        /// <summary>
        /// 連結集計情報の受入
        /// </summary>
        /// <param name="beCombinationDataInputData">国内情報</param>
        /// <param name="beCombinationForeignDataInputDataList">外貨情報</param>
        /// <returns></returns>
        BusinessResult ReceiveCombinationData(BECombinationDataInputData beCombinationDataInputData, List<BECombinationDataInputData> beCombinationForeignDataInputDataList);
    }


    /// <summary>
    /// 連結集計エリア生成 IBC interface internal用
    /// </summary>
    internal interface IBCCombinationAreaInternal : IBCCombinationArea
    {
        /// <summary>
        /// Receives domestic consolidated data on its own, without a foreign-currency list. Use it
        /// when a caller inside this assembly needs only the domestic part of
        /// ReceiveCombinationData.
        /// </summary>
        BusinessResult ReceiveCombinationData_Internal(BECombinationDataInputData beCombinationDataInputData);
        /// <summary>
        /// Receives one foreign-currency consolidated data set. The public ReceiveCombinationData
        /// takes these as a list next to the domestic data, so a caller can feed each list entry
        /// here separately.
        /// </summary>
        BusinessResult ReceiveCombinationDataFD_Internal(BECombinationDataInputData beCombinationDataInputData);
              
    }
}
