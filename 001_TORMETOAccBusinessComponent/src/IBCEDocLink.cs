using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCE文書リンク情報インターフェース
    /// </summary>
    public interface IBCEDocLink
    {
		/// <summary>
        /// BEE文書リンク情報を作成する
        /// </summary>
        /// <param name="beEDocLink">BEE文書リンク情報</param>
        /// <returns>BEE文書リンク情報</returns>
        BusinessEntityResult<BEEDocLink> Create(BEEDocLink beEDocLink);

		/// <summary>
        /// BEE文書リンク情報を削除する
        /// </summary>
        /// <param name="beEDocLink">BEE文書リンク情報</param>
        /// <returns>処理結果</returns>
        BusinessResult Erase(BEEDocLink beEDocLink);

		/// <summary>
        /// BEE文書リンク情報リストを取得する
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BEE文書リンク情報リスト取得</returns>
        BusinessEntityResult<List<BEEDocLink>> Find(BEEDocLinkCondition beCondition);

		/// <summary>
        /// BEE文書リンク情報を取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>BEE文書リンク情報取得</returns>
        BusinessEntityWithLockResult<BEEDocLink> Get(int id, bool forUpdate);

	}
}
