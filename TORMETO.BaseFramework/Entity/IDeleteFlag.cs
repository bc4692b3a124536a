using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 削除できるかどうかを持つエンティティです。
    /// </summary>
    public interface IDeleteFlag
    {
        /// <summary>削除できるかどうかを取得します。</summary>
        bool Deletable { get; }
    }
}
