using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCEB取込仕訳情報インターフェース
    /// </summary>
    public interface IBCEBJournalSetting
    {
		/// <summary>
        /// BEEB取込仕訳情報を作成する
        /// </summary>
        /// <param name="beEBJournalSetting">BEEB取込仕訳情報</param>
        /// <returns>BEEB取込仕訳情報</returns>
        BusinessEntityResult<BEEBJournalSetting> Create(BEEBJournalSetting beEBJournalSetting);

		/// <summary>
        /// BEEB取込仕訳情報を変更する
        /// </summary>
        /// <param name="beEBJournalSetting">BEEB取込仕訳情報</param>
        /// <returns>BEEB取込仕訳情報</returns>
        BusinessEntityResult<BEEBJournalSetting> Modify(BEEBJournalSetting beEBJournalSetting);

		/// <summary>
        /// BEEB取込仕訳情報を削除する
        /// </summary>
        /// <param name="beEBJournalSetting">BEEB取込仕訳情報</param>
        /// <returns>処理結果</returns>
        BusinessResult Erase(BEEBJournalSetting beEBJournalSetting);

		/// <summary>
        /// BEEB取込仕訳情報リストを取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BEEB取込仕訳情報リスト取得</returns>
        BusinessEntityResult<List<BEEBJournalSetting>> Find(BEEBJournalSettingCondition beCondition);

		/// <summary>
        /// BEEB取込仕訳情報を取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>BEEB取込仕訳情報取得</returns>
        BusinessEntityWithLockResult<BEEBJournalSetting> Get(int id, bool forUpdate);

		/// <summary>
        /// 件数を取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>件数</returns>
        BusinessIntResult GetCount(BEEBJournalSettingCondition beCondition);

		/// <summary>
        /// BEEB取込仕訳情報を一括削除する
        /// </summary>
        /// <returns>処理結果</returns>
        BusinessResult BatchErase();

	}
}
