using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TaxReturnForm] 消費税申告書の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTaxReturnForm
    {
        /// <summary>
        /// [TaxReturnForm] 指定された条件で消費税申告書を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <returns>作成した消費税申告書ビジネスエンティティを返します</returns>
        BusinessEntityResult<BETaxReturnForm> CalculateOutput(BEAccCondition beCondition);
    }
}
