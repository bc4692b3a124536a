namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 一括ロックで、呼び出し元がすでに持っているロックの扱いを表します。
    /// </summary>
    public enum BatchLockBehavior
    {
        /// <summary>すでに持っているロックも繰り返しロックとして扱います。</summary>
        Normal = 0,

        /// <summary>すでに持っているロックは飛ばし、ほかの利用者のロックがあれば失敗します。</summary>
        SkipAndException = 1,
    }
}
