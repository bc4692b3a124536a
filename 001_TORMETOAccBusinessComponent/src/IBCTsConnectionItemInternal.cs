using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目連携項目（表題表示文字列の項目内容等）の更新・照会を行います。
    /// </summary>
    internal interface IBCTsConnectionItemInternal : IBCTsConnectionItem
    {
        /// <summary>
        /// [TsConnectionItem] エントリーレベルを更新する。
        /// </summary>
        /// <param name="idList">Idのリスト</param>
        /// <returns>変更結果</returns>
        AccBusinessResult ModifyEntry_Internal(List<int> idList);

        /// <summary>
        /// [TsConnectionItem] 勘定科目連携項目の更新チェック
        /// </summary>
        /// <param name="beKmkList">科目エンティティのリスト</param>
        /// <param name="beTsConnectionItemList">科目連携項目エンティティのリスト</param>
        /// <param name="reUpdate">再更新かどうか.true:再更新する</param>
        /// <returns>更新済みの科目連携値のリスト</returns>
        BusinessEntityResult<List<BETsConnectionItem>> UpdateAnnual_Internal(List<BEKmk> beKmkList, List<BETsConnectionItem> beTsConnectionItemList, bool reUpdate);

    }
}
