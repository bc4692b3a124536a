using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BERem です。</summary>
    [Serializable]
    public class BERem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BERem()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public bool DisplayMode { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }
        public List<BERemEntry> RemEntryList { get; set; } = new List<BERemEntry>();

        #endregion
    }
}
