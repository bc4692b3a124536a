using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 例外が発生したサーバーの層を表します。
    /// </summary>
    public enum ServerLayerType
    {
        #region 値

        /// <summary>ビジネスコンポーネント</summary>
        BusinessComponent = 0,

        /// <summary>データアクセス</summary>
        DataAccess = 1,

        /// <summary>クライアント</summary>
        Client = 2,

        /// <summary>指定なし</summary>
        None = 3,

        #endregion

        #region 別名

        /// <summary>BusinessComponent の別名。</summary>
        BC = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        Business = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BusinessLogic = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BusinessProcess = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        bc = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        RO = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        Bc = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        ApplicationServer = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        Application = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        Top = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        SingleUnit = BusinessComponent,

        /// <summary>DataAccess の別名。</summary>
        DATA_ACCESS = DataAccess,

        /// <summary>BusinessComponent の別名。</summary>
        Chain = BusinessComponent,

        /// <summary>DataAccess の別名。</summary>
        Cache = DataAccess,

        /// <summary>BusinessComponent の別名。</summary>
        COMPONENT = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BussinessComponent = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BusinessManager = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BusinessLayer = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BusinessComponentLayer = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BusinessC = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BizLayer = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        Biz = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BUSINESS_COMPONENT = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BO = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        BCL = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        AccBusinessLayer = BusinessComponent,

        /// <summary>BusinessComponent の別名。</summary>
        Acc = BusinessComponent,

        #endregion
    }
}
