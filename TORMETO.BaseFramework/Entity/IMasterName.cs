using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 名称を持つマスターです。
    /// </summary>
    public interface IMasterName
    {
        /// <summary>名称を取得します。</summary>
        string Name { get; }
    }
}
