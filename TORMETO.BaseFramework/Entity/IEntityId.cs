using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// int の ID を持つエンティティです。
    /// </summary>
    public interface IEntityId
    {
        /// <summary>ID を取得します。</summary>
        int Id { get; }
    }
}
