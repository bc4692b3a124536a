namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ファイルのタイムスタンプの状態。値はサーバーが返す文字列のまま保持します。
    /// </summary>
    public class TimestampStatus : System.EnumValue
    {
        /// <summary>指定された値で初期化します。</summary>
        /// <param name="value">値。</param>
        public TimestampStatus(string value)
            : base(value)
        {
        }
    }
}
