using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 操作ログのビジネスコンポーネントです。
    /// </summary>
    public interface IBCOperationLog
    {
        /// <summary>操作ログを書きます。</summary>
        BusinessEntityResult<BEOperationLog> Entry(BEOperationLog log);

        /// <summary>システムの操作ログを書きます。</summary>
        BusinessEntityResult<BEOperationLog> EntryForSystem(BEOperationLog log);

        /// <summary>複数の操作ログを書きます。</summary>
        BusinessEntityResult<List<BEOperationLog>> BatchEntry(List<BEOperationLog> logs);

        /// <summary>現在のデータ領域の操作ログの件数を取得します。</summary>
        BusinessIntResult GetCount(DateTime? before);
    }
}
