using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>部門管理方法（会社の部門管理区分）です。保存値は 0：管理しない、1：全科目、2：損益計算書科目のみ。</summary>
    public enum BuManageMode
    {
        #region 値

        /// <summary>部門管理しない（部門パターン 0、初期データの会社）。実績は共通部門に置き、部門のマスタロックは見ません。</summary>
        NotManage = 0,
        /// <summary>全科目を部門管理する（部門管理区分「1」）。貸借対照表科目も部門別に残高・期首残高を持ちます。</summary>
        All = 1,
        /// <summary>損益計算書科目だけを部門管理する。貸借対照表科目は共通部門に置き、部門を指定した帳表は損益科目だけになります。</summary>
        PL = 2,

        #endregion

        #region 別名

        /// <summary>NotManage の別名。値 0 の名前 (ToString、Enum.GetName) は Nashi で、会社の操作ログの明細 (BEOperationLog.SetDetailsByEntity) と、BuManageModeEx.ToStringEx を通して予算の部門管理の制約エラーのメッセージに出ます。</summary>
        Nashi = NotManage,
        /// <summary>All の別名。値 1 の名前は Both で、会社の操作ログの明細に出ます。</summary>
        Both = All,
        /// <summary>PL の別名。値 2 の名前は TransactionDetailByDepartment で、会社の操作ログの明細に出ます。</summary>
        TransactionDetailByDepartment = PL,
        /// <summary>PL の別名。名前を引く二分探索が値 2 に TransactionDetailByDepartment を返すのはこの名前もあるときなので、残しています。</summary>
        Manage = PL,

        #endregion
    }
}
