namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ファイルの証憑種類。値はサーバーが返す (またはユーザー定義プロパティ ファイルに書かれた) 文字列のまま保持します。
    /// </summary>
    public class VoucherType : System.EnumValue
    {
        /// <summary>指定された値で初期化します。</summary>
        /// <param name="value">値。</param>
        public VoucherType(string value)
            : base(value)
        {
        }
    }
}
