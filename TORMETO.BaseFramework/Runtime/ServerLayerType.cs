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
    }
}
