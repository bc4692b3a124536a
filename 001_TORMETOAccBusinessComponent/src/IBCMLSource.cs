using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCMLSource

    /// <summary>
    /// IBCMLSource の概要の説明です。
    /// </summary>
    public interface IBCMLSource
    {
        /// <summary>
        /// 銀行の連携元情報を取得します。
        /// </summary>
        /// <param name="accessor">外部APIアクセサ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLBankSource>> FindBank(IExternalApiAccessor accessor);

        /// <summary>
        /// カードの連携元情報を取得します。
        /// </summary>
        /// <param name="accessor">外部APIアクセサ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEMLCardSource>> FindCard(IExternalApiAccessor accessor);
    }

    #endregion
}
