using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPatternForDB です。</summary>
    [Serializable]
    public class BECombinationKmkPatternForDB : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationKmkPatternForDB()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int KmkId { get; set; }
        public string SubsidiaryKmkCode { get; set; }

        #endregion

        #region メソッド

        public static List<BECombinationKmkPatternForDB> ConvertEntityToDB(List<BECombinationKmkPattern> listBECombinationKmkPattern)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
