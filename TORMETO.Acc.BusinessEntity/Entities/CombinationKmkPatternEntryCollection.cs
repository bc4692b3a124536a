using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>組合せ科目パターンの明細の一覧です。</summary>
    [Serializable]
    public class CombinationKmkPatternEntryCollection : List<BECombinationKmkPatternEntry>
    {
    }
}
