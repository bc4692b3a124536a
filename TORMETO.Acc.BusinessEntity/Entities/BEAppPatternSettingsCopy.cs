/*
 * Holds a pattern type and its display name, both strings that stay null until set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAppPatternSettingsCopy です。</summary>
    [Serializable]
    public class BEAppPatternSettingsCopy : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAppPatternSettingsCopy()
        {
        }

        #endregion

        #region プロパティ

        public string PatternType { get; set; }
        public string PatternTypeName { get; set; }

        #endregion
    }
}
