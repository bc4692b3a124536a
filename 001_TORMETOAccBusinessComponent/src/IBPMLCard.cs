using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Card master process with the same contract as the bank master. Modify and BatchAdjust infer
    /// delete, update or create from the entity. Get with forUpdate true performs update matching.
    /// </summary>
    public interface IBPMLCard
    {
        /// <summary>
        /// [BPMLCard] カードマスタのデータ更新
        /// </summary>
        /// <param name="beMLCard">カードマスタのビジネスエンティティ</param>
        /// <remarks>渡されたカードマスタのデータに従い、削除、更新、新規作成の判断を自動で行います</remarks>
        /// <returns>カードマスタのビジネスエンティティ</returns>
        BusinessEntityResult<BEMLCard> Modify(BEMLCard beMLCard);

        /// <summary>
        /// [BPMLCard] カードマスタの検索処理
        /// </summary>
        /// <param name="accessor">相互付加情報インターフェース</param>
        /// <remarks>と、このデータソースの型をできるだけ合わせた結果を返します。</remarks>
        /// <returns>カードマスタのビジネスエンティティリスト</returns>
        BusinessEntityResult<List<BEMLCard>> Find(IExternalApiAccessor accessor, BEMLCardSettingCondition beCondition);

        /// <summary>
        /// [BPMLCard] 指定した条件で、カードマスタの読取り（キー一致）処理を行います。
        /// </summary>
        /// <param name="forUpdate">更新用読取りか。trueなら更新用突き合わせを行います</param>
        /// <returns>カードマスタのビジネスエンティティー</returns>
        BusinessEntityWithLockResult<BEMLCard> Get(BEMLCard beMLCard, bool forUpdate);

        /// <summary>
        /// [BPMLCard] バッチ処理で、カードマスタのデータ更新
        /// </summary>
        /// <param name="beMLCardList">カードマスタのビジネスエンティティ</param>
        /// <remarks>渡されたカードマスタのデータに従い、削除、更新、新規作成の判断を自動で行います</remarks>
        /// <returns>カードマスタのビジネスエンティティを保持する新規作成の制御値</returns>
        BusinessEntityResult<List<BEMLCard>> BatchAdjust(List<BEMLCard> beMLCardList);
    }
}
