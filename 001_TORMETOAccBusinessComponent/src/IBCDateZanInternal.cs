using System.Collections.Generic;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC日ざん情報インターフェースInternal
    /// </summary>
    internal interface IBCDateZanInternal : IBCDateZan
    {
		/// <summary>
        /// BE日ざんリストを作成する
        /// </summary>
        /// <param name="beDateZanList">BE日ざんリスト</param>
        /// <returns>BE日ざんリスト</returns>
        BusinessEntityResult<List<BEDateZan>> Create_Internal(List<BEDateZan> beDateZanList);

		/// <summary>
        /// BE日ざんを変更する
        /// </summary>
        /// <param name="beDateZan">BE日ざん</param>
        /// <returns>BE日ざん</returns>
        BusinessEntityResult<BEDateZan> Modify_Internal(BEDateZan beDateZan);
		/// <summary>
        /// BE日ざんリストを一括削除する
        /// </summary>
        /// <param name="beDateZanCondition">BE日ざん削除条件</param>
		/// <param name="onlyFor0Yen">0円だけを削除するかどうか</param>
        /// <returns>処理結果</returns>
        BusinessResult BatchErase_Internal(BEDateZanCondition beDateZanCondition, bool onlyFor0Yen = false);

		/// <summary>
        /// 排他権を取得し、BE日ざんを特定する処理を行う
        /// </summary>
        /// <param name ="id">id</param>
        /// <param name="forUpdate">排他処理を行うかどうか</param>
        /// <returns>BE日ざん</returns>
		BusinessEntityWithLockResult<BEDateZan> Get_Internal(int id, bool forUpdate);

        /// <summary>
		/// 契約用のビジネスメソッド
        /// </summary>
        /// <param name="fromDate">開始日</param>
        /// <param name="toDate">終了日</param>
        /// <returns>ビジネス結果取得</returns>
        AccBusinessResult CalculateDateZan_Internal(IntDate fromDate, IntDate toDate);

	    #region インボイス対応
        /// <summary>
        /// 基準日から前期の残高を取得
        /// </summary>
        /// <param name="beComp">会社マスタ</param>
        /// <param name="isInTax">内税として作成するかどうか</param>
        /// <returns>処理結果</returns>
		BusinessEntityResult<List<BEDateZan>> GetBalanceBroughtForward_Internal(BEComp beComp, bool isInTax);
        /// <summary>
        /// 年度仕訳IDを更新する
        /// </summary>
        /// <param name="beDateZanList">日ざんリスト</param>
        /// <param name="reUpdate">再集計期間フラグ</param>
        /// <returns>処理結果</returns>
		BusinessResult UpdateAnnual_Internal(List<BEDateZan> beDateZanList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, List<BEKmk> beOldKmkList);

        /// <summary>
        /// 摘要文の補助科目を再設定します。
        /// </summary>
        /// <param name="hsID">補助科目ID</param>
        AccBusinessResult ClearHsID_Internal(int hsID);

	    #endregion
    }
}
