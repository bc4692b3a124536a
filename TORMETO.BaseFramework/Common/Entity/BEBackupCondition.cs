/*
 * Holds the target of a backup or restore together with the names of its table-creation and
 * initial-data script files.
 */
using System;
using System.IO;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// バックアップと復元の条件を表します。
    /// </summary>
    [Serializable]
    public class BEBackupCondition : BusinessEntityBase
    {
        /// <summary>対象のデータを取得または設定します。</summary>
        public BackupDataTarget DataTarget { get; set; }

        /// <summary>対象のデータベース (データ領域) を取得または設定します。</summary>
        public string DatabaseName { get; set; }

        /// <summary>テーブル作成スクリプトのファイル名を取得または設定します。</summary>
        public string TableCatalogFileName { get; set; }

        /// <summary>初期データのファイル名を取得または設定します。</summary>
        public string InitialDataCatalogFileName { get; set; }

        /// <summary>
        /// アプリケーションの既定のスクリプトファイル名を設定します (BECommonDataAreaSetup と同じ規則です)。
        /// </summary>
        /// <param name="applicationInfo">アプリケーション (ToString が種類の名前)</param>
        public void SetDefaultCatalogFileNames(object applicationInfo)
        {
            // A temporary BECommonDataAreaSetup computes the names, so both classes resolve the
            // same Schema paths. An applicationInfo whose ToString is "Sales" yields <base
            // directory>\Schema\Sales.sql and Schema\Sales.InitialData.sql, and null yields the
            // Common files.
            BECommonDataAreaSetup setup = new BECommonDataAreaSetup();
            setup.SetDefaultCatalogFileNames(applicationInfo);
            TableCatalogFileName = setup.TableCatalogFile;
            InitialDataCatalogFileName = setup.InitialDataCatalogFile;
        }
    }
}
