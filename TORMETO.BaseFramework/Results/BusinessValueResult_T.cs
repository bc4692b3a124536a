using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 値を持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessValueResult<T> : BusinessResult<T>
    {

    }
}
