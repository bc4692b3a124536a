namespace TORMETO.BaseFramework
{
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// テーブル全体を一括で取り出し (BulkSelect) または一括で投入 (BulkInsert) する機能を表します。
    /// </summary>
    public interface IDbBulkCopy
    {
        /// <summary>
        /// 一括取り出しができる場合は true を返します。
        /// </summary>
        bool CanBulkSelect { get; }

        /// <summary>
        /// 一括投入ができる場合は true を返します。
        /// </summary>
        bool CanBulkInsert { get; }

        /// <summary>
        /// テーブルの指定列を列の順に読み出すリーダーを返します。
        /// </summary>
        Task<IDataReader> BulkSelectAsync(string tableName, IEnumerable<DbTableColumn> columns, CancellationToken cancellationToken);

        /// <summary>
        /// バックアップファイルの行をテーブルに投入し、投入した行数を返します。
        /// </summary>
        Task<int> BulkInsertAsync(DbBackupFile file, CancellationToken cancellationToken);
    }
}
