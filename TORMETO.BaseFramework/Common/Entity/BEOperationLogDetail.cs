using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 操作ログの明細 (変更した項目の変更前と変更後の値) を表します。
    /// </summary>
    [Serializable]
    public class BEOperationLogDetail : BusinessEntityBase
    {
        /// <summary>明細の行番号を取得または設定します。</summary>
        public int RowNo { get; set; }

        /// <summary>項目名を取得または設定します。</summary>
        public string ItemName { get; set; }

        /// <summary>変更前の値を取得または設定します。</summary>
        public string OldValue { get; set; }

        /// <summary>変更後の値を取得または設定します。</summary>
        public string NewValue { get; set; }
    }
}
