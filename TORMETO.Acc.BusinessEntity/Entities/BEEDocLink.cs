/*
 * A link record holding a URL string with its LinkId and EDocLinkType. The URL is stored as given,
 * without any validation.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEEDocLink です。</summary>
    [Serializable]
    public class BEEDocLink : BusinessEntityBase
    {
        #region コンストラクタ

        public BEEDocLink()
        {
        }

        #endregion

        #region プロパティ

        public int LinkId { get; set; }
        public EDocLinkType LinkType { get; set; }
        public string URL { get; set; }

        #endregion
    }
}
