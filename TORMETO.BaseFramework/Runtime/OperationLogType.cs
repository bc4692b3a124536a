using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 操作ログの種類を表します。
    /// </summary>
    public enum OperationLogType
    {
        #region 値

        /// <summary>その他</summary>
        Other = 0,

        /// <summary>作成 (Tool.GetEnumFieldText は Insert を返し、受入仕訳設定の操作ログの概要に出ます)</summary>
        [EnumFieldText("Insert")]
        Create = 1,

        /// <summary>修正 (Tool.GetEnumFieldText は LedgerMasterModify を返し、受入仕訳設定の操作ログの概要に出ます)</summary>
        [EnumFieldText("LedgerMasterModify")]
        Modify = 2,

        /// <summary>削除 (Tool.GetEnumFieldText は Delete を返し、受入仕訳設定の操作ログの概要に出ます)</summary>
        [EnumFieldText("Delete")]
        Erase = 3,

        /// <summary>コード変更</summary>
        ChangeCode = 4,

        /// <summary>承認</summary>
        Approve = 5,

        /// <summary>承認取消</summary>
        ApproveCancel = 6,

        /// <summary>計算</summary>
        Calculate = 7,

        /// <summary>出力</summary>
        Export = 8,

        #endregion
    }
}
