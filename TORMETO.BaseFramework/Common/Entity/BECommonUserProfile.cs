/*
 * Holds one setting value per user and data area, and can move that value to and from a UTF-8
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 利用者ごとの設定値を表します。
    /// </summary>
    [Serializable]
    public class BECommonUserProfile : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>ユーザー IDを取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>データ領域を取得または設定します。</summary>
        public string DataArea { get; set; }

        /// <summary>設定のキーを取得または設定します。</summary>
        public string ProfileKey { get; set; }

        /// <summary>設定の値を取得または設定します。</summary>
        public string ProfileValue { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 設定値 (ProfileSettings の XML) をファイルに書き出します。空の設定値ならファイルを作りません。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        public void WriteProfile(string path)
        {
            // A null or empty value removes the file instead of writing an empty one. A later
            // ReadProfile on the same path then gives back string.Empty, so a null value comes
            // back as empty after a round trip.
            if (string.IsNullOrEmpty(ProfileValue))
            {
                File.Delete(path);
                return;
            }
            File.WriteAllText(path, ProfileValue, Encoding.UTF8);
        }

        /// <summary>
        /// ファイルから設定値 (ProfileSettings の XML) を読み込みます。ファイルが無ければ空です。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        public void ReadProfile(string path)
        {
            // A missing file reads as string.Empty rather than null, which matches what
            // WriteProfile leaves behind for an empty value.
            ProfileValue = File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : string.Empty;
        }

        #endregion
    }
}
