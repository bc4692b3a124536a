using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 複数の対象を持つメソッドコンテキストです。
    /// </summary>
    /// <typeparam name="T">対象の型</typeparam>
    public interface ICollectionMethodContext<T>
    {
        /// <summary>対象を取得または設定します。</summary>
        List<T> Targets { get; set; }
    }
}
