using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目連携項目（表題表示文字列の項目内容等）の更新・照会を行いま
    /// </summary>
    public interface IBCTsConnectionItem
    {
        /// <summary>
        /// [TsConnectionItem] 指定科目用の勘定科目連携項目の作成
        /// </summary>
        /// <param name="beTsConnectionItemList">作成結果</param>
        /// <returns>勘定科目連携項目の制御値(BusinessEntityResult)</returns>
        BusinessEntityResult<List<BETsConnectionItem>> Create(List<BETsConnectionItem> beTsConnectionItemList);

        /// <summary>
        /// [TsConnectionItem] 指定科目用の勘定科目連携項目の変更
        /// </summary>
        /// <param name="beTsConnectionItemList">修正する科目連携項目エンティティのリスト</param>
        /// <returns>変更結果</returns>
        BusinessEntityResult<List<BETsConnectionItem>> Modify(List<BETsConnectionItem> beTsConnectionItemList);

        /// <summary>
        /// [TsConnectionItem] 勘定科目連携項目情報を複数検索する
        /// </summary>
        /// <param name="beCondition">勘定科目連携項目取得条件</param>
        /// <returns>勘定科目連携項目ビジネスエンティティのリスト</returns>
        BusinessEntityResult<List<BETsConnectionItem>> Find(BETsConnectionItemCondition beCondition = null);

    }
}
