using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// bool 値を持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessBoolResult : BusinessResult<bool>
    {

    }
}
