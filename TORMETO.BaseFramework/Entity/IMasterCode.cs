using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// コードを持つマスターです。
    /// </summary>
    public interface IMasterCode
    {
        /// <summary>コードを取得します。</summary>
        string Code { get; }
    }
}
