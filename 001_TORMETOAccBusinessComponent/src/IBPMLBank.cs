using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Bank master process. Modify and BatchAdjust decide delete, update or create from the data
    /// passed in, so the caller does not choose the operation. Get with forUpdate true also
    /// performs the update matching check.
    /// </summary>
    public interface IBPMLBank
    {
        /// <summary>
        /// [BPMLBank] 金融機関マスタのデータ更新
        /// </summary>
        /// <param name="beMLBank">金融機関マスタのビジネスエンティティ</param>
        /// <remarks>渡された金融機関マスタのデータに従い、削除、更新、新規作成の判断を自動で行います</remarks>
        /// <returns>金融機関マスタのビジネスエンティティ</returns>
        BusinessEntityResult<BEMLBank> Modify(BEMLBank beMLBank);

        /// <summary>
        /// [BPMLBank] 金融機関マスタの検索処理
        /// </summary>
        /// <param name="accessor">相互付加情報インターフェース</param>
        /// <remarks>と、このデータソースの型をできるだけ合わせた結果を返します。</remarks>
        /// <returns>金融機関マスタのビジネスエンティティリスト</returns>
        BusinessEntityResult<List<BEMLBank>> Find(IExternalApiAccessor accessor, BEMLBankSettingCondition beCondition);

        /// <summary>
        /// [BPMLBank] 指定した条件で、金融機関マスタの読取り（キー一致）処理を行います。
        /// </summary>
        /// <param name="forUpdate">更新用読取りか。trueなら更新用突き合わせを行います</param>
        /// <returns>金融機関マスタのビジネスエンティティー</returns>
        BusinessEntityWithLockResult<BEMLBank> Get(BEMLBank beMLBank, bool forUpdate);

        /// <summary>
        /// [BPMLBank] バッチ処理で、金融機関マスタのデータ更新
        /// </summary>
        /// <param name="beMLBankList">振込先マスタのビジネスエンティティ</param>
        /// <remarks>渡された金融機関マスタのデータに従い、削除、更新、新規作成の判断を自動で行います</remarks>
        /// <returns>金融機関マスタのビジネスエンティティのビジネスエンティティを保持する新規作成の制御値</returns>
        BusinessEntityResult<List<BEMLBank>> BatchAdjust(List<BEMLBank> beMLBankList);
    }
}
