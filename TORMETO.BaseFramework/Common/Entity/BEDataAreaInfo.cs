using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域の基本情報を表します。
    /// </summary>
    [Serializable]
    public class BEDataAreaInfo : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>データ領域の名前 (データベース名)を取得または設定します。</summary>
        public string Name { get; set; }

        /// <summary>状態を取得または設定します。</summary>
        public DataAreaStatus Status { get; set; }

        /// <summary>データのバージョンを取得または設定します。</summary>
        public string DataVersion { get; set; }

        /// <summary>データ領域の種類 (アプリケーション)を取得または設定します。</summary>
        public string AreaType { get; set; }

        #endregion
    }
}
