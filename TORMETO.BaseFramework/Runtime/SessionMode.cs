using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// セッションの扱いを表します。
    /// </summary>
    [Flags]
    public enum SessionMode
    {
        #region 値

        /// <summary>セッションを管理しません。</summary>
        None = 0,

        /// <summary>セッションが無ければ開きます。</summary>
        Required = 1,

        /// <summary>呼び出し元のセッションへ引き継ぎます。</summary>
        Redirect = 2,

        /// <summary>呼び出し元とセッションを共有します。</summary>
        CallerShared = 4,

        /// <summary>ログオンユーザーで開きます。</summary>
        UserId = 8,

        /// <summary>接続を開きます。</summary>
        Connection = 16,

        #endregion

        #region 別名

        /// <summary>None の別名。</summary>
        NotRequired = None,

        /// <summary>Required の別名。</summary>
        Auto = Required,

        /// <summary>None の別名。</summary>
        NoSession = None,

        /// <summary>None の別名。</summary>
        Disable = None,

        /// <summary>Required の別名。</summary>
        Optional = Required,

        /// <summary>None の別名。</summary>
        Manual = None,

        /// <summary>Required の別名。</summary>
        Independent = Required,

        /// <summary>Required の別名。</summary>
        Default = Required,

        /// <summary>None の別名。</summary>
        WithoutSession = None,

        /// <summary>Required の別名。</summary>
        WebSession = Required,

        /// <summary>UserId の別名。</summary>
        User = UserId,

        /// <summary>None の別名。</summary>
        Unused = None,

        /// <summary>None の別名。</summary>
        UnRequired = None,

        /// <summary>Required の別名。</summary>
        USE_SELF_SESSION = Required,

        /// <summary>Required の別名。</summary>
        TransactionScope = Required,

        /// <summary>Required の別名。</summary>
        Transaction = Required,

        /// <summary>Required の別名。</summary>
        TenantDB = Required,

        /// <summary>UserId の別名。</summary>
        TRUSTED = UserId,

        /// <summary>Required の別名。</summary>
        TORMETO = Required,

        /// <summary>Required の別名。</summary>
        Synchronization = Required,

        /// <summary>Required の別名。</summary>
        Supported = Required,

        /// <summary>Required の別名。</summary>
        Standalone = Required,

        /// <summary>Required の別名。</summary>
        Single = Required,

        /// <summary>CallerShared の別名。</summary>
        Shared = CallerShared,

        /// <summary>Required の別名。</summary>
        Session = Required,

        /// <summary>Required の別名。</summary>
        Server = Required,

        /// <summary>Required の別名。</summary>
        SeipoOnly = Required,

        /// <summary>Required の別名。</summary>
        Requiresnew = Required,

        /// <summary>Required の別名。</summary>
        RequiresNewIfRequestOLAP = Required,

        /// <summary>Required の別名。</summary>
        Requires = Required,

        /// <summary>Required の別名。</summary>
        RequireNew = Required,

        /// <summary>Required の別名。</summary>
        ReadOnly = Required,

        /// <summary>Connection の別名。</summary>
        Open = Connection,

        /// <summary>Required の別名。</summary>
        On = Required,

        /// <summary>None の別名。</summary>
        Nothing = None,

        /// <summary>None の別名。</summary>
        NotSpecified = None,

        /// <summary>None の別名。</summary>
        NotSet = None,

        /// <summary>None の別名。</summary>
        NotNecessary = None,

        /// <summary>Required の別名。</summary>
        Normal = Required,

        /// <summary>None の別名。</summary>
        NoneWrite = None,

        /// <summary>Required の別名。</summary>
        NonTransactional = Required,

        /// <summary>None の別名。</summary>
        NonSession = None,

        /// <summary>None の別名。</summary>
        NoUse = None,

        /// <summary>CallerShared の別名。</summary>
        NoSharedContext = CallerShared,

        /// <summary>Required の別名。</summary>
        New = Required,

        /// <summary>Required の別名。</summary>
        Initiate = Required,

        /// <summary>CallerShared の別名。</summary>
        Inherit = CallerShared,

        /// <summary>CallerShared の別名。</summary>
        InHeritance = CallerShared,

        /// <summary>Required の別名。</summary>
        General = Required,

        /// <summary>Required の別名。</summary>
        Force = Required,

        /// <summary>Required の別名。</summary>
        EnableReferenceNoSession = Required,

        /// <summary>Required の別名。</summary>
        EachMethod = Required,

        /// <summary>None の別名。</summary>
        Disabled = None,

        /// <summary>Required の別名。</summary>
        DenyAmbient = Required,

        /// <summary>Connection の別名。</summary>
        Data = Connection,

        /// <summary>Connection の別名。</summary>
        Dao = Connection,

        /// <summary>CallerShared の別名。</summary>
        Continue = CallerShared,

        /// <summary>Required の別名。</summary>
        Client = Required,

        /// <summary>None の別名。</summary>
        CLOSED = None,

        /// <summary>CallerShared の別名。</summary>
        Bind = CallerShared,

        /// <summary>Required の別名。</summary>
        AutoCommit = Required,

        /// <summary>UserId の別名。</summary>
        Auth = UserId,

        /// <summary>Required の別名。</summary>
        Able = Required,

        #endregion
    }
}
