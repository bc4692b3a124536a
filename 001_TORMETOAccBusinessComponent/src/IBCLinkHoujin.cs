using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCLinkHoujin

    /// <summary>
    /// IBCLinkHoujin の概要の説明です。
    /// </summary>
    public interface IBCLinkHoujin
    {
        #region 検索系メソッド

        /// <summary>
        /// データ情報の、検索処理を行います。
        /// </summary>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEOuterMonthly>> Find();
        #endregion

        #region ユースケース処理系メソッド

        /// <summary>
        /// 内訳帳作成をします。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>抽出結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEUchiwake>> CalculateOutput_Uchiwake(BEAccCondition beCondition);

        /// <summary>
        /// 月次取引先別総括表作成をします。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>抽出結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEGetsuji>> CalculateOutput_Getsuji(BEAccCondition beCondition);


        /// <summary>
        /// 外商売上月報作成をします。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>抽出結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEGaikyosyo>> CalculateOutput_Gaikyosyo(BEAccCondition beCondition);

        #endregion

    }

    #endregion

}
