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

        /// <summary>作成</summary>
        Create = 1,

        /// <summary>修正</summary>
        Modify = 2,

        /// <summary>削除</summary>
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

        #region 別名

        /// <summary>Erase の別名。</summary>
        Delete = Erase,

        /// <summary>Modify の別名。</summary>
        Update = Modify,

        /// <summary>Create の別名。</summary>
        AnnualUpdateCreate = Create,

        /// <summary>Modify の別名。</summary>
        Change = Modify,

        /// <summary>Modify の別名。</summary>
        BatchPerform = Modify,

        /// <summary>Modify の別名。</summary>
        マスター修正 = Modify,

        /// <summary>ChangeCode の別名。</summary>
        マスターコード変更 = ChangeCode,

        /// <summary>Create の別名。</summary>
        NewData = Create,

        /// <summary>Modify の別名。</summary>
        ModifyData = Modify,

        /// <summary>Modify の別名。</summary>
        Master = Modify,

        /// <summary>Create の別名。</summary>
        Insert = Create,

        /// <summary>Create の別名。</summary>
        CreateMaster = Create,

        /// <summary>ChangeCode の別名。</summary>
        ChangeCodeMaster = ChangeCode,

        /// <summary>Modify の別名。</summary>
        BCUpdate = Modify,

        /// <summary>Create の別名。</summary>
        BCInternalCreate = Create,

        /// <summary>Create の別名。</summary>
        Add = Create,

        /// <summary>Create の別名。</summary>
        新規作成 = Create,

        /// <summary>Erase の別名。</summary>
        削除 = Erase,

        /// <summary>Modify の別名。</summary>
        修正 = Modify,

        /// <summary>Modify の別名。</summary>
        一括変更 = Modify,

        /// <summary>Create の別名。</summary>
        マスター登録 = Create,

        /// <summary>Erase の別名。</summary>
        マスター削除 = Erase,

        /// <summary>ChangeCode の別名。</summary>
        コード変更 = ChangeCode,

        /// <summary>Modify の別名。</summary>
        W = Modify,

        /// <summary>Modify の別名。</summary>
        UpdateMaster = Modify,

        /// <summary>Modify の別名。</summary>
        TaxClassInformationBatchChange = Modify,

        /// <summary>Create の別名。</summary>
        Register = Create,

        /// <summary>Create の別名。</summary>
        New = Create,

        /// <summary>Modify の別名。</summary>
        ModifyMaster = Modify,

        /// <summary>ChangeCode の別名。</summary>
        ModifyCode = ChangeCode,

        /// <summary>Modify の別名。</summary>
        Modification = Modify,

        /// <summary>Modify の別名。</summary>
        MasterModify = Modify,

        /// <summary>Erase の別名。</summary>
        MasterErase = Erase,

        /// <summary>Modify の別名。</summary>
        LedgerMasterModify = Modify,

        /// <summary>Create の別名。</summary>
        LedgerMasterCreate = Create,

        /// <summary>Create の別名。</summary>
        Label_DBCreate = Create,

        /// <summary>Create の別名。</summary>
        Introduction = Create,

        /// <summary>Create の別名。</summary>
        InsertSuccess = Create,

        /// <summary>Erase の別名。</summary>
        EraseMaster = Erase,

        /// <summary>Erase の別名。</summary>
        EDocLinkDelete = Erase,

        /// <summary>Modify の別名。</summary>
        EDocLink = Modify,

        /// <summary>Erase の別名。</summary>
        DeleteMaster = Erase,

        /// <summary>Erase の別名。</summary>
        DeleteData = Erase,

        /// <summary>Erase の別名。</summary>
        DELETE = Erase,

        /// <summary>Create の別名。</summary>
        Copy = Create,

        /// <summary>ChangeCode の別名。</summary>
        CodeChange = ChangeCode,

        /// <summary>ApproveCancel の別名。</summary>
        CancelApprove = ApproveCancel,

        /// <summary>Modify の別名。</summary>
        CHANGE = Modify,

        /// <summary>Create の別名。</summary>
        BatchCreate = Create,

        /// <summary>Modify の別名。</summary>
        BEReceivedJournalPattern_ModifyRecord = Modify,

        /// <summary>Erase の別名。</summary>
        BEReceivedJournalPattern_DeleteRecord = Erase,

        /// <summary>Create の別名。</summary>
        BEReceivedJournalPattern_CreateRecord = Create,

        /// <summary>Erase の別名。</summary>
        BCInternalErase = Erase,

        /// <summary>Modify の別名。</summary>
        BCInfo = Modify,

        /// <summary>Erase の別名。</summary>
        BCDelete = Erase,

        /// <summary>Approve の別名。</summary>
        Approval = Approve,

        /// <summary>Create の別名。</summary>
        AnnualUpdateReCreated = Create,

        /// <summary>Create の別名。</summary>
        AnnualUpdateCreated = Create,

        #endregion
    }
}
