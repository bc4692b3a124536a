using System.Diagnostics;
using System.Xml.Serialization;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// S3のプレサイン用URL処理でXMLで帰ってくる可能性のあるエラーレスポンスを表します。
    ///
    /// ユーザに無効な機能としてIE11でのアクセスを機能提供する過程でIE11だとエラー発生してしまう事象が確認できたため対処。
    /// (Cloudfrontのホスト名でそのままS3へアクセスするURLを返却する。)
    /// そのURLがIE11が拒否する形式になっており新規ファイル参照／更新systemが止まってしまう事象が発生。
    /// 詳細は、TORMETO.Hub.EDoc.ClientPackage.EDocHubWrapper.Asyncリージョンを参照。
    /// これを検知するためにXMLにデシリアライズするクラス。(タグ名が先頭大文字で返ってくるのでSystemでデフォルト採用されているルールに乗っかることにする。)
    /// </summary>
    [XmlRoot("Error")]
    [DebuggerDisplay("Code = {Code}, Message = {Message}")]
    public class S3ErrorResponse
    {
        /// <summary>エラーレスポンスのコードを参照します</summary>
        public string Code { get; set; }

        /// <summary>エラーレスポンスのメッセージを参照します</summary>
        public string Message { get; set; }
    }
}
