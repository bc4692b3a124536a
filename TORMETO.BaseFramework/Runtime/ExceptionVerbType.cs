using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 例外発生時のメッセージに使う処理の種類を表します。
    /// </summary>
    public enum ExceptionVerbType
    {
        #region 値

        /// <summary>処理</summary>
        Other = 0,

        /// <summary>作成</summary>
        Create = 1,

        /// <summary>修正</summary>
        Modify = 2,

        /// <summary>削除</summary>
        Erase = 4,

        /// <summary>検索</summary>
        Find = 8,

        /// <summary>取得</summary>
        Get = 16,

        /// <summary>実行</summary>
        Execute = 32,

        /// <summary>計算</summary>
        Calculate = 64,

        /// <summary>コード変更</summary>
        ChangeCode = 128,

        /// <summary>ロック</summary>
        Lock = 256,

        /// <summary>必須チェック</summary>
        NotNull = 512,

        #endregion

        #region 別名

        /// <summary>Modify の別名。</summary>
        Update = Modify,

        /// <summary>Create の別名。</summary>
        BATCH_CREATE = Create,

        /// <summary>Modify の別名。</summary>
        MODIFY = Modify,

        /// <summary>Find の別名。</summary>
        FIND_MULTIPLE_DATA = Find,

        /// <summary>Create の別名。</summary>
        Insert = Create,

        /// <summary>Find の別名。</summary>
        Search = Find,

        /// <summary>Create の別名。</summary>
        Register = Create,

        /// <summary>Find の別名。</summary>
        Select = Find,

        /// <summary>Find の別名。</summary>
        Retrieve = Find,

        /// <summary>Erase の別名。</summary>
        Delete = Erase,

        /// <summary>Modify の別名。</summary>
        U = Modify,

        /// <summary>Find の別名。</summary>
        Read = Find,

        /// <summary>Get の別名。</summary>
        GET_DATA = Get,

        /// <summary>Create の別名。</summary>
        C = Create,

        /// <summary>Modify の別名。</summary>
        更新 = Modify,

        /// <summary>Modify の別名。</summary>
        UI = Modify,

        /// <summary>Find の別名。</summary>
        List = Find,

        /// <summary>Erase の別名。</summary>
        D = Erase,

        /// <summary>Other の別名。</summary>
        Check = Other,

        /// <summary>Erase の別名。</summary>
        UD = Erase,

        /// <summary>Find の別名。</summary>
        R = Find,

        /// <summary>Execute の別名。</summary>
        Copy = Execute,

        /// <summary>Modify の別名。</summary>
        SyncCache = Modify,

        /// <summary>Other の別名。</summary>
        Rethrow = Other,

        /// <summary>Other の別名。</summary>
        Passive = Other,

        /// <summary>Other の別名。</summary>
        Normal = Other,

        /// <summary>Other の別名。</summary>
        N_N_N_N_Y = Other,

        /// <summary>Other の別名。</summary>
        Dao = Other,

        /// <summary>Execute の別名。</summary>
        Bp = Execute,

        /// <summary>Other の別名。</summary>
        Active = Other,

        /// <summary>Find の別名。</summary>
        検索 = Find,

        /// <summary>Get の別名。</summary>
        取得 = Get,

        /// <summary>Create の別名。</summary>
        作成 = Create,

        /// <summary>Other の別名。</summary>
        UselessDesignHandling = Other,

        /// <summary>Modify の別名。</summary>
        UpdateError = Modify,

        /// <summary>Modify の別名。</summary>
        UpdateCollection = Modify,

        /// <summary>Modify の別名。</summary>
        UPDATE = Modify,

        /// <summary>Modify の別名。</summary>
        UM = Modify,

        /// <summary>Modify の別名。</summary>
        UG = Modify,

        /// <summary>Modify の別名。</summary>
        UF = Modify,

        /// <summary>Other の別名。</summary>
        TypeA = Other,

        /// <summary>Other の別名。</summary>
        Throw = Other,

        /// <summary>Find の別名。</summary>
        Reference = Find,

        /// <summary>Other の別名。</summary>
        NotifyAndReturn = Other,

        /// <summary>Other の別名。</summary>
        N_N_N_Y_Y = Other,

        /// <summary>Modify の別名。</summary>
        ModifyExceptionDifinition = Modify,

        /// <summary>Find の別名。</summary>
        K = Find,

        /// <summary>Find の別名。</summary>
        FirstRow = Find,

        /// <summary>Other の別名。</summary>
        Fatal = Other,

        /// <summary>Modify の別名。</summary>
        EntityModify1 = Modify,

        /// <summary>Find の別名。</summary>
        EntityFind1 = Find,

        /// <summary>Other の別名。</summary>
        DoNotNotify = Other,

        /// <summary>Other の別名。</summary>
        DetailWithLock = Other,

        /// <summary>Erase の別名。</summary>
        DELETE = Erase,

        /// <summary>Create の別名。</summary>
        CreateAdd3BE = Create,

        /// <summary>Create の別名。</summary>
        Batch = Create,

        /// <summary>ChangeCode の別名。</summary>
        コード変更 = ChangeCode,

        /// <summary>Other の別名。</summary>
        Warning = Other,

        /// <summary>Lock の別名。</summary>
        UNLOCK = Lock,

        /// <summary>Other の別名。</summary>
        System = Other,

        /// <summary>Modify の別名。</summary>
        Synchronize = Modify,

        /// <summary>Modify の別名。</summary>
        Sync = Modify,

        /// <summary>Other の別名。</summary>
        SelfUseMethodHandling = Other,

        /// <summary>Modify の別名。</summary>
        SaveChanged = Modify,

        /// <summary>Modify の別名。</summary>
        ReturnErrorUpdate = Modify,

        /// <summary>Find の別名。</summary>
        ReturnErrorRetrieveData = Find,

        /// <summary>Erase の別名。</summary>
        ReturnErrorDelete = Erase,

        /// <summary>Find の別名。</summary>
        RetrieveMasterInfo = Find,

        /// <summary>Find の別名。</summary>
        RetrieveCollection = Find,

        /// <summary>Execute の別名。</summary>
        ReportOutput = Execute,

        /// <summary>Find の別名。</summary>
        ReadOnlyDataOperation = Find,

        /// <summary>Find の別名。</summary>
        Range = Find,

        /// <summary>Execute の別名。</summary>
        Process = Execute,

        /// <summary>Other の別名。</summary>
        Pack = Other,

        /// <summary>ChangeCode の別名。</summary>
        OverrideErrorCode = ChangeCode,

        /// <summary>Other の別名。</summary>
        OnlyMessage = Other,

        /// <summary>Modify の別名。</summary>
        Modification = Modify,

        /// <summary>Other の別名。</summary>
        HaveNotConstraintException = Other,

        /// <summary>Other の別名。</summary>
        Frequent = Other,

        /// <summary>Find の別名。</summary>
        FindError = Find,

        /// <summary>Find の別名。</summary>
        Fetch = Find,

        /// <summary>Execute の別名。</summary>
        E = Execute,

        /// <summary>Erase の別名。</summary>
        DeleteError = Erase,

        /// <summary>Other の別名。</summary>
        DataOperation = Other,

        /// <summary>Other の別名。</summary>
        CustomFunction = Other,

        /// <summary>Other の別名。</summary>
        Custom = Other,

        /// <summary>Create の別名。</summary>
        CreateError = Create,

        /// <summary>Other の別名。</summary>
        Const = Other,

        /// <summary>Calculate の別名。</summary>
        CalculateOutput = Calculate,

        /// <summary>Execute の別名。</summary>
        CONVERT = Execute,

        /// <summary>ChangeCode の別名。</summary>
        CHANGE_CODE = ChangeCode,

        /// <summary>Other の別名。</summary>
        Business = Other,

        /// <summary>Find の別名。</summary>
        BCFind = Find,

        /// <summary>Erase の別名。</summary>
        BCDelete = Erase,

        /// <summary>Other の別名。</summary>
        Any = Other,

        /// <summary>Create の別名。</summary>
        AddNew = Create,

        /// <summary>Create の別名。</summary>
        Add = Create,

        /// <summary>Modify の別名。</summary>
        同期 = Modify,

        /// <summary>Erase の別名。</summary>
        削除 = Erase,

        /// <summary>Other の別名。</summary>
        Z = Other,

        /// <summary>Modify の別名。</summary>
        Write = Modify,

        /// <summary>Find の別名。</summary>
        View = Find,

        /// <summary>Other の別名。</summary>
        UserAppend = Other,

        /// <summary>Modify の別名。</summary>
        UpdateData = Modify,

        /// <summary>Other の別名。</summary>
        Unknown = Other,

        /// <summary>Modify の別名。</summary>
        UY = Modify,

        /// <summary>Modify の別名。</summary>
        USC = Modify,

        /// <summary>Create の別名。</summary>
        UC = Create,

        /// <summary>Other の別名。</summary>
        TypeC = Other,

        /// <summary>Other の別名。</summary>
        TormetoNotification = Other,

        /// <summary>Other の別名。</summary>
        ThrowFaultException = Other,

        /// <summary>Other の別名。</summary>
        ThrowDataAccessException = Other,

        /// <summary>Execute の別名。</summary>
        Task = Execute,

        /// <summary>Execute の別名。</summary>
        TRANSFER = Execute,

        /// <summary>Other の別名。</summary>
        Start = Other,

        /// <summary>Other の別名。</summary>
        Standard = Other,

        /// <summary>Other の別名。</summary>
        Source = Other,

        /// <summary>Other の別名。</summary>
        Simple = Other,

        /// <summary>Modify の別名。</summary>
        SetErrorInfo = Modify,

        /// <summary>Modify の別名。</summary>
        Set = Modify,

        /// <summary>Other の別名。</summary>
        Server = Other,

        /// <summary>Find の別名。</summary>
        SearchSingle = Find,

        /// <summary>Find の別名。</summary>
        SearchMultiple = Find,

        /// <summary>Modify の別名。</summary>
        Save = Modify,

        /// <summary>Execute の別名。</summary>
        SP = Execute,

        /// <summary>Find の別名。</summary>
        S = Find,

        /// <summary>Other の別名。</summary>
        ReturnErrorGetData = Other,

        /// <summary>Create の別名。</summary>
        ReturnErrorAddData = Create,

        /// <summary>Find の別名。</summary>
        ReportRead = Find,

        /// <summary>Modify の別名。</summary>
        Replace = Modify,

        /// <summary>Modify の別名。</summary>
        ReadWriteMethod = Modify,

        /// <summary>Modify の別名。</summary>
        RU = Modify,

        /// <summary>Find の別名。</summary>
        RETRIEVE = Find,

        /// <summary>Other の別名。</summary>
        Quote = Other,

        /// <summary>Other の別名。</summary>
        Post = Other,

        /// <summary>Execute の別名。</summary>
        PROCESS = Execute,

        /// <summary>Execute の別名。</summary>
        OutputLog = Execute,

        /// <summary>Execute の別名。</summary>
        Output = Execute,

        /// <summary>Other の別名。</summary>
        NotifyAndAllReturn = Other,

        /// <summary>Other の別名。</summary>
        Notification = Other,

        /// <summary>Execute の別名。</summary>
        NotOutputLog = Execute,

        /// <summary>Other の別名。</summary>
        NonFatalError = Other,

        /// <summary>Other の別名。</summary>
        NoVerb = Other,

        /// <summary>Create の別名。</summary>
        NewInsert = Create,

        /// <summary>Other の別名。</summary>
        N_N_Y_N_N = Other,

        /// <summary>Other の別名。</summary>
        NAME_DESCRIPTION = Other,

        /// <summary>Other の別名。</summary>
        Middle = Other,

        /// <summary>Other の別名。</summary>
        MasterMainte = Other,

        /// <summary>Modify の別名。</summary>
        LogWrite_Wrap = Modify,

        /// <summary>Find の別名。</summary>
        ListRead = Find,

        /// <summary>Modify の別名。</summary>
        ListModify = Modify,

        /// <summary>Find の別名。</summary>
        ListFindExecute = Find,

        /// <summary>Other の別名。</summary>
        Large = Other,

        /// <summary>Other の別名。</summary>
        LEVEL_E = Other,

        /// <summary>Other の別名。</summary>
        LEVEL_D = Other,

        /// <summary>Other の別名。</summary>
        LEVEL_C = Other,

        /// <summary>Other の別名。</summary>
        LEVEL_A = Other,

        /// <summary>Find の別名。</summary>
        L = Find,

        /// <summary>Create の別名。</summary>
        Introducing = Create,

        /// <summary>Other の別名。</summary>
        Initialize = Other,

        /// <summary>Create の別名。</summary>
        INSERT = Create,

        /// <summary>Get の別名。</summary>
        GetExceptionDifinition = Get,

        /// <summary>Get の別名。</summary>
        GetError = Get,

        /// <summary>Other の別名。</summary>
        General = Other,

        /// <summary>Get の別名。</summary>
        G = Get,

        /// <summary>Other の別名。</summary>
        FrameworkAndSystemAndBusiness = Other,

        /// <summary>Find の別名。</summary>
        FindExceptionDifinition = Find,

        /// <summary>Other の別名。</summary>
        FatalError = Other,

        /// <summary>Find の別名。</summary>
        FIND = Find,

        /// <summary>Execute の別名。</summary>
        ExecutionError = Execute,

        /// <summary>Find の別名。</summary>
        ExecuteQuery = Find,

        /// <summary>Other の別名。</summary>
        Error = Other,

        /// <summary>Find の別名。</summary>
        EntityGetList = Find,

        /// <summary>Other の別名。</summary>
        EntityGet1 = Other,

        /// <summary>Erase の別名。</summary>
        EntityErase1 = Erase,

        /// <summary>Create の別名。</summary>
        EntityCreate1 = Create,

        /// <summary>Other の別名。</summary>
        End = Other,

        /// <summary>Other の別名。</summary>
        END = Other,

        /// <summary>Erase の別名。</summary>
        DeleteExceptionDifinition = Erase,

        /// <summary>Other の別名。</summary>
        DESCRIPTION = Other,

        /// <summary>Create の別名。</summary>
        CreateExceptionDifinition = Create,

        /// <summary>Find の別名。</summary>
        Count = Find,

        /// <summary>Execute の別名。</summary>
        ConvertedProcessException = Execute,

        /// <summary>Find の別名。</summary>
        Contains = Find,

        /// <summary>ChangeCode の別名。</summary>
        ChangeCode1 = ChangeCode,

        /// <summary>Other の別名。</summary>
        Cancel = Other,

        /// <summary>Other の別名。</summary>
        CanNotify = Other,

        /// <summary>Execute の別名。</summary>
        CP = Execute,

        /// <summary>Create の別名。</summary>
        BatchProcess = Create,

        /// <summary>Create の別名。</summary>
        BatchModify = Create,

        /// <summary>Erase の別名。</summary>
        BatchErase = Erase,

        /// <summary>Create の別名。</summary>
        BatchCreate = Create,

        /// <summary>Create の別名。</summary>
        BatchAdjust = Create,

        /// <summary>Other の別名。</summary>
        BEGIN = Other,

        /// <summary>Modify の別名。</summary>
        BCUpdate = Modify,

        /// <summary>Other の別名。</summary>
        BCGet = Other,

        /// <summary>Create の別名。</summary>
        BCCreate = Create,

        /// <summary>Execute の別名。</summary>
        BC = Execute,

        /// <summary>Other の別名。</summary>
        AppMessageE = Other,

        /// <summary>Other の別名。</summary>
        Always = Other,

        /// <summary>Other の別名。</summary>
        All = Other,

        #endregion
    }
}
