using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 初期データのスクリプトを実行する条件を表します。
    /// </summary>
    [Serializable]
    public class BEDatabaseScriptCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>データを入れるテーブルを取得または設定します。</summary>
        public string TargetTable { get; set; }

        /// <summary>スクリプトのファイル名 (メッセージ用) を取得または設定します。</summary>
        public string FileName { get; set; }

        /// <summary>Id を採番し直すかどうかを取得または設定します。</summary>
        public bool AutoNewId { get; set; }

        /// <summary>扱いを取得または設定します。</summary>
        public DatabaseScriptBehavior Behavior { get; set; }

        /// <summary>
        /// 採番し直した Id を引き継ぐテーブルを取得または設定します。値は最後に採番した Id です。
        /// これらのテーブルを実行した後のスクリプトでは、列 "&lt;テーブル&gt;Id" の値を新しい Id に置き換えます。
        /// スクリプトで実行していないテーブルの列は、その値 (0 ならテーブルの最大の Id、つまり呼び出し側が直前に登録した行) にします。
        /// </summary>
        public Dictionary<string, int> RefTargetTables { get; set; }

        /// <summary>テーブルごとの、スクリプトの Id から新しい Id への対応を取得します。</summary>
        internal Dictionary<string, Dictionary<int, int>> IdMaps { get; } = new Dictionary<string, Dictionary<int, int>>();

        #endregion
    }
}
