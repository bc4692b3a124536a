using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データベース (データ領域のスキーマ) の管理のビジネスコンポーネントです。
    /// </summary>
    public interface IBCDatabaseManager
    {
        /// <summary>データベースの照合順序を取得します。</summary>
        BusinessValueResult<DatabaseCollationType> GetDatabaseCollation(string databaseName);

        /// <summary>初期データのスクリプトを実行します。</summary>
        BusinessIntResult ExecuteScriptFile_Internal(string filePath, BEDatabaseScriptCondition condition);

        /// <summary>現在のデータベースにテーブルがあるかどうかを返します。</summary>
        bool ExistTable_Internal(string tableName);

        /// <summary>データベースがあるかどうかを返します。</summary>
        bool ExistDatabase_Internal(string databaseName);

        /// <summary>すべてのデータベースを取得します。</summary>
        BusinessEntityResult<List<string>> GetAllDatabases_Internal();

        /// <summary>列の値の一部を置き換えます。</summary>
        BusinessIntResult ReplaceColumnValue_Internal(string tableName, string columnName, string oldValue, string newValue);
    }
}
