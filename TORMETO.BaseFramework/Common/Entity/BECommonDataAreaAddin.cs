using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域に登録されたアドインを表します。
    /// </summary>
    [Serializable]
    public class BECommonDataAreaAddin : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>アドインの ID (名前)を取得または設定します。</summary>
        public string AddinId { get; set; }

        /// <summary>アドインのデータのバージョンを取得または設定します。</summary>
        public string DataVersion { get; set; }

        #endregion
    }
}
