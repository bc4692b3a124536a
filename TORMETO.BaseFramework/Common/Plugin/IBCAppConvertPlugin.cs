using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データ領域をコンバートするときのプラグインです。
    /// </summary>
    public interface IBCAppConvertPlugin
    {
        /// <summary>データ領域をコンバートするときに呼ばれます。</summary>
        void OnConvertDataArea(BECommonDataArea beDataArea, VersionSettings version);
    }
}
