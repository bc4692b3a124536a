using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税情報の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTaxInfo
    {
        /// <summary>
        /// [TaxInfo] 消費税情報を作成(内部処理で使用する以外が用途です)します。
        /// </summary>
        /// <param name="beTaxInfoList">登録する消費税情報エンティティのリスト</param>
        /// <returns>[TaxInfo] 「BusinessEntityResult」型の値(今回の変更後の値を格納しています)</returns>
        BusinessEntityResult<List<BETaxInfo>> Modify(List<BETaxInfo> beTaxInfoList);

        /// <summary>
        /// [TaxInfo] 指定した検索条件に該当する消費税情報一覧を取得します。
        /// </summary>
        /// <param name="beCondition">消費税情報リストを検索する際の条件を格納したパラメータオブジェクト</param>
        /// <returns>[TaxInfo] 「BusinessEntityResult」型の値(一致した内容を、リスト型の形で格納しています)</returns>
        BusinessEntityResult<List<BETaxInfo>> Find(BETaxInfoCondition beCondition);
    }
}
