using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ローカルキャッシュの扱いを表します。
    /// </summary>
    public enum LocalCacheBehavior
    {
        #region 値

        /// <summary>キャッシュを使います。</summary>
        Cacheable = 0,

        /// <summary>キャッシュを作り直します。</summary>
        Create = 1,

        /// <summary>キャッシュを使いません。</summary>
        Disable = 2,

        #endregion
    }
}
