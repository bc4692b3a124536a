using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 企業の更新、照会を行うビジネスロジックです。
	/// </summary>
	public interface IBPXComp
	{

		/// <summary>
		/// [BPXComp](企業更新(消費税コード更新あり)
		/// </summary>
		/// <param name="beXComp">企業情報のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<BEXComp> Modify(BEXComp beXComp);

		/// <summary>
		/// [BPXComp](企業更新(一括消費税コード更新あり)
		/// </summary>
		/// <param name="beXComp">企業情報のビジネスエンティティ</param>
		/// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BIXCompWithPatternResult ModifyWithPattern(BEXComp beXComp);

        /// <summary>
        /// [BPXComp](企業情報を再読込します)
        /// </summary>
        /// <param name="forUpdate">更新用読取りか</param>
        /// <returns>処理結果の制御値（BusinessEntityWithLockResult）を返します</returns>
		BusinessEntityWithLockResult<BEXComp> Get(bool forUpdate);

        /// <summary>
        /// [BPXComp](企業情報をキャッシュから取得します)
        /// </summary>
        /// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
		BusinessEntityResult<BEXComp> GetCache();

        /// <summary>
        /// [BPXComp](企業情報の前回キャッシュから取得します)
        /// </summary>
        /// <returns>処理結果の制御値（BusinessEntityResult）を返します</returns>
        BusinessEntityResult<BEXComp> GetPrevious();

        /// <summary>
        /// [BPXComp](キャッシュ用企業情報を再読込し、同期を取ります)
        /// </summary>
        /// <returns>処理結果の制御値（BusinessIntResult）を返します</returns>
        BusinessIntResult SyncCache();
    }
}
