using System.Collections.Generic;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC日ざん情報（消費税情報）インターフェースInternal
    /// </summary>
    internal interface IBCDateZanFCInfoInternal : IBCDateZanFCInfo
    {
		/// <summary>
        /// BE日ざん情報（消費税情報）リストを作成する
        /// </summary>
        /// <param name="beDateZanFCInfoList">BE日ざん情報（消費税情報）リスト</param>
        /// <returns>BE日ざん情報（消費税情報）リスト</returns>
        BusinessEntityResult<List<BEDateZanFCInfo>> Create_Internal(List<BEDateZanFCInfo> beDateZanFCInfoList);

		/// <summary>
        /// BE日ざん情報（消費税情報）を変更する
        /// </summary>
        /// <param name="beDateZanFCInfo">BE日ざん情報（消費税情報）</param>
        /// <returns>BE日ざん情報（消費税情報）</returns>
        BusinessEntityResult<BEDateZanFCInfo> Modify_Internal(BEDateZanFCInfo beDateZanFCInfo);
		/// <summary>
        /// BE日ざん情報（消費税情報）リストを一括削除する
        /// </summary>
        /// <param name="beDateZanFCInfoCondition">BE日ざん情報（消費税情報）削除条件</param>
		/// <param name="onlyFor0Yen">0円だけを削除するかどうか</param>
        /// <returns>処理結果</returns>
        BusinessResult BatchErase_Internal(BEDateZanFCInfoCondition beDateZanFCInfoCondition, bool onlyFor0Yen = false);

		/// <summary>
        /// 排他権を取得し、BE日ざん情報（消費税情報）を特定する処理を行う
        /// </summary>
        /// <param name ="id">id</param>
        /// <param name="forUpdate">排他処理を行うかどうか</param>
        /// <returns>BE日ざん情報（消費税情報）</returns>
		BusinessEntityWithLockResult<BEDateZanFCInfo> Get_Internal(int id, bool forUpdate);

        /// <summary>
		/// 契約用のビジネスメソッド
        /// </summary>
        /// <param name="fromDate">開始日</param>
        /// <param name="toDate">終了日</param>
        /// <returns>ビジネス結果取得</returns>
        AccBusinessResult CalculateDateZanFCInfo_Internal(IntDate fromDate, IntDate toDate);

	    #region インボイス対応
		/// <summary>
		/// 日ざんにデータが含まれるか判定
		/// </summary>
		/// <returns>true:存在する、false:存在しない</returns>
        BusinessBoolResult ContainsCRKmk_Internal();
		#endregion

	    #region 全社税抜方式対応
        /// <summary>
		/// 基準日から前期の残高を取得
        /// </summary>
        /// <param name="beComp">会社マスタ</param>
        /// <param name="isInTax">内税として作成するかどうか</param>
        /// <returns>処理結果</returns>
		BusinessEntityResult<List<BEDateZanFCInfo>> GetBalanceBroughtForward_Internal(BEComp beComp, bool isInTax);
        /// <summary>
        /// 年度仕訳IDを更新する
        /// </summary>
        /// <param name="beDateZanFCInfoList">日ざん情報（消費税情報）リスト</param>
        /// <param name="reUpdate">再集計期間フラグ</param>
        /// <returns>処理結果</returns>
        BusinessResult UpdateAnnual_Internal(List<BEDateZanFCInfo> beDateZanFCInfoList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, List<BEForeignCurrency> beForeignCurrencyList, List<BEKmk> beOldKmkList);

	    #endregion
    }
}
