using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 表示名を持つマスターです。
    /// </summary>
    public interface IMasterEntity
    {
        /// <summary>エンティティの表示名を取得します。</summary>
        string DisplayEntity { get; }
    }
}
