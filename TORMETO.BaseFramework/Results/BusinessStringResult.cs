using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 文字列を持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessStringResult : BusinessResult<string>
    {

    }
}
