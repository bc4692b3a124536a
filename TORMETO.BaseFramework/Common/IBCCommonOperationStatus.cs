using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 運用状況 (ログオンしている利用者) のビジネスコンポーネントです。
    /// </summary>
    public interface IBCCommonOperationStatus
    {
        /// <summary>ログオンしている利用者を取得します。</summary>
        BusinessEntityResult<List<BECommonLogOnInfo>> FindLogOnInfos();
    }
}
