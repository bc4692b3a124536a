/*
 * Holds thumbnail and preview URLs for an item; the preview_urls getter swaps a null backing array
 * for an empty one, so it never returns null.
 */
using System.Diagnostics;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    ///  サムネイル系の情報を保持するオブジェクト
    /// </summary>
    [DebuggerDisplay("thumbnail_512_url = {thumbnail_512_url}, thumbnail_256_url = {thumbnail_256_url}")]
    public class ResponseImages
    {
        /// <summary>
        /// サムネイル(512px版)のURL
        /// </summary>
        public string thumbnail_512_url { get; set; }
        /// <summary>
        /// サムネイル(256px版)のURL
        /// </summary>
        public string thumbnail_256_url { get; set; }
        /// <summary>
        /// プレビューURLの配列
        /// preview_urls[0]にネイティブ解像度の画像の、preview_urls[1]、　にサムネイル512px、
        /// [2]で入ったURLからプレビュー用のURLを6枚まで入れて返します。
        /// 取得不可の場合は空配列を返します。
        /// </summary>
        private string[] m_preview_urls;
        public string[] preview_urls
        {
            get
            {
                // Stores the shared Array.Empty instance on the first null read, so later reads
                // skip the check.
                return m_preview_urls ?? (m_preview_urls = System.Array.Empty<string>());
            }
            set
            {
                // Null is allowed here; the getter converts it on the next read.
                m_preview_urls = value;
            }
        }
    }
}
