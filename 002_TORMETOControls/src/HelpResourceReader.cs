/*
 * Turns a help content id into an HTML page: the id selects a .resources file in the application's
 * base folder and a string key inside that file. The string is read through a file-based
 * ResourceManager, and a stylesheet file from the same folder is inserted after the page's head
 * tag. The manager is kept in a field and rebuilt only when an id maps to a different resource
 * file, so repeated lookups in the same file reuse it. A missing file, missing manager or missing
 * key each returns a short placeholder HTML page rather than throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Resources;
using Microsoft.Win32;
using TORMETO.BaseFramework;
using System.Runtime.InteropServices;

namespace TORMETO.Controls
{
    /// <summary>
    /// ヘルプリソースの読み取りクラス
    /// </summary>
    class HelpResourceReader
    {
        const string m_Path = ".";

        /// <summary>ヘルプリソースファイル</summary>
        const string m_HelpResourceName = "TORMETO.HelpContents";
        /// <summary>スタイルシートファイル</summary>
        const string m_HelpStylesheetName = "TORMETO.HelpStylesheet";

        /// <summary>リソースファイルへのパスを取得する</summary>
        private string ResourceFolderPath
        {
            get
            {
                // 現在のディレクトリを退避
                string current = Environment.CurrentDirectory;
                // Path.GetFullPath resolves "." against the process's current directory. The
                // directory is therefore switched to the application's base folder for the call
                // and then restored, so the result is the base folder whatever directory the
                // caller was in.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // パスを取得する
                string folder = Path.GetFullPath(m_Path);

                // ディレクトリを元に戻す
                Environment.CurrentDirectory = current;
                return folder;
            }
        }

        /// <summary>リソースマネージャ</summary>
        private ResourceManager m_Manager;

        /// <summary>デフォルトコンストラクタ</summary>
        public HelpResourceReader()
        { }
        
        /// <summary>
        /// ヘルプリソースを読み込み、HTMLを返す。
        /// </summary>
        /// <param name="contentsId">コンテンツのID</param>
        /// <returns>HTML文字列</returns>
        public string LoadHelpResource(string contentsId)
        {
            string htmlSource = string.Empty;
            string key = string.Empty;
            string extension = string.Empty;

            // Only an underscore after the first character splits the id.
            // StringTool.GetStartSubString, called with that index, supplies a file-name suffix,
            // and StringTool.GetSubString from that index to the end supplies the key. With no
            // underscore (-1), or one at position 0, the whole id is the key and the file is
            // TORMETO.HelpContents.resources.
            int index = contentsId.IndexOf('_');
            if (0 < index)
            {
                // ファイル名に使用する文字列の取得
                extension = "." + StringTool.GetStartSubString(contentsId, index);
                // リソースファイルを読み込む
                key = StringTool.GetSubString(contentsId, index, contentsId.Length - index);
            }
            else
            {
                // リソースファイルを読み込む
                key = contentsId;
            }

            // 与えられたリソース識別子をファイル名とする場合
            // 対象となるリソースが存在しない場合は、
            // ダミーコンテンツを返し、処理を終了する。
            string fileName = m_HelpResourceName + extension + ".resources";
            string path = Path.Combine(ResourceFolderPath, fileName);
            if (!File.Exists(path))
            {
                return "<html><body>ヘルプリソースが見つかりません</body></html>";
            }

            // 引数として与えられたリソースファイルをキーとする、
            // リソースマネージャを生成する
            if (m_Manager == null || m_Manager.BaseName != m_HelpResourceName + extension)
            {
                // The cached manager's BaseName is compared with the name this id maps to.
                // Switching to an id in another file replaces the manager, while ids in the same
                // file reuse it.
                m_Manager = CreateResourceManager(extension);
                if (m_Manager == null)
                {
                    return "<html><body>ヘルプリソースが見つかりません</body></html>";
                }
            }

            htmlSource = m_Manager.GetString(key);
            // A key that is absent from the file and a key whose value is an empty string both
            // lead to this page.
            if (string.IsNullOrEmpty(htmlSource))
            {
                return "<html><body>指定したコンテンツIdに対応するヘルプコンテンツが見つかりません。</body></html>";
            }

            // スタイルシートを読み込む
            string style = LoadStylesheet();

            return CreateHelpHTML(htmlSource, style);
        }

        /// <summary>
        /// スタイルシートを読み込む
        /// </summary>
        /// <returns>スタイルシートの文字列</returns>
        private string LoadStylesheet()
        {
            string style = string.Empty;
            // ファイル名の生成
            string path = Path.Combine(ResourceFolderPath, m_HelpStylesheetName + ".css");
            if (!File.Exists(path))
            {
                return style;
            }

            // Lines are joined with no separator. A missing stylesheet gives an empty string,
            // which still becomes an empty style element in the page.
            string[] content = File.ReadAllLines(path);
            foreach (string line in content)
            {
                style += line;
            }
            return style;
        }

        /// <summary>
        /// HTML文字列を生成する。
        /// </summary>
        private string CreateHelpHTML(string resource,string style)
        {
            string htmlSource = string.Empty;

            // スタイルシートを挿入する箇所を算出する
            string headerTag = "<head>";
            int index = resource.IndexOf(headerTag) + headerTag.Length;
        
            // スタイルシートを<head> </head>に挿入する
            string styleTag = "<style type = \"text/css\">" + style + "</style>";

            // HTMLソースにスタイルシートを挿入する。
            return resource.Insert(index,styleTag);
        }

        /// <summary>
        /// リソースマネージャの生成
        /// </summary>
        /// <param name="resourceFileKey">引数として与えられたリソースファイルをキーとする</param>
        /// <returns>リソースマネージャ</returns>
        private ResourceManager CreateResourceManager(string resourceFileKey)
        {
            // ファイル名の生成
            string fileName = m_HelpResourceName + resourceFileKey + ".resources";
            string path = Path.Combine(ResourceFolderPath, fileName);
            if (!File.Exists(path))
            {
                return null;
            }

            // リソースを読み込む
            return ResourceManager.CreateFileBasedResourceManager(m_HelpResourceName + resourceFileKey, ResourceFolderPath, null);
        }
    }
}
