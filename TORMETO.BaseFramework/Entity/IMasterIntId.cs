using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// int の ID を持つマスターです。
    /// </summary>
    public interface IMasterIntId
    {
        /// <summary>ID を取得します。</summary>
        int Id { get; }
    }
}
