using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 更新日時を持つエンティティです。
    /// </summary>
    public interface IEntityUpdateTime
    {
        /// <summary>更新日時を取得または設定します。</summary>
        DateTime UpdateTime { get; set; }
    }
}
