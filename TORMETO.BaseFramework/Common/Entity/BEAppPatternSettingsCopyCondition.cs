using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// パターン設定のコピーの条件を表します。
    /// </summary>
    [Serializable]
    public class BEAppPatternSettingsCopyCondition : BusinessEntityBase
    {
        /// <summary>コピー元のデータ領域を取得または設定します。</summary>
        public string SourceDataArea { get; set; }

        /// <summary>コピーするパターンの種類を取得または設定します。</summary>
        public List<string> TargetTypes { get; set; }

        /// <summary>同じ名前のパターンがあるときの扱いを取得または設定します。</summary>
        public PatternSettingsCopyOptions CopyOptions { get; set; }
    }
}
