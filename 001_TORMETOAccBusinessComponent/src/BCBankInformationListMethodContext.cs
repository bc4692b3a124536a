using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 金融機関情報のメソッド用業務オブジェクト
    /// </summary>
    class BCBankInformationListMethodContext : BCBankInformationMethodContext, ICollectionMethodContext<BEBankInformation>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">業務結果</param>
        public BCBankInformationListMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region ICollectionMethodContext<BEBankInformation> メンバ

        /// <summary>
        /// 対象業務データコレクション
        /// </summary>
        public List<BEBankInformation> Targets { get; set; }
        #endregion
    }
}
