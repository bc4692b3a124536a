using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// パターン設定をほかのデータ領域からコピーするときのプラグインです。
    /// </summary>
    public interface IBCAppPatternSettingsCopyPlugin
    {
        /// <summary>パターン設定をコピーするときに呼ばれ、コピーのログを返します。</summary>
        BusinessStringResult OnPatternSettingsCopying(BEAppPatternSettingsCopyCondition beCondition);
    }
}
