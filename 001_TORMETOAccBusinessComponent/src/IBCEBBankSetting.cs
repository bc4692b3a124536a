using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCEB利用情報インターフェース
    /// </summary>
    public interface IBCEBBankSetting
    {
		/// <summary>
        /// BEEB利用情報を作成する
        /// </summary>
        /// <param name="beEBBankSetting">BEEB利用情報</param>
        /// <returns>BEEB利用情報</returns>
        BusinessEntityResult<BEEBBankSetting> Create(BEEBBankSetting beEBBankSetting);

		/// <summary>
        /// BEEB利用情報を変更する
        /// </summary>
        /// <param name="beEBBankSetting">BEEB利用情報</param>
        /// <returns>BEEB利用情報</returns>
        BusinessEntityResult<BEEBBankSetting> Modify(BEEBBankSetting beEBBankSetting);

		/// <summary>
        /// BEEB利用情報を削除する
        /// </summary>
        /// <param name="beEBBankSetting">BEEB利用情報</param>
        /// <returns>処理結果</returns>
        BusinessResult Erase(BEEBBankSetting beEBBankSetting);

		/// <summary>
        /// BEEB利用情報リストを取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BEEB利用情報リスト取得</returns>
        BusinessEntityResult<List<BEEBBankSetting>> Find(BEEBBankSettingCondition beCondition);

		/// <summary>
        /// BEEB利用情報を取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>BEEB利用情報取得</returns>
        BusinessEntityWithLockResult<BEEBBankSetting> Get(int id, bool forUpdate);

		/// <summary>
        /// 件数を取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        BusinessIntResult GetCount(BEEBBankSettingCondition beCondition);

	}
}
