/*
 * Reads and writes the Url, Database, CertToken, CertInnerAddress and LegacyDatabase keys through
 * DbConnectionStringBuilder's key-value store. Keys that are missing read as null, and
 * LegacyDatabase reads as false.
 */
namespace TORMETO.SaasClient2
{
    using System.Data.Common;

    /// <summary>
    /// <see cref="Saas2Connection"/> の接続文字列です。
    /// 例: "Url=http://127.0.0.1:5080/TormetoServlet6;Database=public;CertToken=…;CertInnerAddress=…"
    /// </summary>
    public class Saas2ConnectionStringBuilder : DbConnectionStringBuilder
    {
        public Saas2ConnectionStringBuilder()
        {
        }

        public Saas2ConnectionStringBuilder(string connectionString)
        {
            // Parsing is done by DbConnectionStringBuilder, which throws ArgumentException for
            // malformed text.
            this.ConnectionString = connectionString;
        }

        /// <summary>
        /// サーブレットの URL です。
        /// </summary>
        public string Url
        {
            get { return this.GetString("Url"); }
            set { this["Url"] = value; }
        }

        /// <summary>
        /// データベースのスキーマ名です。
        /// </summary>
        public string Database
        {
            get { return this.GetString("Database"); }
            set { this["Database"] = value; }
        }

        /// <summary>
        /// 接続証明のトークンです。
        /// </summary>
        public string CertToken
        {
            get { return this.GetString("CertToken"); }
            set { this["CertToken"] = value; }
        }

        /// <summary>
        /// 接続証明の内部アドレスです。
        /// </summary>
        public string CertInnerAddress
        {
            get { return this.GetString("CertInnerAddress"); }
            set { this["CertInnerAddress"] = value; }
        }

        /// <summary>
        /// Ⅹシリーズ以前製品のデータ (バイナリが 16 進文字列) の場合は true です。
        /// </summary>
        public bool LegacyDatabase
        {
            // Only text that bool.TryParse accepts as true gives true; a missing key, "yes" or "1"
            // all give false.
            get { bool value; return bool.TryParse(this.GetString("LegacyDatabase"), out value) && value; }
            // A bool stored here reads back through ToString as "True", which TryParse accepts.
            set { this["LegacyDatabase"] = value; }
        }

        private string GetString(string keyword)
        {
            object value;
            // A missing key gives null, and a stored value that is not a string is turned into
            // text with ToString.
            return this.TryGetValue(keyword, out value) ? value as string ?? value?.ToString() : null;
        }
    }
}
