namespace TORMETO.SaasClient2
{
    /// <summary>
    /// イベントログの出力レベルです。値が大きいほど詳しく出力します。
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// 出力しません。
        /// </summary>
        None = 0,

        /// <summary>
        /// エラーのみ出力します。
        /// </summary>
        Error = 1,

        /// <summary>
        /// エラーと情報を出力します。
        /// </summary>
        Info = 2,

        /// <summary>
        /// メソッドの呼び出しまで出力します。
        /// </summary>
        Debug = 3,
    }
}
