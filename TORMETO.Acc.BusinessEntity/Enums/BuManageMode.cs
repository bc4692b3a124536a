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

        NoManage = NotManage,
        NoManaged = NotManage,
        None = NotManage,
        Not = NotManage,
        No = NotManage,
        Nashi = NotManage,
        Off = NotManage,
        UnManage = NotManage,
        Unused = NotManage,
        NotUse = NotManage,
        NonUse = NotManage,
        NotBuManage = NotManage,
        NotUseBuManage = NotManage,
        SectionUnused = NotManage,
        /// <summary>NotManage の別名（部門のロックを見ない：予実比較表）。</summary>
        Record = NotManage,
        /// <summary>NotManage の別名（部門のマスタロックを取らない：データ領域結合）。</summary>
        Individual = NotManage,
        /// <summary>NotManage の別名（科目別残高で作る：医療の附属明細表）。</summary>
        Consolidation = NotManage,
        /// <summary>NotManage の別名（予算は共通部門に置く）。</summary>
        Common = NotManage,
        /// <summary>NotManage の別名（部門科目管理区分「科目」：仕訳帳の部門ロックを見ない）。</summary>
        ManagementKmk = NotManage,
        /// <summary>NotManage の別名（部門のない明細を共通部門にする：入力伝票。BCPastZan の NotBuManage と同じ組）。</summary>
        Normal = NotManage,

        ALL = All,
        AllBu = All,
        ManageAllKmk = All,
        全科目管理 = All,
        Both = All,
        NaiBu = All,
        AllKmkApportioned = All,
        BuManageExclusive = All,
        Management = All,
        ManagementSlip = All,
        /// <summary>All の別名（部門別に繰越残高を作る）。</summary>
        ByDepartment = All,
        /// <summary>All の別名（部門別に繰越残高を作る・共通部門負担の科目はロックを見ない）。</summary>
        Use = All,
        /// <summary>All の別名（共通部門の明細はロックを見ない：自動仕訳）。</summary>
        CostManagement = All,
        /// <summary>All の別名（共通部門の明細はロックを見ない：配賦パターン）。</summary>
        CommonBu = All,

        Pl = PL,
        KmkPL = PL,
        PLKmk = PL,
        PLOnly = PL,
        ManagePLKmk = PL,
        PL科目管理 = PL,
        PLAccountNotApportioned = PL,
        BuManageRecommended = PL,
        DaiBu = PL,
        /// <summary>PL の別名（部門指定の帳表は損益科目だけ：試算表）。</summary>
        Local = PL,
        PerBu = PL,
        BuSum = PL,
        BuKmkUnitedManage = PL,
        Bumon2_BSPL = PL,
        DepartmentManagement = PL,
        DetailManage = PL,
        Kmk = PL,
        /// <summary>PL の別名（貸借科目と損益科目で部門を分けてよい：伝票の同一部門チェック）。</summary>
        Devide = PL,
        /// <summary>PL の別名（部門のロックを損益科目で見る：経営分析表）。</summary>
        BuGroup = PL,
        /// <summary>PL の別名（損益科目の明細だけ部門を残す：入出金明細からの伝票）。</summary>
        TransactionDetailByDepartment = PL,
        /// <summary>PL の別名（部門指定では損益科目で発生を見る：月次推移、入力伝票の共通部門補完）。</summary>
        Manage = PL,
        /// <summary>PL の別名（共通部門と他部門に同じ伝票が出るとき共通部門の分を除く：取引検索。「All部門なら不要」）。</summary>
        All部門管理 = PL,

        #endregion
    }
}
