/*
 * A journal setting, keyed by Id, that ties EDIInformation and a SenderName to a KmkId, HojoId,
 * BuId and Summary text. All values are plain properties, with no matching logic here.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEEBJournalSetting です。</summary>
    [Serializable]
    public class BEEBJournalSetting : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEEBJournalSetting()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public string EDIInformation { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public string SenderName { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
