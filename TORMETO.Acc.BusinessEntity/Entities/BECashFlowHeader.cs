using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowHeader です。</summary>
    [Serializable]
    public class BECashFlowHeader : BusinessEntityBase, IEntityId, IMasterIntId, IDataPattern
    {
        #region コンストラクタ

        public BECashFlowHeader()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public string Name { get; set; }
        public int Pattern { get; set; }
        public int TitleSetId { get; set; }
        public int Version { get; set; }

        #endregion
    }
}
