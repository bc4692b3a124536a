using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesHeader です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesHeader : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesHeader()
        {
        }

        #endregion

        #region プロパティ

        public bool DeductsKmk { get; set; }
        public int Id { get; set; }
        public int KmkAttributePattern { get; set; }
        public string Name { get; set; }
        public int PaperPattern { get; set; }
        public int Version { get; set; }

        #endregion

        #region メソッド

        public bool IsTarget(PaperType paperType)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
