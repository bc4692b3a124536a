/*
 * Carries the settings for creating or converting a data area: the area itself, the paths of the
 * two SQL scripts, and whether conversion keeps the area's status. SetDefaultCatalogFileNames
 * derives both paths from the application kind, and Clone gives the copy its own DataArea.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域の作成・コンバートの設定を表します。
    /// </summary>
    [Serializable]
    public class BECommonDataAreaSetup : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>作成するデータ領域を取得または設定します (既定は空の領域: 期末更新は項目だけを設定します)。</summary>
        public BECommonDataArea DataArea { get; set; } = new BECommonDataArea();

        /// <summary>テーブル作成スクリプトのファイルを取得または設定します。</summary>
        public string TableCatalogFile { get; set; }

        /// <summary>初期データのファイルを取得または設定します。</summary>
        public string InitialDataCatalogFile { get; set; }

        /// <summary>コンバートで状態を変えない場合 trueを取得または設定します。</summary>
        public bool KeepDataAreaStatus { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// アプリケーションの既定のスクリプトファイル名を設定します。ファイルはアプリケーションのフォルダーの
        /// Schema\&lt;種類&gt;.sql と Schema\&lt;種類&gt;.InitialData.sql です。
        /// </summary>
        /// <param name="applicationInfo">アプリケーション (ToString が種類の名前)</param>
        public void SetDefaultCatalogFileNames(object applicationInfo)
        {
            // A null applicationInfo falls back to the kind "Common", so the paths become
            // Schema\Common.sql and Schema\Common.InitialData.sql.
            string kind = applicationInfo == null ? "Common" : applicationInfo.ToString();
            // Paths are rooted at the AppDomain's base directory rather than the current working
            // directory, so they do not depend on where the process was started.
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            TableCatalogFile = Path.Combine(Path.Combine(baseDirectory, "Schema"), kind + ".sql");
            InitialDataCatalogFile = Path.Combine(Path.Combine(baseDirectory, "Schema"), kind + ".InitialData.sql");
        }

        /// <summary>
        /// 複製を作成します (データ領域も複製します)。
        /// </summary>
        /// <returns>複製</returns>
        public object Clone()
        {
            // MemberwiseClone copies the strings and flags as they are. DataArea is then replaced
            // with the result of CloneEntity so the copy does not keep the original's reference,
            // and a null DataArea stays null.
            BECommonDataAreaSetup clone = (BECommonDataAreaSetup)MemberwiseClone();
            clone.DataArea = DataArea == null ? null : (BECommonDataArea)DataArea.CloneEntity();
            return clone;
        }

        #endregion
    }
}
